using UnityEngine;

/// <summary>
/// One tab button that reports its own tab number to a shared click handler.
/// </summary>
public class Tab_Item : MonoBehaviour 
{
    [SerializeField]
    private GameObject goOn;

    // 콜백
    private System.Action<int> mOnClick;
    private int mTabNum;

    #region Set, Get

    // 선택 On/Off 셋
    public bool SetOn { set { NGUITools.SetActive(goOn, value); } }

    // 탭 번호에 따른 콜백 셋
    public System.Action<int> SetOnClick { set { mOnClick = value; } }

    // 탭 번호 셋
    public int SetTabNum { set { mTabNum = value; } }

    // 탭 번호 겟
    public int GetTabNum { get { return mTabNum; } }

    #endregion

    // 클릭
    public void Click_Tab()
    {
        // The click does nothing until a handler is set.
        if (mOnClick != null)
        {
            mOnClick(mTabNum);
        }
    }
}
