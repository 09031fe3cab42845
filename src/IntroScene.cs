using UnityEngine;
using System.Collections;

public class IntroScene : SceneBase
{
    static IntroScene m_instance;
    public static IntroScene Instance { get { return m_instance == null ? null : m_instance; } }

    private void Awake()
    {
        LogManager.Log(LogType.Log, MonoSingleton<GameSetting>.Instance.DefineInfo);
		// Resets speed in case a previous scene left the game sped up.
		Time.timeScale = 1.0f;
        
        m_instance = this;
        _persType = SceneManager.PersistenceType.Instance;
        NGUITools.SetActive(gameObject, false);

        // 앱이 시작되었을 때 필요한 싱글톤 클래스를 생성시킴
        MonoSingleton<GameManager>.Instance.StartApplication();

        // 게임매니저에서 씬 매니저를 생성해주기 때문에 씬 추가는 시작 이후 이루어져야 함
        MonoSingleton<SceneManager>.Instance.AddScene(SceneManager.SceneType.IntroScene, this);
    }

    public override void StartScene()
    {
        base.StartScene();
        StartCoroutine(Play());
    }

    public override void EndScene()
    {
        MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.IntroUI, true);
        MonoSingleton<UIManager>.Instance.DeleteAllUI();
        base.EndScene();
    }

    /// <summary>
    /// Startup order: language, permissions, settings, patch, bundles, tables, then waiting for a
    /// tap.
    /// </summary>
    IEnumerator Play()
    {
		// 시작 페이지 기록
		MonoSingleton<GoogleAnalytics>.Instance.Dispatch (UserPage.START_APP); // 앱 켜짐

		// 최초로 실행히킨 경우에 언어 선택
		// -----------------------------------
		if(OptionConfig.Language == LanguageType.NONE)
		{
			MonoSingleton<GoogleAnalytics>.Instance.Dispatch(UserPage.NEWBIE);
			
			// The first valid language is loaded so the selection screen has text before the
			// player chooses.
			MonoSingleton<SystemText>.Instance.Init (MonoSingleton<GameSetting>.Instance.ValidLanguageList[0], false);
			
			bool code_wait = true;
			SelectLanguageUI selectLang = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.SelectLanguageUI, UI_ID.None) as SelectLanguageUI;
			selectLang.Show_UI(() => {
				code_wait = false;
			});
			while (code_wait)		yield return null;
			
			if(MonoSingleton<GameSetting>.Instance.PublishType == PublishRangeType.LIVE)
			{
				// 최초 실행 시 선택된 언어 수집
				MonoSingleton<GoogleAnalytics>.Instance.Add (new GAEvent ("최초 언어 선택", OptionConfig.Language.ToString ()));
			}
		}

		
		// 표준 언어 세팅
		MonoSingleton<SystemText>.Instance.Init (OptionConfig.Language, false);
		
		// 권한 체크 기록
		MonoSingleton<GoogleAnalytics>.Instance.Dispatch (UserPage.PERMISSION); // 권한 확인
        
        // 가져오기 권한 문의 - 삼성에 출시된 경우 부팅이 되지 않는 현상 제거
		if (Application.platform == RuntimePlatform.Android)
		{
			yield return StartCoroutine (MonoSingleton<AndroidManager>.Instance.PermissionCheck ());
		}

        // 인트로 화면 생성
        IntroUI intro = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.IntroUI, UI_ID.None) as IntroUI;

        yield return new WaitForSeconds(1.5f);
		
		// 로그인 서버
		// 최초 로그인 서버 정보는 데브 정보
		MonoSingleton<GameSetting>.Instance.LoginServerIP = MonoSingleton<GameSetting>.Instance.ServerIP;
		MonoSingleton<GameSetting>.Instance.LoginServerPort = MonoSingleton<GameSetting>.Instance.ServerPort;
		
		float patch_start = Time.realtimeSinceStartup;

        // 게임 설정
		MonoSingleton<GoogleAnalytics>.Instance.Dispatch (UserPage.CONFIG); // 설정
        yield return StartCoroutine(MonoSingleton<GameSetting>.Instance.LoadGameSetting_CR());
		
		// 패치
		MonoSingleton<GoogleAnalytics>.Instance.Dispatch (UserPage.PATCH); // 패치
		yield return StartCoroutine(MonoSingleton<PatchManager>.Instance.PatchStart(intro));

		// 어셋번들 로딩
		MonoSingleton<GoogleAnalytics>.Instance.Dispatch (UserPage.LOAD);
		yield return StartCoroutine(MonoSingleton<AssetBundleManager>.Instance.LoadAlreadyList(intro));
		
		// Covers settings, patch and bundle loading together; sent as whole seconds, truncated.
		float patch_delay = Time.realtimeSinceStartup - patch_start;

		// 이벤트로 수집
		MonoSingleton<GoogleAnalytics>.Instance.Add (new GAEvent ("타이머", "패치", "딜레이", (int)patch_delay));
		MonoSingleton<GoogleAnalytics>.Instance.Dispatch ();

        // 테이블 전부 읽어오기
        MonoSingleton<TableManager>.Instance.AllTableLoad();
        MonoSingleton<UIManager>.Instance.InitTooltip();

        // 패치매니저 제거
        if (SingletonList.IsExist<PatchManager>())
            MonoSingleton<PatchManager>.Instance.Destroy();

        MonoSingleton<UIManager>.Instance.DestroyUI(UI_ID.DialogUI);

		MonoSingleton<GoogleAnalytics>.Instance.Dispatch (UserPage.LOGIN); // 로그인
        intro.SetInfoText = string.Empty;
        intro.ShowTouchScreen = true;

        // Running is set only after everything is loaded and the tap prompt is shown.
        GameManager.AppState = GameManager.AppStateType.Running;
    }

}
