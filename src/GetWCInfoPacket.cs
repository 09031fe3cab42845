/*
 * Loads the player's world-conquest state: first the colosseum entry and notification flags, then
 * one record per region from the info array. Each record is passed to WCInfo.SetData, keyed by its
 * r value. The notification flag read here is the same one ConfirmColosseumAlarmPacket clears. A
 * failure during loading resets the app when the message closes; otherwise only the message is
 * shown.
 */
using UnityEngine;
using Boomlagoon.JSON;

/// <summary>
/// 揚閣圜⑨話 薑爾 蹂羶
/// </summary>
public class GetWCInfoPacket : Packet
{
    public GetWCInfoPacket()
    {
        PacketID = PacketType.Req_Get_WorldConquest_Info;
        ResID = PacketType.Res_Get_WorldConquest_Info;
    }

    public GetWCInfoPacket(Packet packet, bool isLoading = false) : base(packet.DataByte, packet.PacketID)
    {
        ErrorCode = GetValueToInt("error");
        if (ErrorCode == 0)
        {
            // 대결 확인 여부 ====================================
            MonoSingleton<UserInfo>.Instance.WCInfo.IsColosseumEntry = GetValueToBool("cf", false);
            // 대결 알림 여부 ====================================
            MonoSingleton<UserInfo>.Instance.WCInfo.IsColosseumNotify = GetValueToBool("calarm", false);

            // NOTE : 저장했던 알림 여부를 일치시키자
            MonoSingleton<UserInfo>.Instance.NewInfo.IsColosseum = MonoSingleton<UserInfo>.Instance.WCInfo.IsColosseumNotify;


            // Each element is applied on its own, so a region absent from the array receives no
            // SetData call in this response.
            JSONArray wc_array = GetJSONArray("info");
            if (wc_array != null)
            {
                for (int i = 0; i < wc_array.Length; ++i)
                {
                    JSONObject data = wc_array[i].Obj;

                    RegionType region = (RegionType)data.GetInt("r");
                    int grade = data.GetInt("grade");
                    int before_grade = data.GetInt("old_grade");
                    int point = data.GetInt("point");
                    int win = data.GetInt("win");
                    int lose = data.GetInt("lose");
                    long user_uid = data.GetLong("wu");
                    int group_no = data.GetInt("wgno");
                    string nick = data.GetString("wnick");
                    int rci = data.GetInt("wrci");

                    // Arguments are positional, so their order must match SetData's parameters:
                    // region, grade, old grade, point, win, lose, then the wu, wgno, wnick and
                    // wrci values.
                    MonoSingleton<UserInfo>.Instance.WCInfo.SetData(region, grade, before_grade, point, win, lose, user_uid, group_no, nick, rci);
                }
            }
        }
        else
        {
            if (isLoading)
                ShowErrorMessage(MonoSingleton<GameManager>.Instance.ResetApp);
            else
                ShowErrorMessage();
        }
    }
}
