/*
 * Packets that look up another user's data, plus the level-up reward list. Most requests send a
 * user id and gno; every response reads the error code first, fills its result only when it is
 * zero and otherwise shows the error, so results stay null or zero on failure. The detail card,
 * profile and reward parsers fill three-slot arrays from numbered keys.
 */
using System.Collections.Generic;

public class GetUserDetailCardInfoPacket : Packet
{
    public GetUserDetailCardInfoPacket(long user_index, int gno, long card_uid)
    {
        AddValue("user_index", user_index);
        AddValue("gno", gno);
        AddValue("card_uid", card_uid);
        PacketID = PacketType.Req_Get_User_Detailed_Card_Info;
        ResID = PacketType.Res_Get_User_Detailed_Card_Info;
    }

    public GetUserDetailCardInfoPacket(Packet packet) : base(packet.DataByte, packet.PacketID, false)
    {
        ErrorCode = GetValueToInt("error");
        if (ErrorCode == 0)
        {
            DetailInfo = new S_DetailCardInfo();
            DetailInfo.card_level = GetValueToInt("cl");
            DetailInfo.break_limit_level = GetValueToInt("bll");
            // Skill levels come from keys sl1, sl2 and sl3 into positions 0 to 2.
            for (var i = 0; i < 3; i++)
            {
                var key = "sl" + (i + 1);
                DetailInfo.skill_level[i] = GetValueToInt(key);
            }
            // A missing equipment array leaves equipList empty.
            var equipArray = GetJSONArray("e", true);
            if (equipArray != null)
            {
                for (var i = 0; i < equipArray.Length; i++)
                {
                    var jSONObject = equipArray[i].Obj;
                    var equipment = new S_EquipInfo();
                    equipment.CreateEquip(jSONObject, 4);
                    DetailInfo.equipList.Add(equipment);
                }
            }
            return;
        }
        ShowErrorMessage(null);
    }

    /// <summary>
    /// Null unless the reply succeeded.
    /// </summary>
    public S_DetailCardInfo DetailInfo { get; private set; }
}

public class GetUserLevelPacket : Packet
{
    public GetUserLevelPacket(long user_index, int gno)
    {
        AddValue("user_index", user_index);
        AddValue("gno", gno);
        PacketID = PacketType.Req_Get_User_Level;
        ResID = PacketType.Res_Get_User_Level;
    }

    public GetUserLevelPacket(Packet packet) : base(packet.DataByte, packet.PacketID, false)
    {
        ErrorCode = GetValueToInt("error");
        if (ErrorCode == 0)
            Level = GetValueToInt("level");
        else
            ShowErrorMessage(null);
    }

    public int Level { get; private set; }
}

public class S_UserProfile
{
    /// <summary>
    /// Nick defaults to empty; WCGrade has three slots, one per r value from 1 to 3.
    /// </summary>
    public string Nick = string.Empty;
    public int Level;
    public int RCI;
    public int VipLevel;
    public int[] WCGrade = new int[3];
}

public class GetUserProfilePacket : Packet
{
    public S_UserProfile UserProfile;

    public GetUserProfilePacket(long ui, int gno)
    {
        AddValue("ui", ui);
        AddValue("gno", gno);
        PacketID = PacketType.Req_Get_User_Profile;
        ResID = PacketType.Res_Get_User_Profile;
    }

    public GetUserProfilePacket(Packet packet) : base(packet.DataByte, packet.PacketID, false)
    {
        ErrorCode = GetValueToInt("error");
        if (ErrorCode == 0)
        {
            UserProfile = new S_UserProfile();
            UserProfile.Nick = GetValueToString("nick");
            UserProfile.Level = GetValueToInt("ul");
            UserProfile.RCI = GetValueToInt("rci");
            UserProfile.VipLevel = GetValueToInt("vl");
            var winArray = GetJSONArray("winfo");
            if (winArray != null)
            {
                for (var i = 0; i < winArray.Length; i++)
                {
                    var jSONObject = winArray[i].Obj;
                    var raidIndex = jSONObject.GetInt("r");
                    // r is 1-based: r = 2 writes WCGrade[1]; only r from 1 to 3 fits the three
                    // slots.
                    UserProfile.WCGrade[raidIndex - 1] = jSONObject.GetInt("grade");
                }
            }
        }
        else
            ShowErrorMessage(null);
    }
}

public class RequestLevelupRewardPacket : Packet
{
    public Dictionary<int, S_EquipInfo> EquipRewardList;

    public RequestLevelupRewardPacket()
    {
        PacketID = PacketType.Req_Request_Levelup_Reward;
        ResID = PacketType.Res_Request_Levelup_Reward;
    }

    /// <summary>
    /// isLoading picks the error callback: resetting the app during loading, or just the message
    /// otherwise.
    /// </summary>
    public RequestLevelupRewardPacket(Packet packet, bool isLoading) : base(packet.DataByte, packet.PacketID, false)
    {
        ErrorCode = GetValueToInt("error");
        if (ErrorCode == 0)
        {
            var items = GetJSONArray("items");
            if (items != null)
            {
                for (var i = 0; i < items.Length; i++)
                {
                    var item = items[i].Obj;
                    var level = item.GetInt("l");
                    // Only items with ei become equipment rewards; others are read for l and
                    // skipped.
                    if (item.ContainsKey("ei"))
                    {
                        // Created on the first equipment item, so the dictionary stays null when
                        // there is none.
                        if (EquipRewardList == null)
                            EquipRewardList = new Dictionary<int, S_EquipInfo>();

                        var equipInfo = new S_EquipInfo();
                        equipInfo.EquipIndex = item.GetInt("ei");
                        equipInfo.mainOptionIndex = item.GetInt("mot");
                        equipInfo.mainOptionValue = item.GetInt("mov");
                        // The first sub-option uses sot and sov, the rest add the position number:
                        // j = 1 reads sot2 and sov2, j = 2 reads sot3 and sov3.
                        for (var j = 0; j < 3; j++)
                        {
                            var sotKey = "sot";
                            var sovKey = "sov";
                            if (j > 0)
                            {
                                sotKey += (j + 1);
                                sovKey += (j + 1);
                            }
                            equipInfo.subOptionIndex[j] = item.GetInt(sotKey);
                            equipInfo.subOptionValue[j] = item.GetInt(sovKey);
                        }
                        // Keyed by level; Dictionary.Add throws if two items share a level.
                        EquipRewardList.Add(level, equipInfo);
                    }
                }
            }
        }
        else if (isLoading)
            ShowErrorMessage(MonoSingleton<GameManager>.Instance.ResetApp);
        else
            ShowErrorMessage(null);
    }
}
