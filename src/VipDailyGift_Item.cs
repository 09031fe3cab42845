/*
 * One daily-gift row. SetItem fills it from a VipInfo and makes the "on" sprite transparent.
 * PlayGetEvent animates the check stamp and, when the scale tween ends, shows that sprite and
 * plays a sound. Show_Tooltip displays the gift's tip text.
 */
using UnityEngine;

public class VipDailyGift_Item : MonoBehaviour {
    [SerializeField]
    private UISprite spOn;
    [SerializeField]
    private GameObject goCheck;

    [SerializeField]
    private UILabel lbVipLv;
    [SerializeField]
    private UISprite spIcon;

    private VipInfo.VipDailyGift mDailyGift;
    private int mVipLevel;

    public int GetVipLevel
    {
        get { return mVipLevel; }
    }

	public void SetItem(VipInfo info)
    {
        mVipLevel = info.level;
        mDailyGift = info.daily_gift;

        spIcon.spriteName = info.daily_gift.gift_icon;
        lbVipLv.text = string.Format(MessageManager.GetMessage(MessageID.eVip_Lv), info.level);
        // Alpha 0 keeps the row unstamped until PlayGetEvent's scale tween finishes.
        spOn.alpha = 0;
	}

    public void PlayGetEvent()
    {
        // Stamp 좀 키운게 작아지도록 함
        TweenScale tweenScale = TweenScale.Begin(goCheck, 0.3f, Vector3.one);
        tweenScale.method = UITweener.Method.EaseInOut;
        // The scale starts at ten times normal and eases down to 1 over 0.3 s, while the position
        // moves from (-50, 25) to the origin. The fade takes only 0.2 s, so the stamp is fully
        // opaque before it lands.
        tweenScale.from = Vector3.one * 10;
        tweenScale.SetOnFinished(() => 
        {
            // 체크버튼 활성화
            spOn.alpha = 1;
            MonoSingleton<SoundManager>.Instance.PlaySound(SoundID.eff_main_attendance);
        });

        // 왼쪽 위에서 Stamp 오른쪽 중앙쯤으로
        TweenPosition tweenPos = TweenPosition.Begin(goCheck, 0.3f, Vector3.zero);
        tweenPos.method = UITweener.Method.EaseInOut;
        tweenPos.from = new Vector3(-50f, 25, 0);

        // Check 버튼 fade
        TweenAlpha tweenAlpha = TweenAlpha.Begin(goCheck, 0.2f, 1);
        tweenAlpha.method = UITweener.Method.EaseInOut;
        tweenAlpha.from = 0;
    }

    public void Show_Tooltip(Transform tf)
    {
        string note = MessageManager.GetMessage(mDailyGift.gift_tip);
        // The tooltip is anchored to the icon sprite.
        UITooltip.ShowSimpleText(note, spIcon.transform);
    }
}
