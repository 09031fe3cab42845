/*
 * Forfeits the current world-conquest battle. Building the request marks the battle manager as
 * given up before anything is sent. The response clears the in-progress id, then on success stores
 * this battle's point and honor gains, overwrites the stored totals and records a loss in the
 * achievements. On error, closing the message returns to the main scene the same way
 * EndWCBattlePacket does.
 */
using UnityEngine;

/// <summary>
/// 揚閣圜⑨話 ん膀 靄
/// </summary>
public class GiveupWCPacket : Packet
{
    public GiveupWCPacket()
    {
        MonoSingleton<BattleManager>.Instance.IsGiveUp = true;             // 檜霜し 詭衛雖 彰嬪滌 撲薑
        PacketID = PacketType.Req_GiveUp_WorldConquest_Battle;
        ResID = PacketType.Res_GiveUp_WorldConquest_Battle;
    }

    public GiveupWCPacket(Packet packet) : base(packet.DataByte, packet.PacketID)
    {
        // Cleared before the error check, so a failed forfeit also drops the in-progress id.
        MonoSingleton<UserInfo>.Instance.ProgressUID = 0;

        ErrorCode = GetValueToInt("error");
        if (ErrorCode == 0)
        {
            // Updates the same RegionType.NONE entry that EndWCBattlePacket updates after a
            // battle.
            S_WorldConquest.WorldConquestData info = MonoSingleton<UserInfo>.Instance.WCInfo.GetData(RegionType.NONE);

            GetPoint = GetValueToInt("get_point");

            info.Point = GetValueToInt("point");
            info.grade = GetValueToInt("grade");

            GetMedal = GetValueToInt("get_honor");
            MonoSingleton<UserInfo>.Instance.Honor = GetValueToInt("total_honor");

            // A forfeit counts as a loss and a played battle; the region achievement gets false
            // and 0, as a lost battle does in EndWCBattlePacket, and no win tiers are checked.
            MonoSingleton<AchManager>.Instance.Update_Achievement(true, AchievementEventType.eSPECIAL_WORLD_CONQUEST_LOSE, 1);
            MonoSingleton<AchManager>.Instance.Update_Achievement(true, AchievementEventType.eSPECIAL_WORLD_CONQUEST_BATTLE, 1);

            switch (MonoSingleton<UserInfo>.Instance.WCInfo.SelectRegion)
            {
                case RegionType.EAST:
                    MonoSingleton<AchManager>.Instance.Update_Achievement(false, AchievementEventType.eSPECIAL_WORLD_CONQUEST_EAST, 0);
                    MonoSingleton<AchManager>.Instance.Update_HeroChallenge(true, 6, AchievementEventType.eHC_6D_PLAY_AREA_1);
                    break;
                case RegionType.WEST:
                    MonoSingleton<AchManager>.Instance.Update_Achievement(false, AchievementEventType.eSPECIAL_WORLD_CONQUEST_WEST, 0);
                    MonoSingleton<AchManager>.Instance.Update_HeroChallenge(true, 6, AchievementEventType.eHC_6D_PLAY_AREA_2);
                    break;
            }
        }
        else
        {
            ShowErrorMessage((ok) =>
            {
                TempValue.FirstOpenType = TempValue.OpenUIType.WORLD_CONQUEST;

                var loadingType = (MonoSingleton<UserInfo>.Instance.WCInfo.SelectRegion == RegionType.COLOSSEUM ? LoadingType.LOADING_TYPE_COLOSSEUM
                                : LoadingType.LOADING_TYPE_WORLD_CONQUEST);

                MonoSingleton<SceneManager>.Instance.ChangeScene(SceneManager.SceneType.MainScene, true, loadingType);
            });
        }
    }

    public int GetPoint { get; private set; }

    public int GetMedal { get; private set; }
}
