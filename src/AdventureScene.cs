using UnityEngine;
using System.Collections;

/// <summary>
/// Adventure map of a campaign chapter or special adventure. It stays loaded while the run's
/// battles come and go; callers set Persistence to Instance when the run is left for good.
/// </summary>
public class AdventureScene : SceneBase
{
	static AdventureScene _instance;
	public static AdventureScene Instance { get { return _instance == null ? null : _instance; } }

	void Awake()
	{
		Time.timeScale = 1f;
		_instance = this;
		// Starts hidden; the scene manager activates it when the scene begins.
		NGUITools.SetActive(gameObject, false);

		MonoSingleton<SceneManager>.Instance.AddScene(SceneManager.SceneType.AdventureScene, this);
	}

	/// <summary>
	/// Loads the map of the run and plays its music.
	/// </summary>
	public override IEnumerator Load_CR()
	{
		string mapName;
		int soundIndex;
		if (TempValue.CurrBattleType == BattleType.SPECIAL_CAMPAIGN)
		{
			mapName = MonoSingleton<AdventureManager>.Instance.GetSpecialCampaignInfo.map_name;
			soundIndex = MonoSingleton<AdventureManager>.Instance.GetSpecialCampaignInfo.sound_index;
		}
		else
		{
			mapName = MonoSingleton<AdventureManager>.Instance.GetCampaignInfo.map_name;
			soundIndex = MonoSingleton<AdventureManager>.Instance.GetCampaignInfo.sound_index;
		}

		MonoSingleton<SoundManager>.Instance.PlaySound(soundIndex);
		yield return Application.LoadLevelAsync(mapName);

		if (MonoSingleton<GameManager>.Instance.LoadMapTransform != null)
		{
			MonoSingleton<GameManager>.Instance.LoadMapTransform.parent = transform;
			MonoSingleton<GameManager>.Instance.LoadMapTransform = null;
		}
	}

	/// <summary>
	/// A run that has taken no step yet opens its route; a return from a battle (fought at a
	/// step) goes on from that slot.
	/// </summary>
	public override void StartScene()
	{
		bool isNewRun = (MonoSingleton<AdventureManager>.Instance.Step == 0);
		if (isNewRun)
		{
			// A run left from its battle scene kept this scene and its screens: they start over.
			_persType = SceneManager.PersistenceType.Permanent;
			MonoSingleton<UIManager>.Instance.DestroyUI(UI_ID.AdventureUI);
		}

		AdventureUI uiAdventure = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.AdventureUI) as AdventureUI;
		if (TempValue.IsAutoPlay)
		{
			// An auto-played run walks its map by itself, as its battles fight by themselves (BattleUI).
			OptionConfig.IsADAuto = true;
			AutoPlayUI uiAuto = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.AutoPlayUI) as AutoPlayUI;
			uiAuto.SetUI();
		}

		if (isNewRun)
		{
			uiAdventure.GetNavigation.Play_UI();
		}
		else
		{
			uiAdventure.GetInfo.Update_UI();
			StartCoroutine(uiAdventure.GetNavigation.CampaignBattleEnd());
		}
	}

	/// <summary>
	/// On the way to a battle the screens are only closed, to be found again on return; leaving
	/// the run drops them.
	/// </summary>
	public override void EndScene()
	{
		bool isDestroy = (_persType == SceneManager.PersistenceType.Instance);
		MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.AdventureBossEventUI, isDestroy);
		MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.AdventureBeastEventUI, isDestroy);
		MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.AdventureUI, isDestroy);
		base.EndScene();
	}
}
