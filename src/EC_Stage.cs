/*
 * A map marker for one empire-war stage. SetStage looks up the stage data by number, loads the
 * boss portrait, places the marker and shows the next-stage sign, then Update_BattleState lights
 * at most one of three battle animations, chosen by whether this is the user's current stage and
 * whether the stage is open. OnClick_Stage advances the empire-conquest tutorial if it is running
 * and opens the detail window for this stage; the window's open animation plays only after it has
 * finished loading the stage's battle list.
 */
using UnityEngine;

/// <summary>
/// 제국 전쟁 스테이지 정보
/// </summary>
public class EC_Stage : MonoBehaviour
{
    [SerializeField]
    private UITexture texBoss;
    [SerializeField]
    private GameObject[] goBattleAnims;
    [SerializeField]
    private GameObject goNextStage;

    private ECStageInfo mStageInfo;

    public void SetStage(int stage, Vector3 pos)
    {
        // If the table has no entry, mStageInfo stays null, every method returns early and all
        // battle animations stay hidden.
        mStageInfo = ECStageTable.GetECStageInfo(stage);

        if (mStageInfo == null)
            return;

        ImageManager.LoadImage(texBoss,  ImageManager.ImageType.Hero_Mini, mStageInfo.boss_image);
        transform.localPosition = pos;
        // The sign shows only when the user's next stage index equals this stage's index.
        NGUITools.SetActive(goNextStage, MonoSingleton<UserInfo>.Instance.ECInfo.NextStage == mStageInfo.index);

        Update_BattleState();
    }

    /// <summary>
    /// 전투 정보 갱신
    /// </summary>
    public void Update_BattleState()
    {
        // All three are hidden first so a state from an earlier call never stays lit;
        // goBattleAnims must hold at least three objects.
        for (int i = 0; i < 3; i++)
            NGUITools.SetActive(goBattleAnims[i], false);

        if (mStageInfo == null)
            return;

        bool isMine = MonoSingleton<UserInfo>.Instance.ECInfo.MyStage == mStageInfo.index;
        bool isOpen = MonoSingleton<UserInfo>.Instance.ECInfo.IsOpen( mStageInfo.index );

        // Index 2 is for a stage that is both the user's and open, index 0 for the user's stage
        // only, and index 1 for an open stage only; with neither, nothing shows.
        if(isMine && isOpen)
            NGUITools.SetActive(goBattleAnims[2], true);
        else if (isMine)
            NGUITools.SetActive(goBattleAnims[0], true);
        else if (isOpen)
            NGUITools.SetActive(goBattleAnims[1], true);            
    }

    public void OnClick_Stage()
    {
        if (mStageInfo == null)
            return;

        if (MonoSingleton<TutorialManager>.Instance.IsPlaying(TutorialType.EmpireConquest))
            MonoSingleton<TutorialManager>.Instance.NextTutorial();
        
        EmpireConquestInfoUI uiInfo = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.EmpireConquestInfoUI, UI_ID.None) as EmpireConquestInfoUI;
        if (uiInfo != null)
        {
            // The open animation is passed as a callback so it waits until the stage's battle list
            // has loaded.
            uiInfo.SetStage(mStageInfo, ()=>
            {
                uiInfo.PlayOpen();
            });
        }

    }
}
