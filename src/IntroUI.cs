/*
 * Intro screen. Open builds the version label, hides the patch and touch panels, starts the BGM
 * when its volume is above zero, and plays the intro animation after a short delay. Other code
 * drives the patch panel through ShowPatch, SetProgress, SetProgressCount and SetResourceCheck.
 * Tapping the touch-screen panel hides it and opens LoginUI. Pressing ESC asks whether to exit the
 * application.
 */
using System.Collections;
using UnityEngine;

public class IntroUI : UIBase
{
    [SerializeField] private UILabel        lbVersion;
    [SerializeField] private AudioSource    audioBGM;
    
    [SerializeField] private UILabel        lbInfoText;
    
    [SerializeField] private GameObject     goPatch;
    [SerializeField] private UITexture      texProgress;
    [SerializeField] private UILabel        lbPatchPercent;
    [SerializeField] private UILabel        lbPatchCount;
    [SerializeField] private UILabel        lbResourceCheck;

    [SerializeField] private GameObject     goTouchScreen;

    [SerializeField] private SwitchAnimation    anim;

    public string SetInfoText       { set { lbInfoText.text = value; } }
    public bool   ShowTouchScreen   { set { NGUITools.SetActive(goTouchScreen, value); } }
    
    public override void Open()
    {
        base.Open();
            
        // 버전 정보 텍스트 초기화
        string market = string.Empty;

        // Each store type adds a one-letter suffix to the version. Any other store type leaves the
        // suffix empty.
        switch(MonoSingleton<GameSetting>.Instance.MarketType)
        {
        case StoreType.GOOGLE:     market = "g";     break;
        case StoreType.ONESTORE:   market = "o";     break;
        case StoreType.CAFEBAZAAR: market = "c";     break;
        }

        bool isLive = MonoSingleton<GameSetting>.Instance.PublishType == PublishRangeType.LIVE;
        
        // Live builds show "v" followed by the VERSION value and the market letter. Other builds
        // add DefineInfo on a second line.
        lbVersion.text = isLive ? string.Format("v{0}{1}", MonoSingleton<GameSetting>.Instance.VERSION, market) :
                                  string.Format("v{0}{1}\n{2}", MonoSingleton<GameSetting>.Instance.VERSION, market, MonoSingleton<GameSetting>.Instance.DefineInfo);
        
        lbInfoText.text = string.Empty;

        // 패치화면은 끈다.
        NGUITools.SetActive(goPatch, false);
        NGUITools.SetActive(goTouchScreen, false);
        
        // BGM 설정.
        if(OptionConfig.BGMVolume > 0f)
        {
            audioBGM.Play();
            audioBGM.loop = true;
        }

        StartCoroutine(Animation_Delay());
    }

    private IEnumerator Animation_Delay()
    {
        // Waits 0.35 seconds after opening before the intro animation is played.
        yield return new WaitForSeconds(0.35f);

        anim.Play("IntroAnimation", 0f);
    }

    public override void Event_ESC()
    {
        // The exit dialog is wired to GameManager.EndApplication.
        MonoSingleton<UIManager>.Instance.ShowDialog(MessageID.eExit, MonoSingleton<GameManager>.Instance.EndApplication, true);
    }

    // 패치 상황을 표시한다.
    public void ShowPatch(bool show)
    {
        // Showing the panel resets the progress bar and all three labels so no earlier patch
        // values remain visible.
        if(show)
        {
            NGUITools.SetActive(goPatch, true);
            NGUITools.SetActive(texProgress.gameObject, true);

            lbPatchCount.text   = string.Empty;
            lbPatchPercent.text = string.Empty;
            lbResourceCheck.text= string.Empty;

            texProgress.fillAmount = 0f;
        }
        else
        {
            NGUITools.SetActive(goPatch, false);
        }
    }

    public void SetProgress(float fProgress)
    {
        texProgress.fillAmount  = fProgress;
        // fProgress is a 0-1 fraction. A value of 0.456 fills the bar to 0.456 and shows "46%".
        lbPatchPercent.text     = string.Format("{0:0}%", fProgress * 100f);
    }

    public void SetProgressCount(int current, int max)
    {
        // current is zero-based, so current 0 with max 5 shows "(1/5)".
        lbPatchCount.text = string.Format("({0}/{1})", (current+1), max);
    }

    public void SetResourceCheck(int current, int max)
    {
        // Also treats current as zero-based. current 3 with max 10 gives 4/10 = 0.4, which fills
        // the bar and shows "40%".
        float percent           = (current + 1) / (float)max;
        texProgress.fillAmount  = percent;
        lbResourceCheck.text    = string.Format("{0:0}%", percent * 100f);
    }

    public void OnClick_TouchScreen()
    {
        ShowTouchScreen = false;
        MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.LoginUI);
    }
}
