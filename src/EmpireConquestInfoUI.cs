/*
 * A detail window for one empire-war stage, made of a boss panel, a battle list and a
 * battle-detail panel. SetStage gives the stage to the boss panel and asks the battle list to load
 * it, with a callback that fires when loading ends. ChangeStage swaps to another stage behind
 * close and open animations and moves the map when the new stage is in another area. ShowRecord
 * fetches one battle's detail from the server before showing it. ESC first closes an open battle
 * detail and closes the window only when none is showing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 제국 전쟁 디테일 정보
/// </summary>
public class EmpireConquestInfoUI : UIBase 
{
    public ECInfo_BossInfo        GetBossInfo   { get { return scBossInfo; } }
    public ECInfo_BattleList      GetBattleList { get { return scBattleList; } }

    /// <summary>
    /// One cached 0.2 s wait is returned by all three Play methods, so a coroutine can yield the
    /// result to wait out the animation.
    /// </summary>
    private readonly WaitForSeconds WaitForSeconds0_2f = new WaitForSeconds(0.2f);
    

    [SerializeField]
    private SwitchAnimation animOpenClose;
    [SerializeField]
    private GameObject goBG;
    [SerializeField]
    private ECInfo_BossInfo scBossInfo;
    [SerializeField]
    private ECInfo_BattleList scBattleList;
    [SerializeField]
    private ECInfo_BattleDetail scBattleDetail;

    private ECStageInfo mStageInfo;
    
    private ECInfo_BattleList_Item mRecordItem;

    public SwitchAnimation GetAnimator { get { return animOpenClose; } }

    public override void Open()
    {
        base.Open();
        // On the first open mStageInfo is null, so SetStage returns at once; on later opens the
        // last stage is applied again.
        SetStage(mStageInfo);
    }

    public WaitForSeconds PlayOpen()
    {
        animOpenClose.SetBool("IsOpen", true);
        animOpenClose.Play("ec_info_open", 0f);

        return WaitForSeconds0_2f;
    }

    public WaitForSeconds PlayClose()
    {
        animOpenClose.SetBool("IsOpen", false);
        animOpenClose.Play("ec_info_close", 0f);

        return WaitForSeconds0_2f;
    }

    public WaitForSeconds PlayChange()
    {
        ShowRecord(false, null);
        animOpenClose.Play("ec_info_change", 0f);

        return WaitForSeconds0_2f;
    }

    public override void Close()
    {
        base.Close();

        // The timer is removed only if a TimeManager exists.
        if(SingletonList.IsExist<TimeManager>())
            MonoSingleton<TimeManager>.Instance.RemoveTimer(TimerType.EMPIRECONQUEST);
    }

    public override void Event_ESC()
    {
        if (mRecordItem != null)
        {
            mRecordItem.SetRecord = false;
            mRecordItem = null;

            scBattleDetail.ShowUI(ECInfo_BattleDetail.AnimationType.CLOSE);
        }
        else
        {
            // Clearing the stage makes later ChangeStage calls return early, and a reopened window
            // stays empty until SetStage is called.
            mStageInfo = null;
            StartCoroutine(Close_Delay());
        }
    }

    private IEnumerator Close_Delay()
    {
        MonoSingleton<UIManager>.Instance.Lock("ECInfo", false, 1f);
        yield return PlayClose();
        MonoSingleton<UIManager>.Instance.UnLock("ECInfo");

        MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.EmpireConquestInfoUI, IsCloseDestroy);
    }

    /// <summary>
    /// 스테이지 설정
    /// </summary>
    /// <param name="stageInfo"></param>
    /// <param name="callback"></param>
	public void SetStage(ECStageInfo stageInfo, System.Action callback = null)
    {
        if (stageInfo == null)
            return;

        mStageInfo = stageInfo;
        scBossInfo.SetBossInfo(mStageInfo);
        // The callback goes to the battle list, and ChangeStage_CR relies on it to stop waiting.
        scBattleList.GetEmpireConquestList(mStageInfo, callback);
    }

    /// <summary>
    /// 스테이지 변경
    /// </summary>
    public void ChangeStage(int index)
    {
        if (mStageInfo == null)
            return;

        // Choosing the stage already shown does nothing.
        if (mStageInfo.index == index)
            return;

        StartCoroutine(ChangeStage_CR(index));
    }

    private IEnumerator ChangeStage_CR(int index)
    {
        // Input stays locked from the close animation until the new stage has opened.
        MonoSingleton<UIManager>.Instance.Lock("ECInfo", false, 1f);

        if (mRecordItem != null)
        {
            mRecordItem.SetRecord = false;
            mRecordItem = null;

            scBattleDetail.ShowUI(ECInfo_BattleDetail.AnimationType.CLOSE); 
        }

        yield return PlayClose();

        // 다른 면인지 체크
        ECStageInfo nextStageInfo = ECStageTable.GetECStageInfo(index);
        // The areas are compared before SetStage, because SetStage overwrites mStageInfo.
        bool isMoveOtherArea = mStageInfo.area != nextStageInfo.area;

        bool isWait = true;
        SetStage(nextStageInfo, () =>
        {
            isWait = false;
        });

        // 다른 면이면 이동 처리
        if(isMoveOtherArea)
        {
            EmpireConquestUI ui = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.EmpireConquestUI, false) as EmpireConquestUI;
            if (ui != null)
            {
                // This runs after SetStage, so mStageInfo.area is already the new stage's area.
                ui.Update_SelectArea(mStageInfo.area);
            }

            // A half-second pause for the area move comes before waiting for the list.
            yield return new WaitForSeconds(0.5f);
        }

        // The loop checks once per frame until the battle list callback clears isWait.
        while (isWait)
            yield return null;
        
        yield return PlayOpen();

        MonoSingleton<UIManager>.Instance.UnLock("ECInfo");
    }

    /// <summary>
    /// 전투 정보
    /// </summary>
    /// <param name="isOn"></param>
    /// <param name="item"></param>
    public void ShowRecord(bool isOn, ECInfo_BattleList_Item item)
    {
        // 전투 기록을 켤때
        if (isOn)
        {
            // The previous item's mark is cleared at once, but mRecordItem changes only when the
            // server reply succeeds.
            if (mRecordItem != null)
                mRecordItem.SetRecord = false;

            // 전투 정보를 서버에서 가져와야 한다.
            GetSpecificECBattlePacket p = new GetSpecificECBattlePacket(item.GetSInfo);
            MonoSingleton<NetworkManager>.Instance.Send( p, 
                 packet=>
                 {
                     GetSpecificECBattlePacket res = new GetSpecificECBattlePacket(packet);
                     if (res.ErrorCode == 0)
                     {
                         // SHOW is used when no detail was open and CHANGE when switching from
                         // another battle; this is decided before mRecordItem is replaced.
                         ECInfo_BattleDetail.AnimationType anim = (mRecordItem == null ? ECInfo_BattleDetail.AnimationType.SHOW : ECInfo_BattleDetail.AnimationType.CHANGE );

                         mRecordItem = item;
                         scBattleDetail.SetECInfo = mRecordItem.GetSInfo;
                         scBattleDetail.SetTotalHP = mRecordItem.GetECTotalHP;
                         scBattleDetail.SetUsreInfoListt = res.UserList;
                         scBattleDetail.ShowUI(anim);
                     }
                 }
            );
            
        }
        else
        {
            // Turning the record off does nothing when no record is shown.
            if (mRecordItem != null)
            {
                mRecordItem.SetRecord = false;
                mRecordItem = null;

                scBattleDetail.SetECInfo = null;
                scBattleDetail.SetUsreInfoListt = null;
                scBattleDetail.ShowUI( ECInfo_BattleDetail.AnimationType.CLOSE);
            }
        }
    }

    /// <summary>
    /// 코스트 갱신
    /// </summary>
    public void Update_Cost()
    {
        scBattleList.Update_Cost();
    }
}
