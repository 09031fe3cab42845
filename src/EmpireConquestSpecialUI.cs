/*
 * Briefly shows the enemy heroes of the user's next Empire Conquest stage. Open records that stage
 * as seen in a per-user bit field, fades the panel in, loads up to five hero portraits, and starts
 * a two-second timer that closes the UI.
 */
using UnityEngine;
using System.Collections;

public class EmpireConquestSpecialUI : UIBase {

    [SerializeField]
    private GameObject goBase;
    [SerializeField]
    private GameObject goHero;

    private UITexture[]     mHeroTex;

    public override void Create()
    {
        base.Create();

        mHeroTex = goHero.GetComponentsInChildren<UITexture>(true);
    }

    public override void Open()
    {
        base.Open();

        // 보스 연출을 한 스테이지에 대해 BIT처리.
        long sfdl = MonoSingleton<SaveDataManager>.Instance.GetUserData(SaveDataType.EC_BOSS, 0L);
        // Example: NextStage 3 gives bit 8, and the OR keeps bits already set for other stages. C#
        // uses only the low six bits of a long's shift count, so stage 64 would set the same bit
        // as stage 0.
        long bit = 1L << MonoSingleton<UserInfo>.Instance.ECInfo.NextStage;
        sfdl |= bit;
        MonoSingleton<SaveDataManager>.Instance.SetUserData(SaveDataType.EC_BOSS, sfdl);
        

        TweenAlpha ta = TweenAlpha.Begin(goBase, 0.3f, 1f);
        ta.from = 0f;

        SetHero();

        StartCoroutine(Delay_Close());
    }

    /// <summary>
    /// ESC is ignored, so only Delay_Close dismisses this UI.
    /// </summary>
    public override void Event_ESC() { }

    void SetHero()
    {
        ECStageInfo stageInfo = ECStageTable.GetECStageInfo(MonoSingleton<UserInfo>.Instance.ECInfo.NextStage);
        if (stageInfo != null)
        {
            for (int i = 0; i < 5; ++i)
            {
                ECBattleInfo battleInfo = ECBattleTable.GetECBattleInfo(stageInfo.enemy_link_index[i]);
                // A slot with no battle info has its portrait hidden, so stages with fewer enemies
                // show fewer heroes.
                if (battleInfo == null)
                {
                    NGUITools.SetActive(mHeroTex[i].gameObject, false);
                    continue;
                }

                NGUITools.SetActive(mHeroTex[i].gameObject, true);
                CardInfo cardInfo = CardTable.GetCardInfo(battleInfo.card_index);
                ImageManager.LoadImage(mHeroTex[i], ImageManager.ImageType.Hero, cardInfo.image_name);
            }
        }
    }

    IEnumerator Delay_Close()
    {
        yield return new WaitForSeconds(2f);
        MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.EmpireConquestSpecialUI, IsCloseDestroy);
    }
}
