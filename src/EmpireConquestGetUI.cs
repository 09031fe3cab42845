/*
 * A reward-box screen. SetUI shows one box per reward and hides the spare ones, and each box
 * reports its opening to Touch_Open, which counts the opens. Once the count reaches the number of
 * rewards, the open-all button hides, the prompt changes to touch-to-close and ESC may fade the
 * window out and close it. OnClick_AllOpen plays a sound and an effect, waits two seconds under an
 * input lock, then opens each filled box.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 제국 전쟁 보상 획득 UI
/// </summary>
public class EmpireConquestGetUI : UIBase 
{
    [SerializeField]
    private UIGrid gridRoot;
    [SerializeField]
    private GameObject goAllOpenBtn;
    [SerializeField]
    private GameObject goAllOpenEvent;
    [SerializeField]
    private GameObject goTouchClose;
    [SerializeField]
    private UILabel lbTouch;

    private ECGet_Item[] mGetItems;

    private int mGetCount;
    private int mTouchCount;

    public override void Create()
    {
        base.Create();

        mGetItems = gridRoot.GetComponentsInChildren<ECGet_Item>(true);
    }

    public override void Event_ESC()
    {
        // ESC does nothing until the open count has reached the reward count.
        if(mTouchCount >= mGetCount)
        {
            StartCoroutine(Delay_Close());
        }
    }

    private IEnumerator Delay_Close()
    {
        // Input is locked while the window fades to zero alpha over 0.3 s, then the window closes.
        MonoSingleton<UIManager>.Instance.Lock("ECGet", false, 1f);
        TweenAlpha.Begin(gameObject, 0.3f, 0f);
        yield return new WaitForSeconds(0.3f);
        MonoSingleton<UIManager>.Instance.UnLock("ECGet");
        MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.EmpireConquestGetUI, true);
    }

    /// <summary>
    /// UI 설정
    /// </summary>
    public void SetUI(List<S_ECRewardItem> list)
    {
        mGetCount = list.Count;

        // The list must not be longer than the number of box objects in the grid. Example: 3
        // rewards with 5 boxes shows boxes 0 to 2, and the next loop hides boxes 3 and 4.
        for(int i=0;i<mGetCount;i++)
        {
            NGUITools.SetActive(mGetItems[i].gameObject, true);
            mGetItems[i].SetItem( list[i], Touch_Open );
        }

        for(int i = list.Count;i<mGetItems.Length;i++)
        {
            NGUITools.SetActive(mGetItems[i].gameObject, false);
        }

        NGUITools.SetActive(goAllOpenBtn, true);
        NGUITools.SetActive(goAllOpenEvent, false);
        NGUITools.SetActive(goTouchClose, false);

        lbTouch.text = MessageManager.GetMessage( MessageID.eEC_Touch_Box );

        gridRoot.Reposition();
    }

    private void Touch_Open()
    {
        mTouchCount++;
        // Example: with 3 rewards, the third open switches the screen to its close state.
        if(mGetCount <= mTouchCount)
        {
            NGUITools.SetActive(goAllOpenBtn, false);
            lbTouch.text = MessageManager.GetMessage(MessageID.eTouchScreen);
            NGUITools.SetActive(goTouchClose, true);
        }
    }

    public void OnClick_AllOpen()
    {
        StartCoroutine(AllOpen_Event());
    }

    private IEnumerator AllOpen_Event()
    {
        MonoSingleton<SoundManager>.Instance.PlaySound( SoundID.eff_battle_result_open_all );

        NGUITools.SetActive(goAllOpenBtn, false);
        NGUITools.SetActive(goAllOpenEvent, true);
        MonoSingleton<UIManager>.Instance.Lock("AllOpen", false, 1f);

        // The two-second pause lets the open-all effect play before the boxes open.
        yield return new WaitForSeconds(2f);

        // Only the first mGetCount boxes, the ones given rewards, are opened.
        for (int i = 0; i < mGetCount; i++)
            mGetItems[i].Touch_Open();

        MonoSingleton<UIManager>.Instance.UnLock("AllOpen");
    }
}
