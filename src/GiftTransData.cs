/*
 * Holds the gift record type and turns a gift-box reply into two lists on the UserInfo singleton.
 * The request constructor only sets the request and response packet ids. When the error code is
 * zero, the reply constructor rebuilds GiftList and GiftFPList from the "gifts" array, each sorted
 * by descending uid. Friendship-point items go to GiftFPList and every other gift goes to
 * GiftList. A nonzero error shows the error message and leaves both lists as they were.
 */
using UnityEngine;
using Boomlagoon.JSON;
using System;

public class S_GiftInfo
{
    /// <summary>
    /// Values start at 1, so ITEM is 1 and GIFT_CARD is 7, and the reply's "it" integer is cast
    /// straight to this enum.
    /// </summary>
    public enum GiftType
    {
        ITEM = 1,
        HERO,
        EQUIP,
        BUFF,
        HIDDEN_SHOP,
        RANDOM_BOX,
        GIFT_CARD,
    }

    // event_type: who sent the gift. Types from PackageEvent_Buy on come from the GM.
    public enum SendType
    {
        Event_Attendance = 1,
        Campaign_Gift,
        Event_WC_Ranking,
        Colosseum_Ranking,
        Extra_EC_Open,
        Extra_EC_Support,
        Extra_EC_Reward,
        Extra_Mail,
        Vip_Team_Retention,
        Dungeon_Ancient,
        Dungeon_Creation,
        Account_Activation,
        Gift_Coupon,
        Stat_Mileage_Add,
        Vip_Benefit,
        Account_Tutorial,
        Gift_Card,
        Gift_Item,
        Extra_EC_Percent,
        Dungeon_AbyssTower,
        User_LevelUp,
        PackageEvent_Buy = 100,
        First_Buy_Bonus,
        Gift_Special,
        Gacha_Overflow,
        HotTime_Success,
        CheckSuccess_Reward,
        Dev_Only0 = 998,
        Dev_Only1 = 999,
    }

    public long uid;
    public GiftType gift_type;
    public int event_type;
    public long event_index;
    public int item_index;
    public int item_quantity;
    public string message;
    public string extra_message;
    public DateTime expire_time;
}
public class GetGiftBoxPacket : Packet
{
    public GetGiftBoxPacket()
    {
        PacketID = PacketType.Req_Get_GiftBox;
        ResID = PacketType.Res_Get_GiftBox;
    }
    public GetGiftBoxPacket(Packet packet) : base(packet.DataByte, packet.PacketID, true)
    {
        ErrorCode = GetValueToInt("error");
        if (ErrorCode == 0)
        {
            // Both lists are cleared before parsing, so each successful reply replaces the whole
            // gift box instead of adding to it.
            MonoSingleton<UserInfo>.Instance.GiftList.Clear();
            MonoSingleton<UserInfo>.Instance.GiftFPList.Clear();
            JSONArray gifts = GetJSONArray("gifts");

            if (gifts != null)
            {
                for (int i = 0; i < gifts.Length; i++)
                {
                    JSONObject jOBJ = gifts[i].Obj;

                    S_GiftInfo newInfo = new S_GiftInfo();
                    newInfo.uid = jOBJ.GetInt("gu");
                    newInfo.gift_type = (S_GiftInfo.GiftType)jOBJ.GetInt("it");
                    newInfo.event_type = jOBJ.GetInt("et");
                    newInfo.event_index = jOBJ.GetLong("ei");
                    newInfo.item_index = jOBJ.GetInt("ii", false);
                    newInfo.item_quantity = jOBJ.GetInt("iq");
                    newInfo.message = jOBJ.GetString("m");

                    // A gift card delivered through ADD_GIFT_CARD packs two values into the
                    // message, split at the first comma. For example "abc,xyz" leaves message as
                    // "abc" and extra_message as "xyz", and any later commas stay in
                    // extra_message.
                    if(newInfo.gift_type == S_GiftInfo.GiftType.GIFT_CARD && newInfo.event_type == (int)ReceiveEventType.ADD_GIFT_CARD )
                    {
                        int idxTime = newInfo.message.IndexOf(',');
                        newInfo.extra_message = newInfo.message.Substring(idxTime + 1);
                        newInfo.message = newInfo.message.Substring(0, idxTime);
                    }

                    // "eta" is a count of seconds added to Utility.GetTime(), so an eta of 3600
                    // gives an expire_time one hour after that time.
                    int time = jOBJ.GetInt("eta");
                    newInfo.expire_time = Utility.GetTime().AddSeconds(time);
                    
                    if(newInfo.gift_type == S_GiftInfo.GiftType.ITEM && newInfo.item_index == (int)ItemIndexType.FRIENDSHIP_POINT)
                    {
                        MonoSingleton<UserInfo>.Instance.GiftFPList.Insert(0, newInfo);
                    }
                    else
                        MonoSingleton<UserInfo>.Instance.GiftList.Insert(0, newInfo);
                }

                // Inserting at index 0 only sets a temporary order. These sorts decide the final
                // order, highest uid first, so uids 5, 9 and 7 end up as 9, 7, 5.
                MonoSingleton<UserInfo>.Instance.GiftFPList.Sort(delegate (S_GiftInfo x, S_GiftInfo y)
                {
                    return y.uid.CompareTo(x.uid);
                });
                MonoSingleton<UserInfo>.Instance.GiftList.Sort(delegate (S_GiftInfo x, S_GiftInfo y)
                {
                    return y.uid.CompareTo(x.uid);
                });
            }
        }
        else
        {
            ShowErrorMessage();
        }
    }
}
