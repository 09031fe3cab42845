/*
 * One hero slot in the hero tower. It can show either one of the user's cards (with a click
 * callback and a detail popup) or an enemy hero from server info. Both Set_Hero overloads fill the
 * same widgets: portrait, level, max-level mark, stars, break-limit count, representative mark and
 * an HP bar. The HP comes from the user's tower info as a fraction. Clear empties the slot and
 * disables its button.
 */
using UnityEngine;

public class HeroTower_Unit : MonoBehaviour
{
    [SerializeField] private GameObject     goEmpty;
    [SerializeField] private UITexture      texHero;
    [SerializeField] private UISprite       spStar;
    [SerializeField] private UILabel        lbLevel;
    [SerializeField] private UILabel        lbBreakLimit;
    [SerializeField] private UISprite       spHPBar;
    [SerializeField] private UIButton       btnThis;
    [SerializeField] private GameObject     goUse;
    [SerializeField] private GameObject     goLevelMax;
    [SerializeField] private GameObject     goRep;
    [SerializeField] private GameObject     goLeaderPos;
    [SerializeField] private GameObject     goDie;

    /// <summary>
    /// Only the user-card overload of Set_Hero assigns this. Show_Detail and OnClick_Unit do
    /// nothing while it is null.
    /// </summary>
    private UserCardInfo    mUserCardInfo = null;
    private System.Action<UserCardInfo> mCallback;

    /// <summary>
    /// These properties are write-only and only toggle their marker objects.
    /// </summary>
    public bool IsLeader        { set { NGUITools.SetActive(goLeaderPos, value); } }
    public bool IsRepresentive  { set { NGUITools.SetActive(goRep, value); } }
    public bool IsUse           { set { NGUITools.SetActive(goUse, value); } }

    public bool IsEqual(long uid)
    {
        // An empty slot never matches any uid.
        if(mUserCardInfo == null)
            return false;
        
        return mUserCardInfo.UniqueIndex == uid;
    }
    
    public void Clear()
    {
        mUserCardInfo           = null;
        texHero.mainTexture     = null;
        lbLevel.text            = string.Empty;
        spStar.spriteName       = string.Empty;
        // Disabling the button stops clicks on a cleared slot.
        btnThis.isEnabled       = false;
        
        NGUITools.SetActive(lbBreakLimit.gameObject, false);
        NGUITools.SetActive(spHPBar.gameObject, false);
        NGUITools.SetActive(goUse, false);
        NGUITools.SetActive(goLevelMax, false);
        NGUITools.SetActive(goRep, false);
        NGUITools.SetActive(goDie, false);
    }

    public void Set_Hero(UserCardInfo userCard, System.Action<UserCardInfo> callback)
    {
        // The card and the callback are kept so that OnClick_Unit and Show_Detail can use them
        // later.
        mUserCardInfo = userCard;
        mCallback = callback;
        
        IsLeader    = false;
        IsUse       = false;
        
        btnThis.isEnabled = true;
        
        // 영웅 정보.
        ImageManager.LoadImage(texHero, ImageManager.ImageType.Hero_Mini, userCard.GetCardInfo.image_name);

        lbLevel.text = userCard.Level.ToString();
        // The max-level mark is shown only when the card's level equals the table max_level
        // exactly.
        NGUITools.SetActive(goLevelMax, userCard.GetCardInfo.max_level == userCard.Level);

        // 스타 정보.
        Utility.SetCardStar(spStar, userCard.GetCardInfo, 0);
        
        // 유니크 정보.
        bool isValidBL                  = userCard.BreakLimitCount > 0;
        NGUITools.SetActive(lbBreakLimit.gameObject, isValidBL);
        
        if(isValidBL)
            lbBreakLimit.text = userCard.BreakLimitCount.ToString();
        
        // 대표영웅 정보.
        bool isRep = userCard.UniqueIndex == MonoSingleton<UserInfo>.Instance.RepresentativeCard;
        NGUITools.SetActive(goRep, isRep);
        if(isRep)
        {
            // The mark is moved to a different corner depending on whether the break-limit label
            // is also visible.
            goRep.transform.localPosition = isValidBL ? new Vector3(-25f, -10f, 0f) : new Vector3(-22f, -22f, 0f);
        }

        // 생명력. 
        double hp = MonoSingleton<UserInfo>.Instance.HTInfo.GetHP(false, userCard.UniqueIndex);
        // An HP of zero or less shows the death mark and hides the bar. Any positive value shows
        // the bar filled to that fraction, so 0.25 fills a quarter.
        NGUITools.SetActive(goDie, (hp <= 0));

        spHPBar.fillAmount = (float)hp;
        NGUITools.SetActive(spHPBar.gameObject, (hp > 0));
    }
    
    /// <summary>
    /// Overload for an enemy entry. It does not assign mUserCardInfo or mCallback.
    /// </summary>
    public void Set_Hero(S_HeroTowerEnemyInfo info)
    {
        IsLeader    = false;
        IsUse       = false;
        
        btnThis.isEnabled = true;
        
        // 영웅 정보.
        CardInfo cardInfo = CardTable.GetCardInfo(info.card_index);
        ImageManager.LoadImage(texHero, ImageManager.ImageType.Hero_Mini, cardInfo.image_name);

        lbLevel.text = info.level.ToString();
        NGUITools.SetActive(goLevelMax, cardInfo.max_level == info.level);

        // 스타 정보.
        Utility.SetCardStar(spStar, cardInfo, 0);
        
        
        // 유니크 정보.
        bool isValidBL                  = info.break_limit_level > 0;
        NGUITools.SetActive(lbBreakLimit.gameObject, isValidBL);
        
        if(isValidBL)
            lbBreakLimit.text = info.break_limit_level.ToString();
        
        // 대표영웅 정보.
        NGUITools.SetActive(goRep, false);

        // 생명력. 
        double hp = MonoSingleton<UserInfo>.Instance.HTInfo.GetHP(true, info.uid);
        NGUITools.SetActive(goDie, (hp <= 0));

        spHPBar.fillAmount = (float)hp;
        NGUITools.SetActive(spHPBar.gameObject, (hp > 0));
    }

    public void Show_Detail()
    {
        if(mUserCardInfo == null)
            return;

        // Opens the card detail screen for the stored user card and passes this slot's transform
        // to it.
        CardDetailUI ui = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.CardDetailUI) as CardDetailUI;
        ui.SetHero(true, mUserCardInfo, transform);
    }

    public void OnClick_Unit()
    {
        if(mUserCardInfo == null)
            return;

        if(mCallback != null)
            mCallback(mUserCardInfo);
    }
}
