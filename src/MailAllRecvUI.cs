/*
 * Summary popup for receiving all mail at once. AddRecvItem takes each received gift and turns it
 * into a label row in a scrolling grid. Items and buffs with the same index are merged into one
 * row, and heroes, equipment and hidden-shop gifts always get a new row. The popup reads
 * MailBoxUI's IsAllRecv flag. Cancelling clears that flag and swaps the receiving icon and Cancel
 * button for the OK button. IsWaitRecv disables OK and blocks ESC while a receive is pending.
 */
using System.Collections.Generic;
using UnityEngine;

public class MailAllRecvUI : UIBase
{
    [SerializeField] private GameObject     prefLabel;
    [SerializeField] private UIScrollView   svScroll;
    [SerializeField] private UIGrid         grid;
    [SerializeField] private UIButton       btnOKButton;

    [SerializeField] private GameObject goOKButton;
    [SerializeField] private GameObject goCancelButton;
    [SerializeField] private GameObject goRecvIcon;

    /// <summary>
    /// Rows grouped by gift type. A row is looked up by index inside its type's list.
    /// </summary>
    private Dictionary<S_GiftInfo.GiftType, List<RecvData>> mRecvList = new Dictionary<S_GiftInfo.GiftType, List<RecvData>>();

    /// <summary>
    /// Taken from UIManager when the popup opens, and read by Event_ESC and OnClick_CancelAllRecv.
    /// </summary>
    private MailBoxUI   uiMail      = null;
    
    /// <summary>
    /// The total number of rows created across all gift types. It decides the scroll position.
    /// </summary>
    private int     mCount          = 0;
    private bool    mIsWaitRecv     = false;
    public bool     IsWaitRecv      { set { mIsWaitRecv = value; btnOKButton.isEnabled = !mIsWaitRecv; } }
    
    public override void Open()
    {
        base.Open();

        uiMail = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.MailBoxUI, false) as MailBoxUI;

        NGUITools.SetActive(goRecvIcon, true);
        NGUITools.SetActive(goCancelButton, true);
        // The popup starts in the receiving state: icon and Cancel shown, OK hidden.
        NGUITools.SetActive(goOKButton, false);
    }

    /// <summary>
    /// One label row. For items the value holds a summed quantity, and for buffs a summed duration.
    /// </summary>
    private class RecvData
    {
        public int  index        = 0;
        public int  value        = 0;
        public UILabel lbLabel   = null;
    }

    public override void Event_ESC()
    {
        // While mail is still being received all at once, ESC acts as Cancel. Otherwise ESC closes
        // the popup only when no receive is pending.
        if(uiMail.IsAllRecv)
            OnClick_CancelAllRecv();
        else if(!mIsWaitRecv)
            base.Event_ESC();
    }

    public void AddRecvItem(S_GiftInfo sInfo)
    {
        AddRecvList(sInfo);

        grid.Reposition();

        // Up to five rows sets the scrollbar to 0.5. Any more sets it to 1.
        svScroll.verticalScrollBar.value = (mCount <= 5) ? 0.5f : 1f;

        svScroll.UpdatePosition();
    }

    private void AddRecvList(S_GiftInfo sInfo)
    {
        List<RecvData> rList;

        // The list for a gift type is created the first time that type arrives.
        if(!mRecvList.TryGetValue(sInfo.gift_type, out rList))
        {
            rList = new List<RecvData>();
            mRecvList.Add(sInfo.gift_type, rList);
        }

        switch(sInfo.gift_type)
        {
        // 아이템
        case S_GiftInfo.GiftType.ITEM:
        {
            // The same item index reuses its row, so receiving 3 and then 2 of one item shows a
            // single row reading x5.
            RecvData data = rList.Find(x => x.index == sInfo.item_index);

            if(data == null)
                data = CreateData(sInfo.item_index, ref rList);

            data.value += sInfo.item_quantity;

            ItemInfo itemInfo = ItemTable.GetItemInfo(sInfo.item_index);
            if(itemInfo != null)
                data.lbLabel.text = string.Format("{0} [FF8600]x{1}[-]", itemInfo.GetItemName, Utility.InsertComma(data.value));
        }
        break;

        // 영웅
        case S_GiftInfo.GiftType.HERO:
        {
            // Every hero gift creates its own row, even when the card index repeats.
            RecvData data = CreateData(sInfo.item_index, ref rList);

            CardInfo info = CardTable.GetCardInfo(sInfo.item_index);
            if(info != null)
                data.lbLabel.text = string.Format("{0} [FF8600]★{1}[-]", info.GetName, info.grade);
        }
        break;

        // 장비
        case S_GiftInfo.GiftType.EQUIP:
        {
            RecvData data = CreateData(sInfo.item_index, ref rList);

            EquipInfo info = EquipTable.GetEquipInfo(sInfo.item_index);
            if(info != null)
                data.lbLabel.text = string.Format("[{0}]{1}[-]", NGUIText.EncodeColor(Utility.GetEquipNameColor(info.rarity)), info.GetEquipName);
        }
        break;

        // 버프
        case S_GiftInfo.GiftType.BUFF:
        {
            RecvData data = rList.Find(x => x.index == sInfo.item_index);

            if(data == null)
                data = CreateData(sInfo.item_index, ref rList);

            CampaignBuffInfo info = CampaignBuffTable.GetCampaignBuffInfo(sInfo.item_index);
            if(info != null)
            {
                // Durations of the same buff add up. The minutes come from integer division, so a
                // total of 150 shows as 2.
                data.value += info.duration_time;
                string min = MessageManager.GetMessage(MessageID.eFriend_Min, data.value / 60);
                data.lbLabel.text = string.Format("{0} [FF8600]{1}[-]", info.GetName, min);                
            }
        }
        break;

        case S_GiftInfo.GiftType.HIDDEN_SHOP:
        {
            // Hidden-shop gifts use index 0 and a fixed message, with a new row each time.
            RecvData data = CreateData(0, ref rList);
            data.lbLabel.text = MessageManager.GetMessage(MessageID.eMail_Appear_BalckMaket);
        }
        break;
        }
    }

    private RecvData CreateData(int index, ref List<RecvData> list)
    {
        // Each new row increases the count used by AddRecvItem's scroll rule.
        ++mCount;
        
        RecvData data   = new RecvData();
        // Each row label is instantiated from prefLabel under the grid. grid.Reposition in
        // AddRecvItem lays them out afterwards.
        data.lbLabel    = UIInvert.AddChild(grid.gameObject, prefLabel).GetComponent<UILabel>();
        data.index      = index;

        list.Add(data);

        return data;
    }

    public void OnClick_CancelAllRecv()
    {
        // Clearing IsAllRecv on the mailbox also makes ESC fall back to the normal close path.
        uiMail.IsAllRecv = false;

        NGUITools.SetActive(goRecvIcon, false);
        NGUITools.SetActive(goCancelButton, false);
        NGUITools.SetActive(goOKButton, true);
    }
}
