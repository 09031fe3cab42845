/*
 * Shows one event hero slot as a preview. SetHero builds a fresh card record at the card's max
 * level, with each of its first three skills at their maximum level, then loads the mini image and
 * stars. Clear only swaps the portrait for the lock. OnClick_ShowDetail opens the card detail
 * popup with the stored record.
 */
using UnityEngine;


public class SpecialEmployEvent_Hero : MonoBehaviour
{
    private const int SKILL_SLOT_COUNT = 3;

    [SerializeField]
    private UITexture texHero = null;
    [SerializeField]
    private UISprite spStar = null;
    [SerializeField]
    private GameObject goLock = null;

    private UserCardInfo mUserCardInfo = new UserCardInfo();

    public void SetHero(int cardIndex)
    {
        NGUITools.SetActive(goLock, false);
        NGUITools.SetActive(texHero.gameObject, true);

        // A new record on each call keeps level and skill values from the previous hero from
        // carrying over.
        mUserCardInfo = new UserCardInfo();
        mUserCardInfo.SetCardIndex = cardIndex;
        mUserCardInfo.InitLevel(mUserCardInfo.GetCardInfo.max_level);

        // Reads skill_data[0..2], so every event card needs at least three skill entries.
        for (int i = 0; i < SKILL_SLOT_COUNT; i++)
        {
            mUserCardInfo.SkillIndex[i] = mUserCardInfo.GetCardInfo.skill_data[i].skill_index;
            mUserCardInfo.SkillLevel[i] = mUserCardInfo.GetCardInfo.skill_data[i].skill_maxup;
        }

        ImageManager.LoadImage(texHero, ImageManager.ImageType.Hero_Mini, mUserCardInfo.GetCardInfo.image_name);
        Utility.SetCardStar(spStar, mUserCardInfo.GetCardInfo, 0);
    }

    public void Clear()
    {
        NGUITools.SetActive(goLock, true);
        NGUITools.SetActive(texHero.gameObject, false);
    }

    public void OnClick_ShowDetail()
    {
        CardDetailUI cardDetailUI = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.CardDetailUI, UI_ID.None) as CardDetailUI;
        // Clear does not reset mUserCardInfo, so a locked slot still passes the last hero it
        // showed, or a blank record if none was ever set.
        cardDetailUI.SetHero(true, mUserCardInfo, transform, true);
    }
}
