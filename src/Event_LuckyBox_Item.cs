/*
 * Renders one lucky box gift row by its state and lets the user claim it. SetItem fills in the
 * count and the name, then styles the name, the highlight sprite and the claim control for NONE,
 * SALE or SOLD_OUT. onClick_GetGift sends the claim and, on success, redraws the whole panel
 * through the owning Event_LuckyBox.
 */
using UnityEngine;

public class Event_LuckyBox_Item : MonoBehaviour
{
    /// <summary>
    /// NGUI color markup applied to the gift name.
    /// </summary>
    private const string COLOR_DARK = "[362217]{0}[-]";
    private const string COLOR_BRIGHT = "[B9B9B9]{0}[-]";

    [SerializeField]
    private UILabel lbGiftCount;

    [SerializeField]
    private UILabel lbGiftName;

    [SerializeField]
    private UISprite spHighlight;

    [SerializeField]
    private GameObject goGetGift;

    private Event_LuckyBox mBase;

    private S_Event_LuckyBox.S_ItemInfo mInfo;

    public void SetItem(Event_LuckyBox b, S_Event_LuckyBox.S_ItemInfo info)
    {
        this.mBase = b;
        this.mInfo = info;

        this.lbGiftCount.text = MessageManager.GetMessage(MessageID.eNormal_EA, this.mInfo.price);
        // The name's message id is an offset added to the item index.
        this.lbGiftName.text = MessageManager.GetMessage((MessageID)(124200 + this.mInfo.index));

        // The highlight is shown by default, and only NONE hides it. The claim control is set only
        // for SALE and SOLD_OUT, so NONE leaves it as it was.
        NGUITools.SetActive(this.spHighlight.gameObject, true);

        switch (this.mInfo.state)
        {
            case S_Event_LuckyBox.S_ItemInfo.ItemStateType.NONE:
                this.lbGiftName.text = string.Format(COLOR_DARK, this.lbGiftName.text);
                NGUITools.SetActive(this.spHighlight.gameObject, false);
                break;
            case S_Event_LuckyBox.S_ItemInfo.ItemStateType.SALE:
                this.lbGiftName.text = string.Format(COLOR_DARK, this.lbGiftName.text);
                this.spHighlight.spriteName = "img_luckylist_get";
                NGUITools.SetActive(this.goGetGift, true);
                break;
            case S_Event_LuckyBox.S_ItemInfo.ItemStateType.SOLD_OUT:
                this.lbGiftName.text = string.Format(COLOR_BRIGHT, this.lbGiftName.text);
                // NGUI [s] markup strikes through the name, which is already colored.
                this.lbGiftName.text = string.Format("[s]{0}[/s]", this.lbGiftName.text);
                this.spHighlight.spriteName = "img_luckylist_complete";
                NGUITools.SetActive(this.goGetGift, false);
                break;
        }
    }

    public void onClick_GetGift()
    {
        // Request type 2 together with the gift index identifies the claim.
        var sendPacket = new TryUserEventPacket(S_EventListInfo.EventType.LUCKY_BOX, 2, mInfo.index);
        MonoSingleton<NetworkManager>.Instance.Send(sendPacket, (packet) =>
        {
            var pkt = new TryUserEventPacket(packet, S_EventListInfo.EventType.LUCKY_BOX, this.mBase.GetInfo);
            if (pkt.ErrorCode == 0 && pkt.Status == 0)
            {
                this.mBase.SetEvent(this.mBase.GetInfo);
            }
        });
    }
}
