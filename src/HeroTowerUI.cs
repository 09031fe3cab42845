/*
 * Hosts the hero tower main screen, made of a tower of floors and an info panel for the selected
 * floor. Create wires the tower's floor selection to OnCallback_SelectFloor, which remembers the
 * floor and passes its table info to the panel. Open shows the shared quick menu, top bar and chat
 * and prints the time left until the tower's clears reset. Refresh closes the preparation and info
 * dialogs, asks the server for progress again and, on success, clears the selection and redraws
 * the reset time and the tower.
 */
using System;
using UnityEngine;

public class HeroTowerUI : UIBase
{
    //==============================================
    //  Variable
    //==============================================

    #region SerializeField

    //==============================================
    //  0.Tower
    //==============================================
    [SerializeField] private HeroTower_Tower scTower;

    //==============================================
    //  1.Info
    //==============================================
    [SerializeField] private HeroTower_Info scInfo;
    #endregion

    //==============================================
    //  Variable
    //==============================================
    [SerializeField] private UILabel lbInitDate;    // 클리어 초기화 시간
    [SerializeField] private GameObject goNaverCafe;


    // 선택한 층.
    private HeroTower_Floor mSelectFloor;

    // 생성시 한번..
    public override void Create()
    {
        base.Create();
        scTower.Create(OnCallback_SelectFloor);
        scInfo.Create();
        NGUITools.SetActive(goNaverCafe, false);
    }

    public override void Open()
    {
        base.Open();
        Update_OtherUI();
        Update_ClearResetTime();
    }

    // 타워 다시 갱신.
    public void Update_Tower()
    {
        scTower.Update_Tower();
    }

    //==============================================
    //  OtherUI.
    //  퀵메뉴, TopUI (해당메뉴에 맞게 설정), 채팅.
    //==============================================
    #region Other UI.
    // Other UI.
    private void Update_OtherUI()
    {
        // 퀵메뉴, 탑.
        QuickMenuUI quickmenu = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.QuickMenuUI, UI_ID.HeroTowerUI) as QuickMenuUI;
        quickmenu.Init_UI(true, true);
        MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.TopUI).SendMessage("SetTopUI", UI_ID.HeroTowerUI, SendMessageOptions.DontRequireReceiver);

        //채팅
        MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.SimpleChatUI);
    }
    #endregion

    private void Update_ClearResetTime()
    {
        // InitDate minus the server time is read as seconds; e.g. 90000 seconds is 1 day 1 hour
        // and shows the day message with 1, while 3000 seconds shows 50 minutes.
        long remainDate = MonoSingleton<UserInfo>.Instance.HTInfo.InitDate - MonoSingleton<TimeManager>.Instance.ServerTime;
        TimeSpan remaintime = TimeSpan.FromSeconds(remainDate);

        if (remaintime.Days > 0)
            lbInitDate.text = MessageManager.GetMessage(MessageID.eNormal_Remain_Day, remaintime.Days);
        else if (remaintime.Hours > 0)
            lbInitDate.text = MessageManager.GetMessage(MessageID.eNormal_Remain_Hour, remaintime.Hours);
        else
            lbInitDate.text = MessageManager.GetMessage(MessageID.eNormal_Remain_Min, remaintime.Minutes);
    }

    //==============================================
    //  Button.
    //==============================================
    #region Button.
    // 카페 이동.
    public void OnClick_Cafe()
    {
    }

    public void OnClick_TowerInfo()
    {
        MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.HeroTowerInfoDialogUI);
    }

    // 층 선택.
    private void OnCallback_SelectFloor(HeroTower_Floor floor)
    {
        // Picking the already selected floor does nothing, so the panel only redraws and requests
        // floor data on a change.
        if (mSelectFloor == floor)
            return;

        mSelectFloor = floor;
        scTower.SelectFloor(floor);
        scInfo.SetInfo(floor.Info);
    }

    /// <summary>
    /// 리프레시.
    /// </summary>
    public void Refresh()
    {
        // The refresh dialog is shown first, then any open preparation or info dialog is closed
        // before the progress request goes out.
        MonoSingleton<UIManager>.Instance.ShowDialog(MessageID.eHeroTower_Refresh, null, false);

        // 다음 리프래시 날짜 체크 전, 캐싱 Info를 바꾸면 안되므로  HeroTowerReadyUI닫는다.
        MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.HeroTowerReadyUI);
        MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.HeroTowerInfoDialogUI);

        //기본 정보를 요청한다.
        GetHeroTowerProgressPacket packet = new GetHeroTowerProgressPacket();
        MonoSingleton<NetworkManager>.Instance.Send(packet, (p) =>
        {
            GetHeroTowerProgressPacket recvProcess = new GetHeroTowerProgressPacket(p);
            if (recvProcess.ErrorCode != 0)
                return;

            // 선택 초기화.
            mSelectFloor = null;
            // With the selection cleared, a later selection of any floor, the previous one
            // included, passes the same-floor check in OnCallback_SelectFloor.
            Update_ClearResetTime();
            scTower.Update_Tower();
        });
    }

    #endregion
}
