/*
 * Runs the pause screen for a battle: opening it freezes time and the camera's iTween, and ESC
 * restores the chosen battle speed and resumes the tween. Exiting asks for confirmation, with
 * wording chosen by battle type. On confirmation, Callback_Exit sends the give-up packet that
 * matches TempValue.CurrBattleType. Once the server answers with ErrorCode 0, it returns to the
 * main scene with a loading type for that mode; world conquest opens a loss result instead. The
 * pause UI closes as soon as the request is sent.
 */
using UnityEngine;

public class BattleStopUI : UIBase
{
    /// <summary>
    /// Looked up on every Open so that Event_ESC resumes the same component; it stays null when the
    /// battle camera has no iTween.
    /// </summary>
    iTween  cameraTween;

    public override void Open()
    {
        base.Open();
        Time.timeScale = 0;

        cameraTween = MonoSingleton<BattleManager>.Instance.GetBattleCamera.gameObject.GetComponent<iTween>();

		if( cameraTween != null )
			cameraTween.isRunning = false;
    }

    public override void Event_ESC()
    {
        // Restores the speed chosen in BattleUI rather than 1, so a battle running at x2 resumes
        // at x2.
        Time.timeScale = OptionConfig.BattleSpeed;
        base.Event_ESC();

		if( cameraTween != null )
			cameraTween.isRunning = true;
    }

    public void Click_Exit()
    {
        MessageID msgID = MessageID.eAsk_Giveup_Normal;
        // Normal give-up wording is the default; world conquest and empire conquest have their
        // own.
        if (TempValue.CurrBattleType == BattleType.WORLD_CONQUEST) msgID = MessageID.eAsk_Giveup_WC;
        else if (TempValue.CurrBattleType == BattleType.EMPIRE_CONQUEST) msgID = MessageID.eAsk_Giveup_EmpireConquest;

        MonoSingleton<UIManager>.Instance.ShowDialog(msgID, Callback_Exit);
    }

    void Callback_Exit(bool ok)
    {
        // On cancel nothing changes here: this screen stays open and time stays frozen.
        if (ok)
        {
            // Time runs at normal speed, not battle speed, while the request and the scene change
            // happen.
            Time.timeScale = 1.0f;

            if (TempValue.CurrBattleType == BattleType.DUNGEON)
            {
                GiveupDungeonPacket packet = new GiveupDungeonPacket();
                MonoSingleton<NetworkManager>.Instance.Send(packet, (recv) => {

                    GiveupDungeonPacket recvPacket = new GiveupDungeonPacket(recv);

                    // Any non-zero ErrorCode ends the callback with no scene change, here and in
                    // every branch below.
                    if (recvPacket.ErrorCode == 0)
                    {
                        // LOGIN stays as the loading type if the dungeon type is none of the three
                        // listed.
                        LoadingType type = LoadingType.LOGIN;
                        switch (TempValue.SelectDungeonInfo.type)
                        {
                            case DungeonType.EQUIP: type = LoadingType.EQUIP_DUNGEON; break;
                            case DungeonType.DAILY: type = LoadingType.DAILY_DUNGEON; break;
                            case DungeonType.STONE: type = LoadingType.STONE_DUNGEON; break;
                        }

                        TempValue.FirstOpenType = TempValue.OpenUIType.DUNGEON;
                        MonoSingleton<SceneManager>.Instance.ChangeScene(SceneManager.SceneType.MainScene, true, type);
                    }
                });
            }
            else if (TempValue.CurrBattleType == BattleType.ABYSS_TOWER)
            {
                GiveupAbyssTowerPacket packet = new GiveupAbyssTowerPacket();
                MonoSingleton<NetworkManager>.Instance.Send(packet, (recv) => {
                    GiveupAbyssTowerPacket recvPacket = new GiveupAbyssTowerPacket(recv);

                    if (recvPacket.ErrorCode == 0)
                    {
                        TempValue.FirstOpenType = TempValue.OpenUIType.ABYSS_TOWER;
                        MonoSingleton<SceneManager>.Instance.ChangeScene(SceneManager.SceneType.MainScene, true, LoadingType.ABYSS_TOWER);
                    }
                });
            }
            else if (TempValue.CurrBattleType == BattleType.HERO_TOWER)
            {
                GiveupHeroTowerPacket packet = new GiveupHeroTowerPacket();
                MonoSingleton<NetworkManager>.Instance.Send(packet, (recv) => {
                    GiveupHeroTowerPacket recvPacket = new GiveupHeroTowerPacket(recv);

                    if (recvPacket.ErrorCode == 0)
                    {
                        TempValue.FirstOpenType = TempValue.OpenUIType.HERO_TOWER;
                        MonoSingleton<SceneManager>.Instance.ChangeScene(SceneManager.SceneType.MainScene, true, LoadingType.HERO_TOWER);
                    }
                });
            }
            else if (TempValue.CurrBattleType == BattleType.WORLD_CONQUEST)
            {
                GiveupWCPacket packet = new GiveupWCPacket();
                MonoSingleton<NetworkManager>.Instance.Send(packet, (recv) => {
                    GiveupWCPacket recvPacket = new GiveupWCPacket(recv);

                    if (recvPacket.ErrorCode == 0)
                    {
                        // World conquest stays in the battle scene and shows a loss, using the
                        // point and medal values from the response.
                        WorldBattleResultUI resultUI = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.WorldBattleResultUI) as WorldBattleResultUI;
                        resultUI.Set_Result(S_WorldConquest.ResultType.LOSE, recvPacket.GetPoint, recvPacket.GetMedal);
                    }
                });
            }
            else if (TempValue.CurrBattleType == BattleType.EMPIRE_CONQUEST)
            {
                GiveupECPacket packet = new GiveupECPacket();
                MonoSingleton<NetworkManager>.Instance.Send(packet, (recv) =>
                {
                    GiveupECPacket recvPacket = new GiveupECPacket(recv);

                    if (recvPacket.ErrorCode == 0)
                    {
                        TempValue.FirstOpenType = TempValue.OpenUIType.EMPIRE_CONQUEST;
                        MonoSingleton<SceneManager>.Instance.ChangeScene(SceneManager.SceneType.MainScene, true, LoadingType.EMPIRE_CONQUEST);
                    }
                });
            }
            else if (TempValue.CurrBattleType == BattleType.SPECIAL_CAMPAIGN)
            {
                // Offset from SPECIAL_CAMPAIGN_MIN by the episode number, so episode 3 gives
                // SPECIAL_CAMPAIGN_MIN + 3. It is set before sending, so it changes even if the
                // server refuses the give-up.
                TempValue.FirstOpenType = (TempValue.OpenUIType)((int)TempValue.OpenUIType.SPECIAL_CAMPAIGN_MIN + MonoSingleton<AdventureManager>.Instance.GetSpecialCampaignInfo.episode_num);

                GiveUpSpecialCampaignPacket packet = new GiveUpSpecialCampaignPacket();
                MonoSingleton<NetworkManager>.Instance.Send(packet, (recv) => {
                    GiveUpSpecialCampaignPacket recvPacket = new GiveUpSpecialCampaignPacket(recv);

                    if (recvPacket.ErrorCode == 0)
                    {
                        AdventureScene.Instance.Persistence = SceneManager.PersistenceType.Instance;
                        MonoSingleton<SceneManager>.Instance.ChangeScene(SceneManager.SceneType.MainScene, true, LoadingType.CAMPAIGN);
                    }
                });
            }
            else
            {
                // Every battle type not matched above lands here as a normal campaign. The episode
                // offset works as in the special campaign branch, and the chapter number goes into
                // FirstOpenType_Extra.
                TempValue.FirstOpenType = (TempValue.OpenUIType)((int)TempValue.OpenUIType.CAMPAIGN_MIN + MonoSingleton<AdventureManager>.Instance.GetCampaignInfo.episode_num);
                TempValue.FirstOpenType_Extra = MonoSingleton<AdventureManager>.Instance.GetCampaignInfo.chapter_num;

                GiveUpCampaignPacket packet = new GiveUpCampaignPacket();
                MonoSingleton<NetworkManager>.Instance.Send(packet, (recv) => {
                    GiveUpCampaignPacket recvPacket = new GiveUpCampaignPacket(recv);

                    if (recvPacket.ErrorCode == 0)
                    {
                        AdventureScene.Instance.Persistence = SceneManager.PersistenceType.Instance;
                        MonoSingleton<SceneManager>.Instance.ChangeScene(SceneManager.SceneType.MainScene, true, LoadingType.CAMPAIGN);
                    }
                });
            }

            // Runs right after sending, not inside the response callbacks, so the pause screen
            // closes whatever the server answers.
            MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.BattleStopUI);
        }
    }
}
