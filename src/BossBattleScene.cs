/*
 * Wraps the boss battle as a scene driven by SceneManager. Awake registers the scene and hides it,
 * Load_CR loads the map and attaches it under tfMapParent, and StartScene hands control to
 * BossBattleManager and BattleManager. EndScene closes the battle UIs before destroying
 * BattleManager.
 */
using UnityEngine;
using System.Collections;

public class BossBattleScene : SceneBase {

	static BossBattleScene _instance;
	public static BossBattleScene Instance { get { return _instance == null ? null : _instance; } }

	#region Inspector
    // <summary>
    // 맵 최초 부모 노드
    // </summary>
	
	[SerializeField] Transform tfMapParent = null;
    #endregion
	
	#region Method
	
	void Awake()
	{
		_instance = this;
		_persType = SceneManager.PersistenceType.Instance;		
		NGUITools.SetActive(gameObject, false);
		
		MonoSingleton<SceneManager>.Instance.AddScene(SceneManager.SceneType.BossBattleScene, this);
	}
	
	public override void BeginScene()
	{
		base.BeginScene();

		MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.AutoPlayStateUI, false);
		MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.CardDetailUI, false);
	}
	
	/// <summary>
	/// 배틀에서 보스가 나오는 전투씬.
	/// </summary>
	public override void EndScene()
	{
		MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.BattleUI, true);
		MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.BattleHudUI, true);
		MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.BattleResultUI, true);
		MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.BattleStopUI, true);
		MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.BossBattleUI, true);
		MonoSingleton<BattleManager>.Instance.Destroy();
		base.EndScene();
	}
	
	public override IEnumerator Load_CR()
	{
		// After the map load, polls every frame until GameManager exposes the loaded map
		// transform. Clearing that reference afterwards means a later load waits for a new one.
		yield return StartCoroutine(MonoSingleton<BossBattleManager>.Instance.LoadMap_CR());

		while( MonoSingleton<GameManager>.Instance.LoadMapTransform == null )
			yield return null;
		
		// 매니저에서 지정한 부모에 붙이도록
		MonoSingleton<GameManager>.Instance.LoadMapTransform.parent = tfMapParent;
		MonoSingleton<GameManager>.Instance.LoadMapTransform = null;
	}
	
	public override void StartScene()
	{
		// Initialize must run first so the cameras, slots and boss card exist before the boss
		// battle starts.
		MonoSingleton<BossBattleManager>.Instance.Initialize();
		MonoSingleton<BattleManager>.Instance.BattleStart_DungeonBoss();
	}
	
	#endregion
	
}
