using UnityEngine;
using System.Collections;

/// <summary>
/// Battle scene of every mode but the dungeon boss: loads the mode's battle map under
/// tfMapParent, then hands the fight to BattleManager.
/// </summary>
public class BattleScene : SceneBase
{
	static BattleScene _instance;
	public static BattleScene Instance { get { return _instance == null ? null : _instance; } }

	/// <summary>
	/// The battle field the scene holds: its camera and card bases.
	/// </summary>
	[SerializeField] BattleManager scBattleManager = null;
	[SerializeField] Transform tfMapParent = null;

	public Transform GetMapParent { get { return tfMapParent; } }

	void Awake()
	{
		Time.timeScale = 1f;
		_instance = this;
		_persType = SceneManager.PersistenceType.Instance;
		// Starts hidden; the scene manager activates it when the scene begins.
		NGUITools.SetActive(gameObject, false);

		MonoSingleton<SceneManager>.Instance.AddScene(SceneManager.SceneType.BattleScene, this);
	}

	public override void BeginScene()
	{
		base.BeginScene();

		MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.AutoPlayStateUI, false);
		MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.CardDetailUI, false);
	}

	public override IEnumerator Load_CR()
	{
		yield return StartCoroutine(scBattleManager.LoadMap_CR());

		// A map whose root is published through GameManager is put under tfMapParent.
		if (MonoSingleton<GameManager>.Instance.LoadMapTransform != null)
		{
			MonoSingleton<GameManager>.Instance.LoadMapTransform.parent = tfMapParent;
			MonoSingleton<GameManager>.Instance.LoadMapTransform = null;
		}
	}

	public override void StartScene()
	{
		scBattleManager.Initialize(GetSoundIndex());
		scBattleManager.BattleStart();
	}

	public override void EndScene()
	{
		MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.BattleUI, true);
		MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.BattleHudUI, true);
		MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.BattleResultUI, true);
		MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.BattleStopUI, true);
		MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.AdventureResultUI, true);
		MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.WorldBattleResultUI, true);
		MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.EmpireConquestResultUI, true);
		// An equipment dungeon goes on to its boss with the same cards: BossBattleScene, already
		// loaded by then, ends that battle.
		if (BossBattleScene.Instance == null)
			scBattleManager.Destroy();
		base.EndScene();
	}

	/// <summary>
	/// Music of the battle, from the table row of the mode's stage.
	/// </summary>
	int GetSoundIndex()
	{
		switch (TempValue.CurrBattleType)
		{
		case BattleType.CAMPAIGN:			return MonoSingleton<AdventureManager>.Instance.GetCampaignInfo.sound_index;
		case BattleType.SPECIAL_CAMPAIGN:	return MonoSingleton<AdventureManager>.Instance.GetSpecialCampaignInfo.sound_index;
		case BattleType.DUNGEON:			return TempValue.SelectDungeonInfo.sound_index;
		case BattleType.ABYSS_TOWER:		return TempValue.SelectAbyssTowerInfo.sound_id[0];
		case BattleType.HERO_TOWER:			return TempValue.SelectHeroTowerInfo.sound_id;
		case BattleType.EMPIRE_CONQUEST:	return ECStageTable.GetECStageInfo(MonoSingleton<UserInfo>.Instance.ECInfo.CurrEmpire.stage).sound_index;
		}
		return 0;
	}
}
