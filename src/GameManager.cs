using UnityEngine;

/// <summary>
/// The app's life: StartApplication makes what the app needs before the first scene goes on (the
/// DontDestroy root, the persistent managers and the UI root), ResetApp starts it again from the
/// intro, EndApplication quits, ExpireSession stops it after telling the player.
/// </summary>
public class GameManager : MonoSingleton<GameManager>
{
    public enum AppStateType
    {
        None,
        Start,      // 시작 중 (인트로)
        Running,    // 로딩이 끝나 실행 중
        Expire,     // 세션 만료: 더 이상 받거나 보여주지 않음
    }

    public static AppStateType AppState = AppStateType.None;

    // 맵 씬이 로드되면 맵의 루트가 여기 실리고, 배틀 씬이 가져간다.
    public Transform LoadMapTransform;

    public void StartApplication()
    {
        AppState = AppStateType.Start;

        // 씬이 바뀌어도 남는 루트와 매니저들
        Create<DontDestroy>();
        Create<SaveDataManager>();
        Create<SceneManager>();
        Create<TimeManager>();
        Create<SoundManager>();

        CreateUIRoot(MonoSingleton<UIManager>.Instance);
    }

    /// <summary>
    /// A persistent manager is made from its prefab, which holds its parts (the sound manager's
    /// music source), under the DontDestroy root.
    /// </summary>
    private static void Create<T>() where T : MonoBehaviour
    {
        if (SingletonList.IsExist<T>())
            return;

        if (typeof(T) != typeof(DontDestroy))
        {
            GameObject go = Object.Instantiate(Resources.Load(typeof(T).Name)) as GameObject;
            go.name = typeof(T).Name;
            go.transform.parent = MonoSingleton<DontDestroy>.Instance.transform;
        }
        LogManager.Log(LogType.Normal, "[GameManager] create : {0}", MonoSingleton<T>.Instance.name);
    }

    /// <summary>
    /// The NGUI root with its camera, under which UIManager builds every panel, the tooltip root
    /// and the touch effect.
    /// </summary>
    private void CreateUIRoot(UIManager uiManager)
    {
        GameObject goRoot = new GameObject("UIRoot");
        goRoot.transform.parent = uiManager.transform;
        UIRoot root = goRoot.AddComponent<UIRoot>();
        root.manualWidth = 1280;
        root.manualHeight = 720;

        GameObject goCamera = new GameObject("Camera");
        goCamera.transform.parent = goRoot.transform;
        uiManager.uiCamera = goCamera.AddComponent<Camera>();
        uiManager.goParent = goCamera;

        uiManager.goTooltipRoot = new GameObject("TooltipRoot");
        uiManager.goTooltipRoot.transform.parent = goCamera.transform;
        uiManager.prefTooltipUI = Resources.Load(uiManager.UI_PREFAB_PATH + "UITooltip") as GameObject;

        GameObject prefTouch = Resources.Load(uiManager.UI_PREFAB_PATH + "TouchEventUI") as GameObject;
        uiManager.touchUI = NGUITools.AddChild(goCamera, prefTouch).GetComponent<TouchEventUI>();
    }

    /// <summary>
    /// Drops every singleton with the DontDestroy root and loads the intro again.
    /// </summary>
    public void ResetApp(bool isOK)
    {
        AppState = AppStateType.None;

        NGUITools.Destroy(MonoSingleton<DontDestroy>.Instance.gameObject);
        Application.LoadLevel(SceneManager.SceneType.IntroScene.ToString());
    }

    public void EndApplication(bool isOK)
    {
        // 두 버튼 대화상자에서 취소하면 계속한다.
        if (isOK == false)
            return;

        Application.Quit();
    }

    /// <summary>
    /// Tells the player the session is over, then stops: no dialog or packet is taken after this.
    /// </summary>
    public void ExpireSession()
    {
        MonoSingleton<UIManager>.Instance.ShowDialog(MessageID.eExpireSession, ResetApp, false);
        AppState = AppStateType.Expire;
    }
}
