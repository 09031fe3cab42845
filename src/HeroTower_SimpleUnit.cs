/*
 * Draws a display-only hero card from a table card index, level and limit break count; an unknown
 * card index returns before anything is changed, so the previous contents stay shown.
 */
using UnityEngine;

/// <summary>
/// 이 클래스는 단지 표시용으로 사용됩니다.
/// </summary>
public class HeroTower_SimpleUnit : MonoBehaviour
{
    //==============================================
    //  Variable
    //==============================================

    [SerializeField] private UITexture texHero;
    [SerializeField] private UISprite spStar;
    [SerializeField] private UILabel lbLevel;
    [SerializeField] private GameObject goLevelMax;
    [SerializeField] private UILabel lbLimitBreak;

    public void SetUnit(int card_index, int card_level, int limit_break)
    {
        CardInfo info = CardTable.GetCardInfo(card_index);

        if (info == null)
            return;

        // 사진.
        ImageManager.LoadImage(texHero, ImageManager.ImageType.Hero_Mini, info.image_name);
        Utility.SetCardStar(spStar, info);
        // A level of 0 or less leaves the label empty, and the max marker appears once the level
        // reaches the card's max_level.
        lbLevel.text = (card_level > 0) ? card_level.ToString() : string.Empty;
        NGUITools.SetActive(goLevelMax, (card_level >= info.max_level));

        // 한계돌파.
        bool is_limit_break = limit_break > 0;
        // The limit break label is shown only for counts above zero.
        NGUITools.SetActive(lbLimitBreak.gameObject, is_limit_break);
        if (is_limit_break)
        {
            lbLimitBreak.text = limit_break.ToString();
        }
    }
}
