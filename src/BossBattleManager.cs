/*
 * Moves a battle already under way into its boss stage and drives the switch between its two
 * cameras. Initialize reuses BattleManager's card dictionary, parents allies to the goBase slots
 * and adds the boss under key 5. ChangeCamMode runs an optional boss intro and then hands off to
 * ChangeCamModeEnd, which moves the slots under a fade, swaps to the second camera and reopens the
 * battle UI. mIsCameraChanging stays true from the start of the intro until the turn order is
 * shown, and cardList is the same dictionary BattleManager holds, so entries added here are seen
 * there.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BossBattleManager : MonoSingleton<BossBattleManager> {

    [SerializeField] private string strGilgameshSceneName = null;
    [SerializeField] private string strDragonSceneName = null;
	[SerializeField] private GameObject goBattlePos;
	[SerializeField] private Camera[] camBattles = null;
	/// <summary>
	/// Slots indexed by card key; Initialize may swap 1 with 2 and 3 with 4, and ChangeUnitPosition
	/// moves each slot's grandparent transform rather than the slot itself.
	/// </summary>
	[SerializeField] private GameObject[] goBase = null;
	
	/// <summary>
	/// Set to 1 before the boss intro and to 2 from ChangeCamMode_CR onward; each HUD item receives
	/// this value in ChangeCamModeEnd_CR.
	/// </summary>
	private int mCameraType = 1;
	private bool mIsCameraChanging = false;
	private Dictionary<int, BattleCard> cardList = null;

    // 보스 카드
	private CardInfo bossCardInfo = null;
	private BossCard bossCard = null;
	private BattleCard battleCard = null;

	/// <summary>
	/// Holds the intro coroutine only while it runs, so ChangeCamModeEnd_CR can stop it when the
	/// end is called early.
	/// </summary>
	private Coroutine mChangeCamCR = null;

    #region Getter
	public GameObject[] GetBase { get { return goBase; } }
	public CardInfo GetBossCardInfo { get { return bossCardInfo; } }
	public BossCard GetBossCard { get { return bossCard; } }
	public BattleCard GetBattleCard { get { return battleCard; } }
	public bool IsCameraChanging { get { return mIsCameraChanging; } }
	public int GetCameraType { get { return mCameraType; } }
	#endregion
	
	#region Method
	
	/// <summary>
	/// The base swap must come before the cards are parented, so with IsInvert a card with key 1
	/// lands on the object first serialized at index 2. Load_Enemy must follow Load_MyTeam so the
	/// ally loop never sees the boss key 5.
	/// </summary>
	public void Initialize()
	{
		MonoSingleton<BattleManager>.Instance.SetBattleCamera = camBattles[0];
		MonoSingleton<BattleManager>.Instance.CameraFOV = 30f;
		NGUITools.SetActive(camBattles[0].gameObject, true);
		cardList = MonoSingleton<BattleManager>.Instance.GetCardList;
		
		if( MonoSingleton<UIManager>.Instance.IsInvert )
		{
			GameObject baseTemp = goBase[1];
			goBase[1] = goBase[2];
			goBase[2] = baseTemp;

			baseTemp = goBase[3];
			goBase[3] = goBase[4];
			goBase[4] = baseTemp;
		}
		
		Load_MyTeam();
		Load_Enemy();
	}
	
	/// <summary>
	/// 카메라 모드 전환
	/// </summary>
	public void ChangeCamMode()
	{
		mChangeCamCR = StartCoroutine(ChangeCamMode_CR());
	}
	/// <summary>
	/// Hides the battle UIs and every HUD during the intro. With the skip option set it goes
	/// straight to ChangeCamModeEnd. Otherwise the ANCIENT type sets its Fear flag and waits 2 s,
	/// and other types start the camera clip at 70% and wait 1 s. The Fear trigger then gets 3 s
	/// more, so the intro lasts 5 s or 4 s.
	/// </summary>
	IEnumerator ChangeCamMode_CR()
	{
		mIsCameraChanging = true;
		mCameraType = 2;
		
		MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.BattleUI, false);
		MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.BattleHudUI, false);
		MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.AutoPlayStateUI, false);
		MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.CardDetailUI, false);
		
		// Resets the mesh to the same 180° yaw that SetBossCard applies, undoing any LookAt turn
		// from PlaySkill.
		bossCard.GetMeshTransform.localRotation = Quaternion.Euler(0, 180.0f, 0);
			
		// 라이프 비활성화
		Dictionary<int, BattleCard>.ValueCollection.Enumerator iter = cardList.Values.GetEnumerator();
		while( iter.MoveNext() )
			iter.Current.HudItem.Clear();
			
		// 배속 빠른 카드에게 보스가 공격당하는 문제가 있어서 속도 초기화
		Time.timeScale = 1f;
		
		// 보스 연출 생략 체크
		if( OptionConfig.IsOptionActive(SaveDataType.SKIP_PRODUCE_BOSS) == false )
		{
			// 보스 uid 화면 띄우기
			BossBattleUI bossUI = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.BossBattleUI, UI_ID.None) as BossBattleUI;
			bossUI.OpenFear();
	
			// 카메라 연출
			NGUITools.SetActive(bossCard.GetCameraAnim.gameObject, true);
			if( bossCard.GetBossType == EquipDungeonType.ANCIENT )
			{
				bossCard.GetCameraAnim.SetBool("Fear", true);
				yield return new WaitForSeconds(2f);
			}
			else
			{
				bossCard.GetCameraAnim.Play("camera", 0, 0.7f);
				yield return new WaitForSeconds(1f);
			}
			bossCard.SetFear();
			yield return new WaitForSeconds(3f);
		}
			
		// Cleared first so the end routine's StopCoroutine check does nothing when the intro
		// finished on its own.
		mChangeCamCR = null;
		ChangeCamModeEnd();
	}
	/// <summary>
	/// 카메라 모드 전환
	/// </summary>
	public void ChangeCamModeEnd()
	{
		StartCoroutine(ChangeCamModeEnd_CR());
	}
	/// <summary>
	/// Fades in for 0.7 s so the slot and camera changes happen while the screen is covered, then
	/// reopens the UIs and lifts the fade.
	/// </summary>
	IEnumerator ChangeCamModeEnd_CR()
	{
		// Non-null only when ChangeCamModeEnd is called while the intro is still playing; stopping
		// the intro keeps it from starting this routine a second time.
		if( mChangeCamCR != null )
			StopCoroutine(mChangeCamCR);
			
		FadeUI uiFade = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.FadeUI, UI_ID.None) as FadeUI;
		uiFade.FadeIn();
		yield return new WaitForSeconds(0.7f);
		
		// 카메라 연출 비활성화
		NGUITools.SetActive(bossCard.GetCameraAnim.gameObject, false);
		// Must follow the fade wait and come before the camera swap, so the new camera first
		// renders the moved slots.
		ChangeUnitPosition();
			
		// 미드 카메라로 전환
		NGUITools.SetActive(camBattles[0].gameObject, false);
		NGUITools.SetActive(camBattles[1].gameObject, true);
		
		MonoSingleton<BattleManager>.Instance.SetBattleCamera = camBattles[1];
		MonoSingleton<BattleManager>.Instance.CameraFOV = 60f;
		
		Dictionary<int, BattleCard>.ValueCollection.Enumerator iter = cardList.Values.GetEnumerator();
		while( iter.MoveNext() )
		{
			iter.Current.SetBossBattle();
			iter.Current.HudItem.ChangeCameraMode(GetCameraType);
		}
			
		// UI 오픈
		MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.BattleUI, UI_ID.None);
		MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.BattleHudUI, UI_ID.None);

		BattleUI uiBattle = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.BattleUI, UI_ID.None) as BattleUI;
		MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.BattleHudUI, UI_ID.None);
		MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.BossBattleUI, false);
		uiFade.FadeOut();
		
		// ============================================
		// 메시지 연출
		// ============================================
		yield return new WaitForSeconds(1f);
		
		// Same lookup as Load_Enemy: the last phase's group (phase_count 3 reads
		// enemy_link_index[2]), then that group's first enemy. A null at any step skips only the
		// notice; the UI handoff below still runs.
		int maxPhase = TempValue.SelectDungeonInfo.phase_count;
		int enemy_link = TempValue.SelectDungeonInfo.enemy_link_index[maxPhase - 1];
		DungeonBattleGroupInfo groupInfo = DungeonTableManager.GetDungeonBattleGroupInfo(DungeonType.EQUIP, enemy_link);
		
		if(groupInfo != null)
		{
			DungeonBattleInfo enemyInfo = DungeonTableManager.GetDungeonBattleInfo(DungeonType.EQUIP, groupInfo.enemy_link_index[0]);
			if(enemyInfo != null)
			{
				// This local shadows the field of the same name; the field keeps the value set in
				// Load_Enemy.
				CardInfo bossCardInfo = CardTable.GetCardInfo(enemyInfo.card_index);
				if(bossCardInfo != null)
				{
					string bossName = MessageManager.GetMessage(bossCardInfo.name_id);
					string msg = string.Format(MessageManager.GetMessage(MessageID.eBossBattle_Notice), bossName);
			
					yield return StartCoroutine(uiBattle.Show_Notice(msg));
				}
			}
		}
		// ============================================
		
		MonoSingleton<BattleManager>.Instance.SetBattleUI = uiBattle;
		uiBattle.Open_TurnOrder(MonoSingleton<BattleManager>.Instance.GetTurnOrder);
		mIsCameraChanging = false;
	}
	
	/// <summary>
	/// Offsets are mirrored: slot 1 sits at x -1.98 and slot 2 at x 2, slot 3 at -4 and slot 4 at
	/// 4, and the outer pair is tilted twice as far. The loop then zeroes each slot's own transform
	/// so only the grandparent placement counts.
	/// </summary>
	void ChangeUnitPosition()
	{
		goBase[0].transform.parent.parent.localPosition = Vector3.forward * 1.35f;	// 보스
		goBase[0].transform.parent.parent.localRotation = Quaternion.identity;

		goBase[1].transform.parent.parent.localPosition = new Vector3(-1.98f, 0, 1.99f);	// 중앙 오른쪽
		goBase[1].transform.parent.parent.localRotation = Quaternion.Euler(0, 10, -15);
		
		goBase[2].transform.parent.parent.localPosition = new Vector3(2f, 0, 1.99f);	// 중앙 왼쪽
		goBase[2].transform.parent.parent.localRotation = Quaternion.Euler(0, -10, 15);
		
		goBase[3].transform.parent.parent.localPosition = new Vector3(-4, 0, 3);	// 앞쪽 오른쪽
		goBase[3].transform.parent.parent.localRotation = Quaternion.Euler(0, 20, -30);
		
		goBase[4].transform.parent.parent.localPosition = new Vector3(4, 0, 3);	// 앞쪽 왼쪽
		goBase[4].transform.parent.parent.localRotation = Quaternion.Euler(0, -20, 30);
		
		for( int iNum=0; iNum<5; ++iNum )
		{
			goBase[iNum].transform.localPosition = Vector3.zero;
			goBase[iNum].transform.localRotation = Quaternion.identity;
		}
	}
	
	/// <summary>
	/// A subType of 1 loads the Gilgamesh scene; any other value loads the dragon scene.
	/// </summary>
	public IEnumerator LoadMap_CR()
    {
        string mapName = TempValue.SelectDungeonInfo.subType == 1 ? strGilgameshSceneName : strDragonSceneName;
        yield return Application.LoadLevelAsync(mapName);
    }

    /// <summary>
    /// 파티원 로딩
    /// </summary>
	void Load_MyTeam()
	{
		Dictionary<int, BattleCard>.Enumerator iter = MonoSingleton<BattleManager>.Instance.GetCardList.GetEnumerator();
		while( iter.MoveNext() )
		{
			BattleCard card = iter.Current.Value;
			card.transform.parent = goBase[iter.Current.Key].transform;
			card.transform.localPosition = Vector3.zero;
			card.transform.localRotation = Quaternion.identity;
			card.SetBossBattle();
		}
		
		// Dead allies come from a separate list and are placed by card.Key. For these cards the
		// slot itself is also moved to its parent's origin.
		int cnt = MonoSingleton<BattleManager>.Instance.GetDeathAllyList.Count;
		for( int iNum=0; iNum<cnt; ++iNum )
		{
			BattleCard card = MonoSingleton<BattleManager>.Instance.GetDeathAllyList[iNum];
			card.transform.parent = goBase[card.Key].transform;
			card.transform.localPosition = Vector3.zero;
			card.transform.localRotation = Quaternion.identity;
			card.SetBossBattle();
			card.transform.parent.localPosition = Vector3.zero;
		}
	}

    /// <summary>
    /// 보스 로딩
    /// </summary>
	void Load_Enemy()
	{
		int nPhase = TempValue.SelectDungeonInfo.enemy_link_index[TempValue.SelectDungeonInfo.phase_count - 1];
		DungeonBattleGroupInfo groupInfo = DungeonTableManager.GetDungeonBattleGroupInfo(DungeonType.EQUIP, nPhase);

        // If either table lookup fails, the method returns before bossCard and bossCardInfo are
        // set.
        if (groupInfo == null)
            return;

		DungeonBattleInfo enemyInfo = DungeonTableManager.GetDungeonBattleInfo(DungeonType.EQUIP, groupInfo.enemy_link_index[0]);

        if (enemyInfo == null)
            return;

		UserCardInfo enemy = new UserCardInfo();
		enemy.SetInfo(enemyInfo.card_index, enemyInfo.level, enemyInfo.stat, enemyInfo.skill_data);
		
		battleCard = null;
		// Key 5 is the boss slot. The boss object is set up and added only when that key is
		// absent; otherwise the existing entry is reused.
		if( !cardList.TryGetValue(5, out battleCard) )
		{
			GameObject cardTemp = MonoSingleton<BattleManager>.Instance.GetBossObject;
			NGUITools.SetActive(cardTemp, true);
			cardTemp.transform.parent = this.transform;
			battleCard = cardTemp.GetComponent<BattleCard>();
			bossCard = cardTemp.GetComponent<BossCard>();
			battleCard.Init();
			battleCard.SetBoss(enemy, 5);
			cardList.Add(5, battleCard);
		}
		
		// 보스 정보 설정합니다.
        bossCardInfo = enemy.GetCardInfo;
		bossCard.SetBossCard(battleCard, (EquipDungeonType)TempValue.SelectDungeonInfo.subType);
	}
	
	public void CloseBossCamera()
	{
		NGUITools.SetActive(goBattlePos, true);
		bossCard.ForceEndCutScene();
	}
	
	#endregion
}
