/*
 * Sends the entered coupon code to the server and, on a successful reply, marks the gift box as
 * new, shows a reward dialog and closes itself.
 */
using UnityEngine;


public class CouponUI : UIBase
{
    [SerializeField]
    private UIInput inputCoupon;

    public void OnClick_Confirm()
    {
        // An empty input shows the error dialog and sends no request.
        if (string.IsNullOrEmpty(inputCoupon.value))
        {
            MonoSingleton<UIManager>.Instance.ShowDialog(MessageID.eCoupon_Error, null, false);
            return;
        }

        RequestCouponRewardPacket packet = new RequestCouponRewardPacket(inputCoupon.value);

        MonoSingleton<NetworkManager>.Instance.Send(packet, (GameResult) =>
        {
            RequestCouponRewardPacket Result = new RequestCouponRewardPacket(GameResult);

            // Only an ErrorCode and Status of 0 count as success; any other reply shows nothing
            // here and leaves the UI open.
            if (Result.ErrorCode == 0)
            {
                if (Result.Status == 0)
                {
                    MonoSingleton<UserInfo>.Instance.NewInfo.IsGiftBox = true;
                    MonoSingleton<UIManager>.Instance.ShowDialog(MessageID.eCoupon_GetReward, null, false);

                    MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.CouponUI, IsCloseDestroy);
                }
            }
        });
    }
}
