/*
 * Fills the side panel for a selected tower floor. SetInfo first draws with no server data, which
 * disables the ready button and shows the no-enemy state, then requests the floor's record holder
 * and defenders. When the reply belongs to the floor still selected, it stores mFloorInfo and
 * redraws the button, record and enemy parts. OnClick_Ready opens the preparation screen with the
 * table info and that server data.
 */
using UnityEngine;

public class HeroTower_Info : MonoBehaviour
{
    //==============================================
    //  Variable
    //==============================================
    #region SerializeField

    //==============================================
    //  1.Current
    //==============================================
    [SerializeField] private UILabel lbTitle;
    [SerializeField] private UITexture texEnemyRep;
    [SerializeField] private UILabel lbEnemyRep;

    //==============================================
    //  2.Enemy
    //==============================================
    [SerializeField] private GameObject goClear;
    [SerializeField] private UIGrid gridEnemyRoot;
    [SerializeField] private GameObject goNoEnemy;

    //==============================================
    //  3.SpeedRun
    //==============================================
    [SerializeField] private HeroTower_SimpleUnit scSR_Unit;
    [SerializeField] private UILabel lbSR_User;
    [SerializeField] private UILabel lbSR_Count;

    //==============================================
    //  4.Reward
    //==============================================
    [SerializeField] private HeroTower_Reward[] scReward;

    //==============================================
    //  5.Button
    //==============================================
    [SerializeField] private UIButton btnBattleReady;
    [SerializeField] private UILabel lbBattleReady;
    #endregion

    //==============================================
    //  Variable
    //==============================================
    // Data
    private HeroTowerInfo mInfo;
    private S_HeroTowerFloorInfo mFloorInfo;
    /// <summary>
    /// Collected once in Create from the grid, inactive children included; SetEnemy indexes it up
    /// to 4, so the grid needs at least five units.
    /// </summary>
    private HeroTower_SimpleUnit[] mEnemyUnits;

    //==============================================
    //  Init.
    //==============================================
    public void Create()
    {
        // Every part starts hidden and the ready button disabled until SetInfo draws a floor.
        NGUITools.SetActive(texEnemyRep.gameObject, false);
        NGUITools.SetActive(goClear, false);

        // Enemy.
        mEnemyUnits = gridEnemyRoot.GetComponentsInChildren<HeroTower_SimpleUnit>(true);
        for (int i = 0; i < mEnemyUnits.Length; i++)
            NGUITools.SetActive(mEnemyUnits[i].gameObject, false);

        NGUITools.SetActive(goNoEnemy, false);

        // 신기록.
        NGUITools.SetActive(lbSR_User.gameObject, false);
        NGUITools.SetActive(scSR_Unit.gameObject, false);

        // 전투준비.
        btnBattleReady.isEnabled = false;
        lbBattleReady.text = MessageManager.GetMessage(MessageID.eWC_Battle_Ready);
    }

    /// <summary>
    /// Set_Info.
    /// </summary>
    public void SetInfo(HeroTowerInfo info)
    {
        mInfo = info;
        // Clearing the server data before the redraw keeps the previous floor's enemies and record
        // from showing while the new request is pending.
        mFloorInfo = null;
        SetReadyButton();
        SetSpeedRun();
        SetEnemy();

        SendInfoPacket();
        SetTitle();
        SetReward();
    }

    //==============================================
    //  Update.
    //==============================================
    #region Update.
    // SR유저 정보 요청. + 적 정보요청.
    private void SendInfoPacket()
    {
        int day = MonoSingleton<UserInfo>.Instance.HTInfo.Day;
        GetHeroTowerFloorInfoPacket packet = new GetHeroTowerFloorInfoPacket(day, mInfo.stair);
        // The info being requested is captured so a late reply for an earlier selection can be
        // told apart from the current one.
        HeroTowerInfo requested = mInfo;
        MonoSingleton<NetworkManager>.Instance.Send(packet, (p) =>
        {
            if (requested != mInfo)
                return;

            GetHeroTowerFloorInfoPacket RecvPacket = new GetHeroTowerFloorInfoPacket(p);
            if (RecvPacket.ErrorCode != 0)
                return;

            // Status 0 and 2 are both accepted as usable floor data; any other status leaves the
            // floor data empty.
            if (RecvPacket.Status != 0 && RecvPacket.Status != 2)
                return;

            // Replies for a floor that is no longer selected are ignored above.
            mFloorInfo = RecvPacket.Info;
            SetReadyButton();
            SetSpeedRun();
            SetEnemy();
        });
    }

    // 타이틀 셋.
    private void SetTitle()
    {
        string floor = MessageManager.GetMessage(MessageID.eAT_Floor, mInfo.stair);
        lbTitle.text = string.Format("{0} {1}", MessageManager.GetMessage(MessageID.eDungeon_HeroTower_Name), floor);
    }

    // 보상셋.
    private void SetReward()
    {
        for (int i = 0; i < scReward.Length; i++)
            scReward[i].Set_Reward(mInfo.reward[i]);
    }
    #endregion


    //==============================================
    //  SpeedRun
    //==============================================
    // 준비버튼.
    private void SetReadyButton()
    {
        // Only the current floor with server data loaded enables the button; e.g. stair 5 with
        // Floor 5 stays disabled until the reply arrives, and cleared floors show the clear mark
        // and clear label.
        bool clear = (mInfo.stair < MonoSingleton<UserInfo>.Instance.HTInfo.Floor);
        bool ready = (mInfo.stair == MonoSingleton<UserInfo>.Instance.HTInfo.Floor);
        bool packet = (mFloorInfo != null);

        btnBattleReady.isEnabled = ready && packet;
        NGUITools.SetActive(goClear, clear);
        lbBattleReady.text = MessageManager.GetMessage(clear ? MessageID.eHeroTower_Info_Button_Clear : MessageID.eWC_Battle_Ready);
    }

    // SR팀.
    private void SetSpeedRun()
    {
        // The record part shows only when server data exists and sr_rci is above zero; sr_rci is
        // also used as the card index of the record unit.
        bool speedrun = (mFloorInfo != null) ? (mFloorInfo.sr_rci > 0) : false;
        NGUITools.SetActive(lbSR_User.gameObject, speedrun);
        NGUITools.SetActive(scSR_Unit.gameObject, speedrun);

        if (speedrun)
        {
            lbSR_User.text = mFloorInfo.sr_nick;
            lbSR_Count.text = MessageManager.GetMessage(MessageID.eFriend_Second, mFloorInfo.sr_time);
            scSR_Unit.SetUnit(mFloorInfo.sr_rci, 0, 0);
        }
    }

    // 준비 방어팀.
    private void SetEnemy()
    {
        if (mFloorInfo != null)
        {
            // 진영리더셋.
            CardInfo card = CardTable.GetCardInfo(mFloorInfo.owner_hero);
            // An unknown owner_hero leaves the portrait and its label as they were.
            if (card != null)
            {
                NGUITools.SetActive(texEnemyRep.gameObject, true);
                ImageManager.LoadImage(texEnemyRep, ImageManager.ImageType.Hero, card.image_name);
                lbEnemyRep.text = string.Format("{0} {1}", MessageManager.GetMessage(MessageID.eColosseum_Grade_5), mFloorInfo.owner_nick);
            }

            // 적 카드셋.
            int i = 0;
            // Server enemies fill units from 0 and the remaining units up to 5 are hidden, so
            // ou_cards must fit in the unit array.
            for (; i < mFloorInfo.ou_cards.Count; i++)
            {
                S_HeroTowerEnemyInfo enemy = mFloorInfo.ou_cards[i];
                mEnemyUnits[i].SetUnit(enemy.card_index, enemy.level, enemy.break_limit_level);
                NGUITools.SetActive(mEnemyUnits[i].gameObject, true);
            }
            // 빈슬롯 Off.
            for (; i < 5; i++)
                NGUITools.SetActive(mEnemyUnits[i].gameObject, false);

            NGUITools.SetActive(goNoEnemy, false);
        }
        else
        {
            // 적이 없음.
            NGUITools.SetActive(texEnemyRep.gameObject, false);
            lbEnemyRep.text = string.Empty;

            for (int i = 0; i < 5; i++)
                NGUITools.SetActive(mEnemyUnits[i].gameObject, false);

            NGUITools.SetActive(goNoEnemy, true);
        }
    }

    //==============================================
    //  Button.
    //==============================================
    #region Button.
    // 전투준비 버튼.
    public void OnClick_Ready()
    {
        HeroTowerReadyUI ui = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.HeroTowerReadyUI) as HeroTowerReadyUI;
        // mFloorInfo is passed as it stands; it is null until the reply for this floor arrives,
        // which is also when the button is enabled.
        ui.SetUI(mInfo, mFloorInfo);
    }
    #endregion
}
