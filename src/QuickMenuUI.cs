/*
 * A quick menu with back, home, shop and hero buttons. Every Open calls Init_UI, which enables the
 * buttons as asked (both by default) and clears the two override callbacks. Callers may set
 * Callback_Back or Callback_Home after opening to replace the default back or home action.
 */
using UnityEngine;


public class QuickMenuUI : UIBase
{
    [SerializeField]
    private UIButton btnShop;
    [SerializeField]
    private UIButton btnHero;
    
    public System.Action Callback_Back;
    public System.Action Callback_Home;

    /// <summary>
    /// 히어로 버튼의 위치값을 참조한다.
    /// </summary>
    public Transform GetHeroTransform { get { return btnHero.transform ; } }

    public override void Open()
    {
        base.Open();
        Init_UI();
    }

    /// <summary>
    /// 다음 ui 순서에 따른 각각의 버튼 활성화
    /// </summary>
    public void Init_UI(bool showShop = true, bool showHero = true)
    {
        btnShop.isEnabled = showShop;
        btnHero.isEnabled = showHero;

        // Cleared here so an override set by an earlier screen does not carry over.
        Callback_Back = null;
        Callback_Home = null;
    }

    public void Click_Back()
    {
        // An override replaces the default completely, so the tutorial step and back event below
        // are skipped.
        if (Callback_Back != null)
        {
            Callback_Back();
            return;
        }

        // During a tutorial the back button first advances the tutorial and then still performs
        // the back event.
        if (MonoSingleton<TutorialManager>.Instance.IsTutorialPlaying)
        {
            MonoSingleton<TutorialManager>.Instance.NextTutorial();
        }

        // 뒤로 가기
        MonoSingleton<UIManager>.Instance.BackSpaceEvent();      
    }

    public void Click_Home()
    {
        if (Callback_Home != null)
        {
            Callback_Home();
            return;
        }

        // 홈으로
        MonoSingleton<UIManager>.Instance.GoHome();
    }

    public void Click_ShopUI()
    {
        // Shop and hero close the screen that called this menu, then open the target with the same
        // caller passed on; the shop opens on its package tab.
        MonoSingleton<UIManager>.Instance.CloseUI(CallUI, false);

        ShopUI ui = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.ShopUI, CallUI) as ShopUI;
		ui.SetTab(ShopType.ePackage, PackageType.eNone);
    }

    public void Click_HeroUI()
    {
        MonoSingleton<UIManager>.Instance.CloseUI(CallUI, false);
        MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.HeroUI, CallUI);
    }
}
