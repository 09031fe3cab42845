/*
 * Shows one milestone of the employment reward track. SetUI stores a gift row and shows its
 * threshold and reward. It marks the final milestone and then calls Update_Reward. Update_Reward
 * shows the completed mark once the employment count reaches the threshold. It reads mInfo, so it
 * needs SetUI to have run first.
 */
using UnityEngine;


public class SpecialEmployEvent_Item : MonoBehaviour
{
    [SerializeField]
    private UILabel lbStep = null;
    [SerializeField]
    private UISprite spRewardIcon = null;
    [SerializeField]
    private UILabel lbRewardText = null;
    [SerializeField]
    private GameObject goLastBG = null;
    [SerializeField]
    private GameObject goCompleted = null;

    private SpecialGiftInfo mInfo = null;

    public void SetUI(SpecialGiftInfo info)
    {
        mInfo = info;

        lbStep.text = info.purchase_value.ToString();

        // Only the ITEM gift type fills the icon and reward text; for other types these widgets
        // keep what they already showed.
        switch(info.gift_type)
        {
            case SpecialGiftTable.GiftType.ITEM:
                SetItem();
                break;
        }

        // The closing background appears only on the row whose threshold equals
        // MAX_PURCHASE_COUNT.
        NGUITools.SetActive(goLastBG, mInfo.purchase_value == SpecialGiftTable.MAX_PURCHASE_COUNT);
        Update_Reward();
    }

    private void SetItem()
    {
        ItemInfo item = ItemTable.GetItemInfo(mInfo.gift_index);

        if (item == null)
        {
            return;
        }
        
        spRewardIcon.spriteName = item.icon_name;
        lbRewardText.text = string.Format("{0} x{1}", item.GetItemName, mInfo.gift_value);
    }

    public void Update_Reward()
    {
        // Example: with a threshold of 50, the mark turns on when the count is 50 and stays off at
        // 49.
        NGUITools.SetActive(goCompleted, MonoSingleton<UserInfo>.Instance.SEInfo.EmploymentCount >= mInfo.purchase_value);
    }
}
