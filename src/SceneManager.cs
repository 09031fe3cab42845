/*
 * Switches between scene roots that register themselves by type. ChangeScene starts a coroutine
 * that locks input and fades out the old scene. If the target scene is not registered, it loads
 * the Unity scene with the same name and waits for the scene to register. It then ends the old
 * scene, frees memory, begins, loads and starts the new scene, fades back in, and re-shows a
 * recent chat line. The first scene ever registered is switched to automatically.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SceneManager : MonoSingleton<SceneManager>
{
	public enum SceneType
	{
		IntroScene,
		MainScene,
		AdventureScene,
		BattleScene,
		BossBattleScene,
		TempScene
	}

	public enum PersistenceType
	{
		Instance,
		Permanent
	}

	/// <summary>
	/// This stays null until the first change reaches the point where the new scene is assigned.
	/// </summary>
	private SceneBase _scCurrScene;

	/// <summary>
	/// Scenes add themselves here from Awake through AddScene. DeleteScene removes them.
	/// </summary>
	private Dictionary<SceneManager.SceneType, SceneBase> _dicScene = new Dictionary<SceneManager.SceneType, SceneBase>();

	public SceneManager.SceneType GetCurrScene
	{
		get
		{
			if (this._scCurrScene == null)
			{
				return SceneManager.SceneType.IntroScene;
			}
			return this._scCurrScene.Key;
		}
	}

	/// <summary>
	/// Duplicate keys and null scenes are logged and ignored. Accepted scenes are parented under
	/// this manager. When the first scene is added, the switch to it runs without a loading screen.
	/// </summary>
	public void AddScene(SceneManager.SceneType key, SceneBase scene)
	{
		if (this._dicScene.ContainsKey(key))
		{
			LogManager.Log(LogType.Error, key + " is already loaded", new object[0]);
			return;
		}
		if (scene == null)
		{
			LogManager.Log(LogType.Error, key + " is empty", new object[0]);
			return;
		}
		scene.transform.parent = base.transform;
		scene.Key = key;
		this._dicScene.Add(key, scene);
		if (this._dicScene.Count == 1)
		{
			this.ChangeScene(key, false, LoadingType.LOGIN);
		}
	}

	public void ChangeScene(SceneManager.SceneType key, bool isLoading, LoadingType loadingType = LoadingType.LOGIN)
	{
		// A request for the scene that is already current does nothing.
		if (this._scCurrScene != null && this._scCurrScene.Key == key)
		{
			return;
		}
		Time.timeScale = 1f;
		base.StartCoroutine(this.ChangeScene_CR(key, isLoading, loadingType));
	}

	private IEnumerator ChangeScene_CR(SceneManager.SceneType key, bool isLoading, LoadingType loadingType)
	{
		// The lock is held until UnLock at the end of the coroutine.
		MonoSingleton<UIManager>.Instance.Lock("ChangeScene", false, 1f);
		FadeUI uiFade = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.FadeUI, UI_ID.None) as FadeUI;
		// For the first scene, the fade alpha is set to 1 directly. Leaving TempScene skips
		// FadeIn_CR, because TempScene's own change leaves FadeUI open.
		if (this._scCurrScene == null)
		{
			uiFade.SetAlpha(1f);
		}
		else if (this._scCurrScene.Key != SceneManager.SceneType.TempScene)
		{
			yield return base.StartCoroutine(uiFade.FadeIn_CR());
		}
		LoadingUI uiLoading = null;
		if (isLoading)
		{
			uiLoading = (MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.LoadingUI, UI_ID.None) as LoadingUI);
			uiLoading.SetLoading(loadingType);
			yield return base.StartCoroutine(uiFade.FadeOut_CR());
		}
		if (!this._dicScene.ContainsKey(key))
		{
			AsyncOperation state;
			// A change from IntroScene loads the new scene as a replacement. Any other change
			// loads it additively. The scene name is the enum name, for example "BattleScene".
			if (this._scCurrScene.Key == SceneManager.SceneType.IntroScene)
			{
				state = Application.LoadLevelAsync(key.ToString());
			}
			else
			{
				state = Application.LoadLevelAdditiveAsync(key.ToString());
			}
			while (!state.isDone)
			{
				if (isLoading)
				{
					uiLoading.SetGuage = state.progress;
				}
				yield return null;
			}
			// A finished load does not mean the scene has registered yet, so this waits until its
			// Awake has called AddScene.
			while (!this._dicScene.ContainsKey(key))
			{
				yield return null;
			}
		}
		if (this._scCurrScene != null)
		{
			this._scCurrScene.EndScene();
			if (this._scCurrScene.Persistence == SceneManager.PersistenceType.Instance)
			{
				this.DeleteScene(this._scCurrScene);
			}
		}
		// Resources.UnloadUnusedAssets and GC.Collect wait until the end of the frame, after the
		// old scene has ended.
		yield return new WaitForEndOfFrame();
		Resources.UnloadUnusedAssets();
		GC.Collect();
		// The key is present at this point, either from before or from the wait loop above.
		this._scCurrScene = this._dicScene[key];
		this._scCurrScene.BeginScene();
		yield return base.StartCoroutine(this._scCurrScene.Load_CR());
		this.UpdateAnalyticsPage();
		if (isLoading)
		{
			// With a loading screen, the gauge is filled and held for 1 second, then faded before
			// the screen closes.
			uiLoading.SetGuage = 1f;
			yield return new WaitForSeconds(1f);
			yield return base.StartCoroutine(uiFade.FadeIn_CR());
			MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.LoadingUI, false);
		}
		yield return new WaitForSeconds(0.1f);
		this._scCurrScene.StartScene();
		// TempScene keeps FadeUI open, so the next change skips its fade-in.
		if (key != SceneManager.SceneType.TempScene)
		{
			yield return base.StartCoroutine(uiFade.FadeOut_CR());
			MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.FadeUI, false);
		}
		yield return base.StartCoroutine(this.ReShow_LastChat());
		MonoSingleton<UIManager>.Instance.UnLock("ChangeScene");
		yield break;
	}

	public void DeleteScene(SceneBase scene)
	{
		this._dicScene.Remove(scene.Key);
		NGUITools.Destroy(scene.gameObject);
	}

	/// <summary>
	/// A last chat line is re-added if it is under 300 seconds old. It goes to the first open UI of
	/// SimpleChatUI, BattleUI or AbyssTowerUI. For example, a chat at 100 is shown again at time
	/// 350 (250 seconds old) but cleared at time 450.
	/// </summary>
	private IEnumerator ReShow_LastChat()
	{
		if (MonoSingleton<ChattingManager>.Instance.LastChatItem != null)
		{
			if (TimeManager.RealTimeSinceStartUp - MonoSingleton<ChattingManager>.Instance.LastChatTime < 300f)
			{
				yield return null;
				if (MonoSingleton<UIManager>.Instance.IsOpen(UI_ID.SimpleChatUI))
				{
					SimpleChatUI uiSimple = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.SimpleChatUI, false) as SimpleChatUI;
					if (uiSimple != null)
					{
						uiSimple.AddChat(MonoSingleton<ChattingManager>.Instance.LastChatItem);
					}
				}
				else if (MonoSingleton<UIManager>.Instance.IsOpen(UI_ID.BattleUI))
				{
					BattleUI uiBattle = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.BattleUI, false) as BattleUI;
					if (uiBattle != null)
					{
						uiBattle.GetBattleChat.AddChat(MonoSingleton<ChattingManager>.Instance.LastChatItem);
					}
				}
				else if (MonoSingleton<UIManager>.Instance.IsOpen(UI_ID.AbyssTowerUI))
				{
					AbyssTowerUI uiAbyssTower = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.AbyssTowerUI, false) as AbyssTowerUI;
					if (uiAbyssTower != null)
					{
						uiAbyssTower.GetBattleChat.AddChat(MonoSingleton<ChattingManager>.Instance.LastChatItem);
					}
				}
			}
			else
			{
				MonoSingleton<ChattingManager>.Instance.LastChatTime = 0f;
				MonoSingleton<ChattingManager>.Instance.LastChatItem = null;
			}
		}
		yield break;
	}

	private void UpdateAnalyticsPage()
	{
		// MainScene reports MAIN. The adventure, battle and boss scenes report PLAY with the
		// current battle type. Any other scene reports nothing.
		switch (this.GetCurrScene)
		{
		case SceneManager.SceneType.MainScene:
			MonoSingleton<GoogleAnalytics>.Instance.Dispatch(UserPage.MAIN, new Enum[0]);
			break;
		case SceneManager.SceneType.AdventureScene:
		case SceneManager.SceneType.BattleScene:
		case SceneManager.SceneType.BossBattleScene:
			MonoSingleton<GoogleAnalytics>.Instance.Dispatch(UserPage.PLAY, new Enum[]
			{
				TempValue.CurrBattleType
			});
			break;
		}
	}
}
