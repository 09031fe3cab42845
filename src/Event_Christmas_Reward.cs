/*
 * Fills one reward slot of the Christmas popup from a ChristmasRewardInfo: an amount label plus an
 * icon chosen by reward type. Most types look up an icon name in their own table and set it on a
 * single sprite. The random-box type hides that sprite and shows a RandomBox widget instead.
 */
using UnityEngine;

public class Event_Christmas_Reward : MonoBehaviour
{
    [SerializeField]
    private UILabel lbAmount;

    [SerializeField]
    private UISprite spIcon;


    [SerializeField]
    private RandomBox scBox;

    private ChristmasRewardInfo mRewardInfo;
    public void Set_Reward(ChristmasRewardInfo info)
    {
        this.mRewardInfo = info;

        this.Set_Icon();
        // The amount label is optional. The n0 format adds group separators and drops decimals,
        // e.g. 1500 becomes "x1,500" in a culture that uses commas.
        if(this.lbAmount != null)
        {
            this.lbAmount.text = string.Format("x{0:n0}", this.mRewardInfo.value);
        }
    }

    private void Set_Icon()
    {
        // Every call starts with the sprite shown and the box hidden, so a slot reused after a
        // random-box reward switches back to the sprite.
        NGUITools.SetActive(this.spIcon.gameObject, true);
        NGUITools.SetActive(this.scBox.gameObject, false);
        switch (this.mRewardInfo.type)
        {
            case ChristmasTable.CHRISTMAS_ITEM_TYPE:
                var item = ItemTable.GetItemInfo(this.mRewardInfo.index);
                // When a lookup fails, the sprite keeps whatever name it had before; a type not
                // listed here does the same.
                if (item == null)
                    break;

                this.spIcon.spriteName = item.icon_name;
                break;
            case ChristmasTable.CHRISTMAS_BUFF_TYPE:
                var buff = CampaignBuffTable.GetCampaignBuffInfo(this.mRewardInfo.index);
                if (buff == null)
                    break;

                this.spIcon.spriteName = buff.iconName;
                break;
            case ChristmasTable.CHRISTMAS_CARD_TYPE:
                var card = CardTable.GetCardInfo(this.mRewardInfo.index);
                if (card == null)
                    break;

                this.spIcon.spriteName = string.Format("img_{0}_{1}_bg", card.image_name, card.grade);
                break;
            case ChristmasTable.CHRISTMAS_RBOX_TYPE:
                NGUITools.SetActive(this.spIcon.gameObject, false);
                NGUITools.SetActive(this.scBox.gameObject, true);
                // The sprite's depth is passed so the box draws on the same layer.
                this.scBox.SetRandomBox(this.mRewardInfo.index, this.spIcon.depth);
                break;
            case ChristmasTable.CHRISTMAS_SET_TYPE:
                var itemSet = ItemSetTable.GetItemSetInfo(this.mRewardInfo.index);
                if (itemSet == null)
                    break;

                this.spIcon.spriteName = itemSet.icon_name;
                break;
        }
    }

    public void Show_Tooltip(Transform tf)
    {
        this.mRewardInfo.Show_Tooltip(tf);
    }
}
