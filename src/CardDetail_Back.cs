/*
 * Fills the back face of the card detail view from the UserCardInfo given to SetHero. That covers
 * image, collection markers, stars, birth grade, property, frame, name, source work, level,
 * experience and army type. It also switches between three tab panels, showing one and handing it
 * the stored card. SetHero must run before SetTab, because SetTab reads the card SetHero stored;
 * CardDetailUI calls them in that order. Create only forwards to the three tab panels.
 */
using UnityEngine;

/// <summary>
/// 카드 상세보기 뒷면
/// </summary>
public class CardDetail_Back : MonoBehaviour
{
    /// <summary>
    /// The numeric values double as indexes into goTabOn, so BASE, SKILL and EQUIP must stay in the
    /// order of that array.
    /// </summary>
    public enum Tab_Type
    {
        BASE,
        SKILL,
        EQUIP
    }

    [SerializeField] GameObject[] goTabOn;
    [SerializeField] CardDetail_Base scBase;
    [SerializeField] CardDetail_Skill scSkill;
    [SerializeField] CardDetail_Equip scEquip;

    [SerializeField] UITexture texCard;                 // 카드 이미지
    [SerializeField] GameObject goMax;                  // 콜렉션 만들기
    [SerializeField] GameObject go6Max;                 // 콜렉션 6성 정복
    [SerializeField] UISprite spBorder;                 // 카드 프레임
    [SerializeField] UISprite spStar;                   // 카드 등급
    [SerializeField] UILabel lbName;                    // 카드 이름
    [SerializeField] UILabel lbOriginal;                // 카드 원작
    [SerializeField] UILabel lbLevel;                   // 카드 레벨
    [SerializeField] UILabel lbMaxLevel;                // 카드 최대 레벨
    [SerializeField] UILabel lbExp;                     // 경험치 텍스트
    [SerializeField] UIProgressBar barExp;              // 경험치바
    [SerializeField] UILabel lbBirthGrade;              // 출생지 등급
    [SerializeField] UILabel lbArmyType;                // 병과
    [SerializeField] UILabel lbProperty;                // 속성


    UserCardInfo mUserCardInfo;

    public void Create()
    {
        scBase.Create();
        scSkill.Create();
        scEquip.Create();
    }

    public void SetTab(Tab_Type tab)
    {
        // Each highlight object is on only when its index equals the tab's numeric value. Any
        // extra array entries stay off.
        for (int i = 0; i < goTabOn.Length; ++i)
        {
            bool isOn = (i == (int)tab);

            NGUITools.SetActive(goTabOn[i], isOn);
        }

        NGUITools.SetActive(scBase.gameObject, tab == Tab_Type.BASE);
        NGUITools.SetActive(scSkill.gameObject, tab == Tab_Type.SKILL);
        NGUITools.SetActive(scEquip.gameObject, tab == Tab_Type.EQUIP);

        // Only the panel being shown is refreshed, so every tab switch rebuilds it from
        // mUserCardInfo.
        switch (tab)
        {
            case Tab_Type.BASE:
                scBase.SetUI(mUserCardInfo);
                break;

            case Tab_Type.SKILL:
                scSkill.SetUI(mUserCardInfo);
                break;

            case Tab_Type.EQUIP:
                scEquip.SetUI(mUserCardInfo);
                break;
        }
    }

    public void SetHero(UserCardInfo userCard)
    {
        mUserCardInfo = userCard;

        // 이미지
        ImageManager.LoadHeroMiniImage(texCard, mUserCardInfo.GetCardInfo.index);

        // 콜렉션
        UserInfo.Instance.SetCollectUI(mUserCardInfo.GetCardInfo.group_id, null, null, goMax, go6Max, null);

        // 별
        Utility.SetCardStar(spStar, mUserCardInfo.GetCardInfo, 3);


        // Grades above 1 are shifted down by one, so grades 1 and 2 read the same message.
        // Example: grade 3 becomes 2 and reads MessageID 110006 + 2 - 1 = 110007, while grades 1
        // and 2 both read 110006.
        int birthGrade = mUserCardInfo.GetCardInfo.birth_grade;
        if (birthGrade > 1)
            birthGrade--;
        // The format prints only argument {1}, the grade name.
        lbBirthGrade.text = string.Format("{1}"
                                            , MessageManager.GetMessage(MessageID.eHero_Sort_Grade)
                                            , MessageManager.GetMessage((MessageID)(110006 + birthGrade - 1)));

        // 속성
        lbProperty.text = string.Format("{0} : {1}", MessageManager.GetMessage(MessageID.eHero_Property), GetPropertyMsg(mUserCardInfo.GetCardInfo.property));

        // 배경
        spBorder.spriteName = CardFrameTable.Instance.GetCardFrameInfo(mUserCardInfo.GetCardInfo.birth_grade).GetBack(mUserCardInfo.GetCardInfo.property);

        // 이름 및 원작
        SetNameInfo(mUserCardInfo.GetCardInfo);

        // 경험치
        SetExp();

        // 병종
        lbArmyType.text = string.Format("{0} : {1}", MessageManager.GetMessage(MessageID.eHero_Army_Type), GetArmyTypeNameMsg((ArmyType)userCard.GetCardInfo.army_index));
    }

    /// <summary>
    /// Besides returning the label text, each known property writes a border sprite to spBorder.
    /// SetHero then assigns spBorder from CardFrameTable, so the frame table's sprite is the one
    /// left showing. An unknown property returns an empty string and leaves the sprite as it was.
    /// </summary>
    private string GetPropertyMsg(CardProperty type)
    {
        switch (type)
        {
            case CardProperty.Attack:
                spBorder.spriteName = "img_cardback_a";
                return MessageManager.GetMessage(MessageID.eHero_Property_Attack);

            case CardProperty.Defence:
                spBorder.spriteName = "img_cardback_d";
                return MessageManager.GetMessage(MessageID.eHero_Property_Defence);

            case CardProperty.Support:
                spBorder.spriteName = "img_cardback_h";
                return MessageManager.GetMessage(MessageID.eHero_Property_Support);

            case CardProperty.Magic:
                spBorder.spriteName = "img_cardback_w";
                return MessageManager.GetMessage(MessageID.eHero_Property_Magic);
        }

        return string.Empty;
    }

    private void SetNameInfo(CardInfo info)
    {
        // The name is always set. The source-work label changes only when the table has an entry
        // and otherwise keeps its previous text.
        lbName.text = MessageManager.GetMessage(info.name_id);
        CardOriginalInfo cardOriInfo = CardOriginalTable.GetCardOriginalInfo(info.original_index);
        if (cardOriInfo != null)
        {
            lbOriginal.text = MessageManager.GetMessage(cardOriInfo.name_id);
        }
    }

    /// <summary>
    /// Level shows as "Lv.N" beside "/max".
    /// </summary>
    private void SetExp()
    {
        lbLevel.text = string.Format("Lv.{0}", mUserCardInfo.Level);
        lbMaxLevel.text = "/" + mUserCardInfo.GetCardInfo.max_level;

        // With no accumulated experience the bar is left empty and the table isn't consulted.
        // Otherwise CardLevelTable gives a fraction, shown rounded as a percentage: for example,
        // 0.456 shows as "46%".
        if (mUserCardInfo.AccumExp > 0)
        {
            float fExp = CardLevelTable.GetCurrExp(mUserCardInfo.GetCardInfo.grade, mUserCardInfo.Level, mUserCardInfo.GetCardInfo.max_level, mUserCardInfo.AccumExp);
            barExp.value = fExp;
            lbExp.text = string.Format("{0:0}%", fExp * 100f);
        }
        else
        {
            barExp.value = 0f;
            lbExp.text = "0%";
        }
    }

    /// <summary>
    /// 병과 명
    /// </summary>
    string GetArmyTypeNameMsg(ArmyType type)
    {
        // An army type not listed returns an empty string, so the label reads only the heading and
        // " : ".
        switch (type)
        {
            case ArmyType.Foot:
                return MessageManager.GetMessage(MessageID.eHero_Army_Type_Foot);
            case ArmyType.Horse:
                return MessageManager.GetMessage(MessageID.eHero_Army_Type_Hores);
            case ArmyType.Archer:
                return MessageManager.GetMessage(MessageID.eHero_Army_Type_Archer);
            case ArmyType.Cannon:
                return MessageManager.GetMessage(MessageID.eHero_Army_Type_Cannon);
        }
        return string.Empty;
    }

    /// <summary>
    /// Button entry points, each selecting one tab through SetTab.
    /// </summary>
    public void Toggle_BaseTab()
    {
        SetTab(Tab_Type.BASE);
    }

    public void Toggle_SkillTab()
    {
        SetTab(Tab_Type.SKILL);
    }

    public void Toggle_EquidTab()
    {
        SetTab(Tab_Type.EQUIP);
    }
}
