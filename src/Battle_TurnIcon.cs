/*
 * Draws one portrait in the battle turn order. SetTurnItem picks an ally or enemy frame, tints the
 * portrait by MezzType, and enlarges and shifts the icon for the current turn. HideUI fades the
 * frame out, and the next SetTurnItem undoes that fade so the icon can be reused. Click_Icon opens
 * the card detail popup for the icon's card.
 */
using UnityEngine;


public class Battle_TurnIcon : MonoBehaviour
{
 [SerializeField] private UISprite spAlly;
 [SerializeField] private UITexture texPortrait;
    
    [SerializeField] private GameObject goEffect;
 

 // 카드 정보
 private BattleCard battleCard;

    // 현재 턴인지 체크.
    private bool isCurrentTurn;

 // 상태 이상 색상
    private readonly Color MEZZ_COLOR = UtilityColor.GetColor(80f, 80f, 80f);
    private readonly Color MEZZ_COLOR_2 = UtilityColor.GetColor(218f, 112f, 255);
    
 public BattleCard GetCard { get { return battleCard; } }

    public void SetTurnItem(BattleCard card, bool current)
    {
        battleCard = card;
        isCurrentTurn = current;

        spAlly.alpha = 1;
        spAlly.spriteName = card.IsEnemy ? "frame_turn_02" : "frame_turn_01";
        
        // HideUI's TweenAlpha.Begin leaves a tween component on the frame; disabling it keeps the
        // reset frame from fading again.
        TweenAlpha ta = spAlly.GetComponent<TweenAlpha>();
        if (ta != null)
            ta.enabled = false;
        
        // After the portrait loads, MezzType picks the tint: 0 is white, 1 is MEZZ_COLOR and 2 is
        // MEZZ_COLOR_2. Any other value keeps the previous tint.
        ImageManager.LoadHeroMiniImage(texPortrait, card.GetUserCardInfo.CardIndex);
        
        // 상태이상 색
        if (card.MezzType == 0)
   texPortrait.color = Color.white;
  else if (card.MezzType == 1)
   texPortrait.color = MEZZ_COLOR;
  else if (card.MezzType == 2)
   texPortrait.color = MEZZ_COLOR_2;
        
        // 이펙트는 현재 턴일 때 표시.
        NGUITools.SetActive(goEffect, isCurrentTurn);
        
  // 크기, 위치 변경
  spAlly.transform.localScale = isCurrentTurn ? Vector3.one * 1.2f : Vector3.one;
  // The current-turn icon grows by 20% and moves 3 units along UIInvert.VectorRight.
  spAlly.transform.localPosition = isCurrentTurn ? UIInvert.VectorRight * 3 : Vector3.zero;
    }

    /// <summary>
    /// UI 숨기기.
    /// </summary>
    public void HideUI()
    {
        spAlly.alpha = 1;

        // Alpha is forced to 1 first, so the 0.3-second fade always starts from fully visible.
        TweenAlpha.Begin(spAlly.gameObject, 0.3f, 0);
    }
    
    public void HideEffect()
    {
        NGUITools.SetActive(goEffect, false);
    }

    /// <summary>
    /// 아이콘 선택.
    /// </summary>
    public void Click_Icon()
    {
        CardDetailUI ui = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.CardDetailUI) as CardDetailUI;
        if (TempValue.CurrBattleType == BattleType.EMPIRE_CONQUEST)
        {
            // In empire conquest, the card whose Key is 4 shows the helper friend's card info
            // whenever a helper is set.
            if (MonoSingleton<UserInfo>.Instance.ECInfo.HelperFriend != null && battleCard.Key == 4)
            {
                ui.SetHero(true, MonoSingleton<UserInfo>.Instance.ECInfo.HelperFriend.friendCardInfo, transform, true);
                return;
            }
        }

        ui.SetHero(true, battleCard.GetUserCardInfo, transform, true);        
    }
}
