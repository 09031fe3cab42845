/*
 * Shows the boss intro title and name, then closes on a timer or when dismissed. SetUI starts
 * WaitEnd, which waits 12 seconds for ANCIENT, 8 for CREATION and not at all for other types
 * before calling Event_ESC. Event_ESC runs its body only once until mIsSkip is reset. After
 * OpenFear it ends the camera mode instead of fading and closing.
 */
using UnityEngine;
using System.Collections;

public class BossBattleUI : UIBase
{
    [SerializeField] private UILabel lbTitle;
    [SerializeField] private UILabel lbName;
    
    private Coroutine crWait;
    private EquipDungeonType bossType;
    private bool isFear;
    private bool mIsSkip;
    
    public void SetUI(EquipDungeonType boss, string bossName, string title)
    {
        NGUITools.SetActive(lbName.gameObject, true);
        
        bossType = boss;
        lbTitle.text = title;
        lbName.text = bossName;
        
        crWait = StartCoroutine(WaitEnd());
    }
    
    public void OpenFear()
    {
        // Re-arms Event_ESC and hides the name, so the next dismiss takes the camera-mode path.
        mIsSkip = false;
        isFear = true;
        NGUITools.SetActive(lbName.gameObject, false);
    }
    
    private IEnumerator WaitEnd()
    {
        if (bossType == EquipDungeonType.ANCIENT)
        {
            yield return new WaitForSeconds(12);
        }
        else if (bossType == EquipDungeonType.CREATION)
        {
            yield return new WaitForSeconds(8);
        }
        
        crWait = null;
        Event_ESC();
    }
    
    public override void Event_ESC()
    {
        // Stops the timer and a manual dismiss from both running the close sequence.
        if (mIsSkip) return;
        mIsSkip = true;
        
        // 공포 연출
        if (isFear)
        {
            MonoSingleton<BossBattleManager>.Instance.ChangeCamModeEnd();
        }
        else
        {
            if (crWait != null) StopCoroutine(crWait);
            StartCoroutine(Fade());
        }
    }
    
    private IEnumerator Fade()
    {
        FadeUI ui = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.FadeUI) as FadeUI;
        ui.FadeIn();
        // The panel closes only after the fade has run for 0.7 seconds and FadeOut has been
        // called.
        yield return new WaitForSeconds(0.7f);
        
        ui.FadeOut();
        
        base.Event_ESC();
    }
}
