/*
 * Language picker. Awake hides the languages that GameSetting does not list as valid, and makes
 * each check button call Change_Language. Update_Check marks the current language, reloads
 * SystemText in that language, relabels OK, and enables OK once a language is chosen. Closing the
 * screen by any route calls the callback set through Show_UI before the base close.
 */
using UnityEngine;

public class SelectLanguageUI : UIBase
{
    [SerializeField] private UIGrid         gridRoot;
    [SerializeField] private LanguageInfo[] langInfo;

    [SerializeField] private UILabel        lbOK;
    [SerializeField] private UIButton       btnOK;

    private System.Action OK_CallBack;

    [System.Serializable]
    public class LanguageInfo
    {
        public LanguageType     type;
        public GameObject       goRoot;
        public UIButton         btnCheck;
        public GameObject       goCheckOn;
    }

    public void Show_UI(System.Action ok_callback)
    {
        OK_CallBack = ok_callback;
    }

    private void Awake()
    {
        for(int i = 0; i < langInfo.Length; i++)
        {
            LanguageInfo info = langInfo[i];

            bool isValid = MonoSingleton<GameSetting>.Instance.ValidLanguageList.Contains(info.type);
            NGUITools.SetActive(info.goRoot, isValid);

            // info is declared inside the loop body, so each click handler keeps its own entry's
            // type.
            EventDelegate.Set(info.btnCheck.onClick, () =>
            {
                Change_Language(info.type);
            });
        }

        // Runs once so the marks and the OK button match the stored language before any click.
        Update_Check();
    }

    private void Update_Check()
    {
        for(int i = 0; i < langInfo.Length; i++)
        {
            LanguageInfo info = langInfo[i];

            NGUITools.SetActive(info.goCheckOn, info.type == OptionConfig.Language);
        }

        // 사전 준비
        MonoSingleton<SystemText>.Instance.Init(OptionConfig.Language);

        // OK 버튼
        lbOK.text           = MonoSingleton<SystemText>.Instance.GetMessage((MessageID)lbOK.messageID);
        // OK stays disabled while the language is NONE.
        btnOK.isEnabled     = OptionConfig.Language != LanguageType.NONE;
    }

    private void Change_Language(LanguageType lang)
    {
        // Choosing the language that is already selected skips the reload.
        if(OptionConfig.Language == lang)
            return;

        OptionConfig.Language = lang;
        Update_Check();
    }

    public void OnClick_OK()
    {
        Close();
    }

    public override void Close()
    {
        // The callback runs before base.Close, so it fires whether the screen is closed by OK or
        // in any other way that calls Close.
        if(OK_CallBack != null)
            OK_CallBack();

        base.Close();
    }
}
