/*
 * Runs one turn-based card battle from loading to result. The ally and enemy cards are loaded into
 * cardList, keyed by slot: 0–4 for allies and 5–9 for enemies. Leader, set, campaign, trait and
 * passive effects are then applied. TurnProcess repeatedly takes the head of a predicted turn
 * order and lets the player UI or the AI choose a skill and targets. It resolves the resulting
 * Attack, Buff and sub-effect calls, then deaths, counter-attacks and revives. The state shared
 * across all of this is cardList, the two death lists, mTurnOrder, mCurrTurn, mTargets and
 * mBattleState. The expected order is Initialize, then LoadMap_CR, then BattleStart. Each turn
 * waits until something outside the loop sets BattleState to TURN_END. When one side is empty,
 * BattleEnd sends a per-mode result packet and opens the result UI.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BattleManager : MonoSingleton<BattleManager> {
	/// <summary>
	/// Vertical field of view at the 5:3 reference aspect; Update rescales it every frame for the
	/// real screen aspect.
	/// </summary>
	[System.NonSerialized] public float CameraFOV = 60f;

	[SerializeField] private Camera camBattle;
	/// <summary>
	/// Ally slot anchors indexed by slot key 0–4. Initialize may swap entries 1↔2 and 3↔4, so a
	/// slot key does not always map to the same scene position.
	/// </summary>
	[SerializeField] private GameObject[] goBase;
	/// <summary>
	/// Enemy slot anchors indexed by enemy key minus 5, except in a campaign boss level, where the
	/// boss takes anchor 0 and the other monsters take anchors 1–4.
	/// </summary>
	[SerializeField] private GameObject[] goEnemyBase;
	/// <summary>
	/// Resource names for equip-dungeon bosses, indexed by the dungeon subType minus 1 in
	/// Load_EquipBoss.
	/// </summary>
	[SerializeField] private string[] bossName;

	/// <summary>
	/// Living units only, keyed by slot (0–4 allies, 5–9 enemies). Death_Card moves units out into
	/// the death lists, and ReviveUnitProcess moves them back under the same key.
	/// </summary>
	private Dictionary<int, BattleCard> cardList = new Dictionary<int, BattleCard>();
	
	/// <summary>
	/// Buffs actually applied to allies this battle, rebuilt by Update_CampaignBuff so BattleUI can
	/// display them.
	/// </summary>
	[SerializeField] public List<CampaignBuffInfo> CampaignBuffList = new List<CampaignBuffInfo>();
	
	private GameObject goBossObject;
	
	private BattleUI mBattleUI = null;
	
	/// <summary>
	/// Living unit counts per side. Death_Card decrements them and ReviveUnitProcess increments
	/// them. Turn_End ends the battle when either reaches zero.
	/// </summary>
	private int mAllyCount = 0;
	private int mEnemyCount = 0;
	/// <summary>
	/// 1-based phase for dungeon and abyss tower battles. It indexes enemy_link_index as mCurrPhase
	/// - 1 and is compared with phase_count to detect the last phase.
	/// </summary>
	private int mCurrPhase = 1;
	
	private bool mIsClear = false;
	/// <summary>
	/// Per-slot card level-up flags from the world conquest end packet, kept until WC_End_CR shows
	/// the result.
	/// </summary>
	private bool[] mIsCardLevelup = null;
	
	private int mBGMSoundIndex = 0;
	[System.NonSerialized] public bool IsGiveUp = false;
	
	private ECStageInfo mECStageInfo = null;
	private ECTraitInfo mTraitInfo = null;
	
	private BattleHudUI mHudUI = null;
	private Animation mCameraAnimation = null;
	
	[System.NonSerialized] public GameObject MapCenterObj = null;

	#region [MEMBER] - SKIL USE
	
	/// <summary>
	/// Upper bound applied to the summed critical rate before the target's critical-rate-down is
	/// subtracted.
	/// </summary>
	readonly int MAX_CRITICAL_RATE = 100;
	/// <summary>
	/// Ceiling on the debuff hit chance in IsActiveHitSubSkill; effect hit can cancel resistance
	/// but can never raise the chance above this.
	/// </summary>
	readonly int MAX_EFFECT_HIT_RATE = 85;
	/// <summary>
	/// Rate for the AI to pick a random ready skill instead of the best-priority one.
	/// </summary>
	readonly int RANDOM_SELECT_SKILL_RATE = 15;
	/// <summary>
	/// Rate used in GetTargetAI_Detail when deciding whether to skip a low-scored top target.
	/// </summary>
	readonly int RANDOM_SELECT_TARGET_RATE = 15;

	/// <summary>
	/// Skill chosen for the current action, read later by Select_Target and isSelectEnd; set either
	/// by the manual selection, the AI, a counter-attack or a lock-in.
	/// </summary>
	private SkillInfo mSelectSkillInfo = null;
	private int mSkillLevel = 1;
	/// <summary>
	/// 0 means the base attack and 1–3 mean skill slots. Select_Target starts the cooldown of slot
	/// mSelectSkillType - 1 only when it is above 0.
	/// </summary>
	private int mSelectSkillType = 0;

	/// <summary>
	/// Scratch lists rebuilt on each use by GetTargetAI and CheckVampiric. Because they share
	/// allyList, those two must not interleave.
	/// </summary>
	private List<BattleCard> allyList = new List<BattleCard>();
	private List<BattleCard> enemyList = new List<BattleCard>();
	private List<BattleCard> hideList = new List<BattleCard>();
	private List<SkillPriorityData> mSkillPriorityList = new List<SkillPriorityData>();
	
	/// <summary>
	/// One AI skill candidate: the skill, its level and its slot number (1–3), which becomes
	/// mSelectSkillType.
	/// </summary>
	private struct SkillPriorityData {
		public SkillInfo skillInfo;
		public int skillLevel;
		public int skillNum;
		
		public SkillPriorityData(SkillInfo _skillInfo, int _skillLevel, int _num) {
			skillInfo = _skillInfo; skillLevel = _skillLevel; skillNum = _num;
		}
	}
	
	/// <summary>
	/// A unit that reached 0 HP but survived through eImmotal, with the sub-skill data that
	/// ImmotalProcess hands to the passive handler.
	/// </summary>
	private class ImmotalData {
		public BattleCard unit;
		public SubSkillData data;
		
		public ImmotalData(BattleCard _unit, SubSkillData _data) {
			unit = _unit; data = _data;
		}
	}
	
	/// <summary>
	/// A revive queued by SubType_Revive, where SubData.value is the heal percent applied when
	/// ReviveUnitProcess brings the unit back.
	/// </summary>
	public struct WaitReviveData {
		public BattleCard Unit;
		public SubSkillData SubData;
		
		public WaitReviveData(BattleCard unit, SubSkillData data) {
			Unit = unit; SubData = data;
		}
	}
	
	/// <summary>
	/// Turn loop state. TurnProcess keeps looping while this is TURN_START and waits for TURN_END
	/// after a unit acts. The two SELECT values mark manual target picking.
	/// </summary>
	public enum BattleStateType {
		NONE = 0,
		TURN_START = 1,
		TURN_END = 2,
		SELECT_TARGET = 3,
		SELECT_REVIVE_TARGET = 4,
		RETURN = 5,
	}
	
	/// <summary>
	/// Result of CalcResultDamage. isIgnoreDefence is passed on to CheckReflect.
	/// </summary>
	private struct ResultDamageData {
		public double damage;
		public bool isIgnoreDefence;
	}

	#endregion
	
	#region [MEMBER] - BERSERK
	
	/// <summary>
	/// Multiplier on enemy damage in empire conquest. It equals EC_BERSERK_RATIO raised to
	/// mBerserkCount, so it stays 1 until the first berserk trigger.
	/// </summary>
	private double mBerserkDamage = 1;
	private int mBerserkCount = 0;
	/// <summary>
	/// Turn count at which the current berserk stage began and the turn count of the next trigger.
	/// Together they give the progress bar its 0–1 range.
	/// </summary>
	private int currFlag = 0;
	private int nextFlag = DamageOperationTable.EC_BERSERK_START;
	/// <summary>
	/// Running progress-bar animation, stopped before a new one starts so that two never fight over
	/// the bar value.
	/// </summary>
	private Coroutine currAnimate = null;
	
	#endregion
	
	#region [MEMBER] - Battle Turn
	
	/// <summary>
	/// Boss HP fraction (40%) at or below which a type-1 boss camera switches mode at turn start.
	/// </summary>
	readonly float BOSS_BERSERKER_HP = 0.4f;

	/// <summary>
	/// Current phase of the turn loop; see BattleStateType.
	/// </summary>
	[SerializeField]
	private BattleStateType mBattleState = BattleStateType.NONE;
	
	/// <summary>
	/// Upcoming actor keys (at most six after Update_TurnOrder), head first. A unit's key may
	/// appear more than once if it is fast enough.
	/// </summary>
	private List<int> mTurnOrder = new List<int>();
	/// <summary>
	/// mCurrTurn is whoever is acting right now and is temporarily replaced during counter-attacks
	/// and shadow tread. mSaveCurrTurn keeps the unit whose turn it really is.
	/// </summary>
	private BattleCard mCurrTurn = null;
	private BattleCard mSaveCurrTurn = null;
	
	/// <summary>
	/// Scratch state for Update_TurnOrder's simulation: simulated AG per key, attack speed per key,
	/// and units that crossed the charge point in the current simulated tick.
	/// </summary>
	private Dictionary<int, int> mSaveAG = new Dictionary<int, int>();
	private Dictionary<int, int> mSaveAtks = new Dictionary<int, int>();
	private List<KeyValuePair<int, int>> mTurnSortList = new List<KeyValuePair<int, int>>();

	/// <summary>
	/// Dead units are kept here rather than destroyed, so they can be revived, shown on the HUD or
	/// cleaned up by Destory_DeathCard.
	/// </summary>
	private List<BattleCard> deathAllyCardList = new List<BattleCard>();
	private List<BattleCard> deathEnemyCardList = new List<BattleCard>();

	/// <summary>
	/// Targets for the skill being played. Index 0 is the primary target: Select_Target moves the
	/// clicked card there and SubType_Sacrifice only fires for it.
	/// </summary>
	private List<BattleCard> mTargets = new List<BattleCard>();
	/// <summary>
	/// World conquest focus target set by Select_BurstTarget. The AI puts it first or scores it
	/// 1000 when attacking.
	/// </summary>
	private BattleCard mBurstTarget = null;
	private Coroutine mBurstAimCR = null;
	
	/// <summary>
	/// Number of passive handlers still running. Coroutines that start them increment it and then
	/// wait for it to return to 0.
	/// </summary>
	[System.NonSerialized] public int WaitPassiveCount = 0;
	
	/// <summary>
	/// Unit being counter-attacked, and the units that hit the current turn owner while holding
	/// eCountAttack and will strike back after the turn.
	/// </summary>
	private BattleCard mCountTarget = null;
	private List<BattleCard> mCountAttackers = new List<BattleCard>();
	private bool mIsCountProcess = false;
	
	/// <summary>
	/// Set by other code to grant one extra action to ShadowTreadUnit after the current turn.
	/// </summary>
	[System.NonSerialized] public bool IsShadowTread = false;
	[System.NonSerialized] public BattleCard ShadowTreadUnit = null;
	
	[System.NonSerialized] public bool IsCoordinatedAttack = false;		// 협공
	[System.NonSerialized] public List<BattleCard> CoordinatedAttackUnitList = new List<BattleCard>();
	
	[System.NonSerialized] public bool IsTurnRecovery = false;			// 턴 회복
	
	/// <summary>
	/// Revives queued during a turn and applied together by ReviveUnitProcess at the end of that
	/// turn.
	/// </summary>
	[System.NonSerialized] public List<WaitReviveData> WaitReviveDataList = new List<WaitReviveData>();
	
	/// <summary>
	/// Turns counted in empire conquest (for berserk) and world conquest (for the draw threshold).
	/// </summary>
	private int mTurnCount = 0;
	
	#endregion

	/// <summary>
	/// Bit flags for Attack's OPTION argument, combined with |. For example, CHECK_SUBEFFECT |
	/// VAMPIRE is 5 and enables sub-skill checks with the unrandomised, unreduced damage path.
	/// </summary>
	public static int CHECK_SUBEFFECT = 1;
	public static int ADD_IMMEDIATELY_EFFECT = 2;
	public static int VAMPIRE = 4;
	public static int IMMOTAL = 8;

	public Camera GetBattleCamera { get { return camBattle; } }
	public Camera SetBattleCamera { set { camBattle = value; } }

	public Dictionary<int, BattleCard> GetCardList { get { return cardList; } }

	public GameObject GetBossObject { get { return goBossObject; } }
	
	public BattleUI SetBattleUI { set { mBattleUI = value; } }

	public int GetAllyCount { get { return mAllyCount; } }
	public int GetEnemyCount { get { return mEnemyCount; } }

	/// <summary>
	/// Re-parents the manager under DontDestroy so it and any cards parented to it survive the
	/// scene changes in the dungeon and abyss boss phases.
	/// </summary>
	void Start() {
		transform.parent = DontDestroy.Instance.transform;
		if (camBattle != null)
			mCameraAnimation = camBattle.GetComponent<Animation>();
	}
	
	/// <summary>
	/// Returns the pooled boss object and tears down the SkillManager before destroying this
	/// object.
	/// </summary>
	public void Destroy() {
		MonoSingleton<ResourceManager>.Instance.ReturnResource(goBossObject);
		MonoSingleton<SkillManager>.Instance.Destroy();
		NGUITools.Destroy(this.gameObject);
	}

	/// <summary>
	/// Widens the FOV when the screen aspect moves away from 5:3 in either direction. For example,
	/// 16:9 (1.778) gives 1.778 × 60 / 1.667 ≈ 64, and 4:3 (1.333) gives 1.667 × 60 / 1.333 = 75.
	/// </summary>
	public void Update() {
		// 카메라 FOV (5:3 비율 기준)
		if (camBattle != null) {
			float originAspect = 1.6666666f;
			float currAspect = (float)camBattle.pixelWidth / camBattle.pixelHeight;
			if (originAspect > currAspect) {
				camBattle.fieldOfView = originAspect * CameraFOV / currAspect;
			} else if (originAspect < currAspect) {
				camBattle.fieldOfView = currAspect * CameraFOV / originAspect;
			} else {
				camBattle.fieldOfView = CameraFOV;
			}
		}
	}

	#region Initialize
	/// <summary>
	/// Must run before BattleStart. It mirrors slots for the inverted layout, resolves the trait
	/// used by conquest and abyss modes, and fills cardList with allies first and then enemies.
	/// </summary>
	public void Initialize(int soundIndex) {
		mBGMSoundIndex = soundIndex;
		
		// The swap has to happen before any card is loaded, because AddMyHero and the enemy
		// loaders parent each card to the anchor at its slot index.
		if (MonoSingleton<UIManager>.Instance.IsInvert) {
			var gotemp = goBase[1];
			goBase[1] = goBase[2];
			goBase[2] = gotemp;
			gotemp = goBase[3];
			goBase[3] = goBase[4];
			goBase[4] = gotemp;
			gotemp = goEnemyBase[1];
			goEnemyBase[1] = goEnemyBase[2];
			goEnemyBase[2] = gotemp;
			gotemp = goEnemyBase[3];
			goEnemyBase[3] = goEnemyBase[4];
			goEnemyBase[4] = gotemp;
		}
		
		if (TempValue.CurrBattleType == BattleType.EMPIRE_CONQUEST) {
			mECStageInfo = ECStageTable.GetECStageInfo(MonoSingleton<UserInfo>.Instance.ECInfo.CurrEmpire.stage);
			mTraitInfo = ECTraitTable.GetECTraitInfo(mECStageInfo.trait);
		} else if (TempValue.CurrBattleType == BattleType.ABYSS_TOWER) {
			mTraitInfo = ECTraitTable.GetECTraitInfo(TempValue.SelectAbyssTowerInfo.trait);
		}
		
		Load_MyTeam();
		switch (TempValue.CurrBattleType) {
		case BattleType.CAMPAIGN:
		case BattleType.SPECIAL_CAMPAIGN:	Load_CampaignEnemy();	break;
		case BattleType.WORLD_CONQUEST:		Load_WCEnemy();		break;
		case BattleType.EMPIRE_CONQUEST:	Load_ECEnemy();		break;
		case BattleType.DUNGEON:			Load_DungeonEnemy();	break;
		case BattleType.ABYSS_TOWER:		Load_AbyssTowerEnemy();	break;
		case BattleType.HERO_TOWER:			Load_HeroTowerEnemy();	break;
		}
		// No enemy was loaded, so Turn_End would end the battle as a win on its first call.
		if (mEnemyCount == 0)
			LogManager.Log(LogType.Error, "BattleManager : enemy count is 0");
	}
	
	/// <summary>
	/// Picks the deck for the battle mode. Deck entries are card unique ids by slot, and 0 marks an
	/// empty slot. With isBossBattle, cards go onto the BossBattleManager anchors instead of
	/// goBase.
	/// </summary>
	public void Load_MyTeam(bool isBossBattle = false) {
		mAllyCount = 0;
		List<long> team_info = null;
		if (TempValue.CurrBattleType == BattleType.WORLD_CONQUEST) {
			team_info = MonoSingleton<UserInfo>.Instance.GetDeck(200 + (int)MonoSingleton<UserInfo>.Instance.WCInfo.SelectRegion); // 서쪽 1300 동쪽 1200
		} else if (TempValue.CurrBattleType == BattleType.EMPIRE_CONQUEST) {
			team_info = MonoSingleton<UserInfo>.Instance.GetDeck(300);
			// The conquest helper friend's card is placed in slot 4 before the deck loop runs.
			if (MonoSingleton<UserInfo>.Instance.ECInfo.HelperFriend != null)
				AddMyHero(4, MonoSingleton<UserInfo>.Instance.ECInfo.HelperFriend.friendCardInfo, isBossBattle); 
		} else if (TempValue.CurrBattleType == BattleType.ABYSS_TOWER) {
			team_info = MonoSingleton<UserInfo>.Instance.GetDeck(400);
		} else if (TempValue.CurrBattleType == BattleType.HERO_TOWER) {
			team_info = MonoSingleton<UserInfo>.Instance.GetDeck(500);
		} else {
			team_info = MonoSingleton<UserInfo>.Instance.GetBaseDeck();
		}
		
		for (int i = 0; i < team_info.Count; i++) {
			if (team_info[i] == 0)
				continue;
			UserCardInfo cardInfo = MonoSingleton<UserInfo>.Instance.GetCard(team_info[i]);
			AddMyHero(i, cardInfo, isBossBattle);
		}
	}
	
	/// <summary>
	/// Instantiates the card prefab on the slot anchor and registers it under key index. Cards
	/// without a BattleCard component are left unregistered and uncounted.
	/// </summary>
	private void AddMyHero(int index, UserCardInfo cardInfo, bool isBossBattle) {
		GameObject[] baseList = null;
		if (isBossBattle)
			baseList = MonoSingleton<BossBattleManager>.Instance.GetBase;
		else
			baseList = goBase;
		
		GameObject ally = LoadUnitObject(baseList[index], cardInfo.GetCardInfo.property);
		BattleCard card = ally.GetComponent<BattleCard>();
		if (card != null) {
			card.Init();
			card.SetCard(cardInfo, index, false);
			cardList.Add(index, card);
			mAllyCount++;
		}
	}

	/// <summary>
	/// Chooses the inverted or normal prefab folder and names the prefab after the card's property,
	/// then adds it as a child of the anchor.
	/// </summary>
	private GameObject LoadUnitObject( GameObject goParent, CardProperty property ) {
		string path = MonoSingleton<UIManager>.Instance.IsInvert ? 
			string.Format("Hero/Invert/Card_{0}", property.ToString()) : string.Format("Hero/Card_{0}", property.ToString());
		GameObject obj = Resources.Load(path) as GameObject;
		GameObject item = NGUITools.AddChild(goParent, obj);
		return item;
	}

	/// <summary>
	/// Reuses any card already present at a key, which happens when an enemy object survives from
	/// earlier, and otherwise creates one. Every loaded enemy is re-initialised and activated.
	/// </summary>
	public void Load_CampaignEnemy() {
		mEnemyCount = 0;
		CampaignBattleInfo campaignBattleInfo = CampaignBattleTable.GetCampaignBattleInfo(TempValue.BattleIndex);
		if (campaignBattleInfo == null)
			return;
		// A boss level puts the boss at key 5 on anchor 0. The four table monsters then shift to
		// anchors 1–4 and keys 6–9.
		bool isBossLevel = campaignBattleInfo.link_boss_index > 0;

		// 보스가 있을경우 보스 로드
		if (isBossLevel) {
			CampaignBossInfo bInfo = CampaignBossTable.GetCampaignBossInfo(campaignBattleInfo.link_boss_index);
			if (bInfo != null) {
				UserCardInfo enemyInfo = new UserCardInfo();
				enemyInfo.SetInfo(bInfo.boss_card_index, bInfo.level, bInfo.stat, bInfo.skill_data);
				if (enemyInfo.GetCardInfo == null)
					return;
				
				BattleCard card = null;
				if(cardList.TryGetValue(5, out card) == false) {
					// 카드 생성
					GameObject enemy = LoadUnitObject(goEnemyBase[0], enemyInfo.GetCardInfo.property);
					card = enemy.GetComponent<BattleCard>();
					cardList.Add(5, card);
				}
				
				if (card != null) { 
					card.Init(); 
					card.SetCard(enemyInfo, 5, true); 
				}
				
				NGUITools.SetActive(card.gameObject, true);
				mEnemyCount++;
			}
		}
		// 몬스터 로드
		int index = isBossLevel ? 1 : 0;
		// Example: in a boss level, enemyInfo[0] goes to anchor 1 and key 6, and enemyInfo[3] goes
		// to anchor 4 and key 9. In a normal level, enemyInfo[i] goes to anchor i and key 5 + i.
		for (int i = 0, maxCount = isBossLevel ? 4 : 5; i < maxCount; ++i, ++index) {
			int enemyCardIndex = campaignBattleInfo.enemyInfo[i].index;
			if (enemyCardIndex <= 0)
				continue;
			
			// 서버에서 보낸 몬스터 카드 정보
			UserCardInfo enemyInfo = new UserCardInfo();
			enemyInfo.SetInfo(enemyCardIndex, campaignBattleInfo.enemyInfo[i].level
				, campaignBattleInfo.enemyInfo[i].stat, campaignBattleInfo.enemyInfo[i].skill_data);
			if (enemyInfo.GetCardInfo == null)
				continue;
			
			BattleCard card = null;
			if(cardList.TryGetValue(index + 5, out card) == false) {
				// 카드 생성
				GameObject enemy = LoadUnitObject(goEnemyBase[index], enemyInfo.GetCardInfo.property);
				card = enemy.GetComponent<BattleCard>();
				cardList.Add(index + 5, card);
			}
			
			if (card != null) { 
				card.Init();
				card.SetCard(enemyInfo, index + 5, true); 
			}
			
			NGUITools.SetActive(card.gameObject, true);
			mEnemyCount++;
		}
	}
	
	private void Load_DungeonEnemy() {
		mEnemyCount = 0;
		// 던전 ID로 몬스터 덱 info를 찾아옴
		int groupID = TempValue.SelectDungeonInfo.enemy_link_index[mCurrPhase - 1];
		// The group for the current phase lists up to five monster links, and slot i maps to
		// anchor i and key 5 + i. Missing links or card data leave that slot empty.
		DungeonBattleGroupInfo groupInfo = DungeonTableManager.GetDungeonBattleGroupInfo(TempValue.SelectDungeonInfo.type, groupID);
		if (groupInfo == null)
			return;
		
		for (int i = 0; i < 5; i++) {
			DungeonBattleInfo enemyGroupInfo = DungeonTableManager.GetDungeonBattleInfo(TempValue.SelectDungeonInfo.type, groupInfo.enemy_link_index[i]);
			if (enemyGroupInfo == null)
				continue;
			
			UserCardInfo enemyInfo = new UserCardInfo();
			enemyInfo.SetInfo(enemyGroupInfo.card_index, enemyGroupInfo.level, enemyGroupInfo.stat, enemyGroupInfo.skill_data);
			if (enemyInfo.GetCardInfo == null)
				continue;
			
			BattleCard card = null;
			if(cardList.TryGetValue(5 + i, out card) == false) {
				// 카드 생성
				GameObject enemy = LoadUnitObject(goEnemyBase[i], enemyInfo.GetCardInfo.property);
				card = enemy.GetComponent<BattleCard>();
				cardList.Add(5 + i, card);
			}
			
			if (card != null) { 
				card.Init();
				card.SetCard(enemyInfo, 5 + i, true); 
			}
			
			NGUITools.SetActive(card.gameObject, true);
			mEnemyCount++;
		}
		
		// Equip dungeons pre-load their boss object hidden during the first phase so it is ready
		// for the boss scene later.
		if (TempValue.SelectDungeonInfo.type == DungeonType.EQUIP && mCurrPhase == 1)
			Load_EquipBoss();
	}
	
	private void Load_EquipBoss() {
		int index = TempValue.SelectDungeonInfo.subType - 1;
		goBossObject = MonoSingleton<ResourceManager>.Instance.GetResource(bossName[index], gameObject);
		NGUITools.SetActive(goBossObject, false);
	}

	/// <summary>
	/// World conquest enemies come from the other user's deck, one card per entry at anchor i and
	/// key 5 + i.
	/// </summary>
	private void Load_WCEnemy() {
		mEnemyCount = 0;
		List<long> team_info = MonoSingleton<OtherUserInfo>.Instance.BaseDeck;
		
		for (int i = 0; i < team_info.Count; i++) {
			UserCardInfo enemyCard = MonoSingleton<OtherUserInfo>.Instance.GetCard(team_info[i]);
			GameObject enemy = LoadUnitObject(goEnemyBase[i], enemyCard.GetCardInfo.property);
			BattleCard card = enemy.GetComponent<BattleCard>();
			if (card != null) { 
				card.Init();
				card.SetCard(enemyCard, 5 + i, true); 
				cardList.Add(5+i, card); 
				mEnemyCount++;
			}
		}
	}
	
	/// <summary>
	/// Enemies come from the conquest stage's five enemy links. A card is created and counted only
	/// when no card exists yet at its key.
	/// </summary>
	private void Load_ECEnemy() {
		mEnemyCount = 0;
		int[] EnemyList = mECStageInfo.enemy_link_index;

		for (int i = 0; i < 5; i++) {
			ECBattleInfo bInfo = ECBattleTable.GetECBattleInfo(EnemyList[i]);
			if(bInfo == null)
				continue;
			UserCardInfo enemyInfo = new UserCardInfo();
			enemyInfo.SetInfo(bInfo.card_index, bInfo.level, bInfo.stat, bInfo.skill_data);
			if(enemyInfo.GetCardInfo == null)
				continue;

			BattleCard card = null;
			if (cardList.TryGetValue(5 + i, out card) == false) {
				GameObject enemy = LoadUnitObject(goEnemyBase[i], enemyInfo.GetCardInfo.property);
				card = enemy.GetComponent<BattleCard>();
				card.Init();
				card.SetCard(enemyInfo, 5 + i, true); 
            	cardList.Add(5 + i, card);
				mEnemyCount++;
			}
		}
	}
	
	/// <summary>
	/// Works like Load_DungeonEnemy but reads the abyss tower tables. It is called once per phase,
	/// so cards already present at a key are reused and re-initialised.
	/// </summary>
	private void Load_AbyssTowerEnemy() {
		mEnemyCount = 0;
		// 던전 ID로 몬스터 덱 info를 찾아옴
		int groupID = TempValue.SelectAbyssTowerInfo.enemy_link_index[mCurrPhase - 1];
		AbyssTowerBattleGroupInfo groupInfo = AbyssTowerBattleGroupTable.GetAbyssTowerBattleGroupInfo(groupID);
		if (groupInfo == null)
			return;
		
		for (int i = 0; i < 5; i++) {
			AbyssTowerBattleInfo groupMonsterInfo = AbyssTowerBattleTable.GetAbyssTowerBattleInfo(groupInfo.enemy_link_index[i]);
			if (groupMonsterInfo == null)
				continue;
		
			UserCardInfo enemyInfo = new UserCardInfo();
			enemyInfo.SetInfo(groupMonsterInfo.card_index, groupMonsterInfo.level, groupMonsterInfo.stat, groupMonsterInfo.skill_data);
			if (enemyInfo.GetCardInfo == null)
				continue;
			BattleCard card = null;
			if (cardList.TryGetValue(5 + i, out card) == false) {
				// 카드 생성
				GameObject enemy = LoadUnitObject(goEnemyBase[i], enemyInfo.GetCardInfo.property);
				card = enemy.GetComponent<BattleCard>();
				cardList.Add(5 + i, card);
			}
			
			if (card != null) { 
				card.Init();
				card.SetCard(enemyInfo, 5 + (i), true);
			}
			
			NGUITools.SetActive(card.gameObject, true);
			mEnemyCount++;
		}
	}
	
    /// <summary>
    /// Hero tower enemies come from the other user's deck. Their starting HP is applied later in
    /// BattleStart_CR from stored ratios.
    /// </summary>
    private void Load_HeroTowerEnemy() {
        mEnemyCount = 0;
        List<long> team_info = MonoSingleton<OtherUserInfo>.Instance.BaseDeck;
        
        for (int i = 0; i < team_info.Count; i++) {
            UserCardInfo enemyCard = MonoSingleton<OtherUserInfo>.Instance.GetCard(team_info[i]);
            GameObject enemy = LoadUnitObject(goEnemyBase[i], enemyCard.GetCardInfo.property);
            BattleCard card = enemy.GetComponent<BattleCard>();
            if (card != null) { 
                card.Init();
                card.SetCard(enemyCard, 5 + i, true);
                cardList.Add(5+i, card); 
                mEnemyCount++;
            }
        }
    }
    #endregion

	/// <summary>
	/// Resolves the map scene name for the battle mode and loads it asynchronously. World conquest
	/// picks a fixed scene per region.
	/// </summary>
	public IEnumerator LoadMap_CR() {
		string mapName = string.Empty;
		switch (TempValue.CurrBattleType) {
		case BattleType.CAMPAIGN:			mapName = MonoSingleton<AdventureManager>.Instance.GetCampaignInfo.battle_map_name;	break;
		case BattleType.SPECIAL_CAMPAIGN:	mapName = MonoSingleton<AdventureManager>.Instance.GetSpecialCampaignInfo.battle_map_name;	break;
		case BattleType.EMPIRE_CONQUEST:	mapName = ECStageTable.GetECStageInfo(MonoSingleton<UserInfo>.Instance.ECInfo.CurrEmpire.stage).map_name;	break;
		case BattleType.DUNGEON:			mapName = TempValue.SelectDungeonInfo.map_name;			break;
		case BattleType.ABYSS_TOWER:		mapName = TempValue.SelectAbyssTowerInfo.map_name[0];	break;
		case BattleType.HERO_TOWER:			mapName = TempValue.SelectHeroTowerInfo.map_name;		break;
		case BattleType.WORLD_CONQUEST:
			if (MonoSingleton<UserInfo>.Instance.WCInfo.SelectRegion == RegionType.EAST)
				mapName = "sc_1_battle";
			else if (MonoSingleton<UserInfo>.Instance.WCInfo.SelectRegion == RegionType.WEST)
				mapName = "sc_3_battle";
			else if (MonoSingleton<UserInfo>.Instance.WCInfo.SelectRegion == RegionType.COLOSSEUM)
				mapName = "sc_colosseum";
			break;
		}
		yield return Application.LoadLevelAsync(mapName);
	}

	#region Start Battle
	public void BattleStart() {
		StartCoroutine(BattleStart_CR());
	}
	
	/// <summary>
	/// Opens the battle UI and applies extra effects, then sets every unit's starting HP. Next it
	/// builds the turn order, shows HUDs, plays deaths for units that start at 0 HP, runs the
	/// optional story or trait intros, and finally starts TurnProcess.
	/// </summary>
	IEnumerator BattleStart_CR() {
		MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.SimpleChatUI, false);
		MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.TopUI, false);
		MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.QuickMenuUI, false);
		
		if (TempValue.CurrBattleType == BattleType.EMPIRE_CONQUEST) {
			yield return StartCoroutine(Check_EmpireConquest_Story());
		}
		
		Show_BattleUI(true);
		if (TempValue.IsAutoPlay) {
			AutoPlayUI uiAuto = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.AutoPlayUI) as AutoPlayUI;
			uiAuto.SetUI();
		}
		Update_ExtraEffect(false, true, true);
		
		if (TempValue.CurrBattleType == BattleType.CAMPAIGN || TempValue.CurrBattleType == BattleType.SPECIAL_CAMPAIGN)
			MonoSingleton<AdventureManager>.Instance.SetCardHP();
		
		if (TempValue.CurrBattleType == BattleType.ABYSS_TOWER) {
			// The abyss tower intro hides all anchors and plays the camera move at normal speed,
			// then restores battle speed and shows the anchors again.
			camBattle.farClipPlane = 45f;
			for (int i = 0; i < 5; ++i) {
				NGUITools.SetActive(goBase[i], false);
				NGUITools.SetActive(goEnemyBase[i], false);
			}
			
			Time.timeScale = 1f;
			mCameraAnimation.Play("at_ca_mov_1");
			yield return new WaitForSeconds(1f);
			Time.timeScale = OptionConfig.BattleSpeed;
			
			for (int i = 0; i < 5; ++i) {
				NGUITools.SetActive(goBase[i], true);
				NGUITools.SetActive(goEnemyBase[i], true);
			}
		} else {
			yield return new WaitForSeconds(1f);
		}
		
		if (TempValue.CurrBattleType == BattleType.DUNGEON || TempValue.CurrBattleType == BattleType.ABYSS_TOWER) {
			mBattleUI.Set_NextPhase();
		}
		
		var iter = cardList.Values.GetEnumerator();
		while (iter.MoveNext()) {
			var currCard = iter.Current;
			currCard.Set_Default_Status(true);
			currCard.Tween(BattleTweenType.eStartMove);
			
			// Starting HP comes from saved state: hero tower stores a fraction of Max_HP per unit,
			// conquest stores enemy HP by slot (Key − 5), and campaign stores ally HP by slot.
			// Every other unit starts full.
			if (TempValue.CurrBattleType == BattleType.HERO_TOWER) {
				long uid = iter.Current.GetUserCardInfo.UniqueIndex;
				double hp = MonoSingleton<UserInfo>.Instance.HTInfo.GetHP(iter.Current.IsEnemy, uid);
				iter.Current.HP = (int)(iter.Current.Max_HP * hp);
			} else if (iter.Current.IsEnemy) {
				iter.Current.HP = TempValue.CurrBattleType == BattleType.EMPIRE_CONQUEST ? 
					MonoSingleton<UserInfo>.Instance.ECInfo.EnemyHP[iter.Current.Key-5] : iter.Current.Max_HP;
			} else {
				iter.Current.HP = TempValue.CurrBattleType == BattleType.CAMPAIGN || TempValue.CurrBattleType == BattleType.SPECIAL_CAMPAIGN ?
					MonoSingleton<AdventureManager>.Instance.CardHPList[iter.Current.Key] : iter.Current.Max_HP;
			}
		}
		Create_TurnOrder();
		Update_TurnOrder(true);
		
		yield return new WaitForSeconds(2f);
		
		iter = cardList.Values.GetEnumerator();
		while (iter.MoveNext()) {
			// Also builds HUDs for dead allies, whose cards sit in deathAllyCardList and not in
			// cardList.
			mHudUI.SetHud(iter.Current, 0);
			mHudUI.SetDeathHud(iter.Current.GetRender.GetDeath);
		}
		for (int i = 0; i < deathAllyCardList.Count; ++i) {
			var deathCard = deathAllyCardList[i];
			mHudUI.SetHud(deathCard, 0);
			mHudUI.SetDeathHud(deathCard.GetRender.GetDeath);
		}
		yield return new WaitForSeconds(0.3f);
		
		// Units carried into the battle with 0 HP are killed here, after the HUDs exist, so the
		// death plays out visibly before the first turn.
		yield return StartCoroutine(Check_AlreadyDeath());
		
		if (TempValue.CurrBattleType == BattleType.CAMPAIGN 
			&& MonoSingleton<AdventureManager>.Instance.IsBossBattle && MonoSingleton<AdventureManager>.Instance.IsFirstEnter) {
			yield return StartCoroutine(Check_BossScenario());	
		}
		
		if (TempValue.CurrBattleType == BattleType.EMPIRE_CONQUEST)
			yield return StartCoroutine(Show_EmpireConquest_Trait());
		
		mBattleState = BattleStateType.TURN_START;
		StartCoroutine(TurnProcess());
	}
	#endregion

	#region BattleRetry
	/// <summary>
	/// Retry in a boss scene goes through the BossBattleManager anchors; otherwise the normal retry
	/// path is used.
	/// </summary>
	public void BattleRetry() {
		if (BossBattleScene.Instance != null)
			StartCoroutine(BossBattleRetry_CR());
		else
			StartCoroutine(BattleRetry_CR());
	}
	
	/// <summary>
	/// Destroys dead ally objects and reloads the deck onto the boss anchors. It fully heals every
	/// ally and rebuilds the turn order before restarting the turn loop. The enemy count is forced
	/// to 1 for the single boss.
	/// </summary>
	public IEnumerator BossBattleRetry_CR() {
		MonoSingleton<SoundManager>.Instance.PlaySound(mBGMSoundIndex);
		Time.timeScale = OptionConfig.BattleSpeed;
		
		yield return StartCoroutine(Destory_DeathCard(true, false, false));
		
		Load_MyTeam(true);
		mEnemyCount = 1;

		yield return null;
		// isRetry makes Update_LeaderSkill skip the enemy leader, and isSetEnemy false leaves
		// enemy set effects untouched; only the reloaded allies get fresh effects.
		Update_ExtraEffect(true, true, false);
		
		Show_BattleUI(false);
		mTurnOrder.Clear();

		MonoSingleton<SoundManager>.Instance.PlaySound(SoundID.eff_battle_retry);
		var iter = cardList.Values.GetEnumerator();
		while (iter.MoveNext()) {
			var unit = iter.Current;
			unit.Set_Default_Status(!unit.IsEnemy);
			if (!unit.IsEnemy) {
				// The missing HP is measured before the refill so that the heal popup shows the
				// amount actually restored.
				int healValue = unit.Max_HP - unit.HP;
				unit.HP = unit.Max_HP;
				mHudUI.SetHud(unit, MonoSingleton<BossBattleManager>.Instance.GetCameraType);
				mHudUI.SetDeathHud(unit.GetRender.GetDeath);
				const float fHp = 1f;
				unit.HudItem.ShowHeal(healValue, fHp, false);
				MonoSingleton<EffectManager>.Instance.GetSkillEffect("hit_skill_revive", "hit", unit.GetAction.GetEffectPos, 2.5f);
			}
		}

		Create_TurnOrder();
		Update_TurnOrder(true);
		yield return new WaitForSeconds(2f);
		
		mBattleState = BattleStateType.TURN_START;
		StartCoroutine(TurnProcess());
	}
	
	/// <summary>
	/// Normal retry: destroys dead ally objects, reloads the deck, reapplies ally-side effects and
	/// fully heals allies. Enemies keep their current state.
	/// </summary>
	IEnumerator BattleRetry_CR() {
		MonoSingleton<SoundManager>.Instance.PlaySound(mBGMSoundIndex);
		Time.timeScale = OptionConfig.BattleSpeed;
		
		yield return StartCoroutine(Destory_DeathCard(true, false, false));
		
		mTurnOrder.Clear();
		mBattleUI.Close_TurnOrder();
		yield return new WaitForSeconds(0.5f);
		
		Load_MyTeam();

		yield return null;
		Update_ExtraEffect(true, true, false);
		
		MonoSingleton<SoundManager>.Instance.PlaySound(SoundID.eff_battle_retry);
		var iter = cardList.Values.GetEnumerator();
		while (iter.MoveNext()) {
			var unit = iter.Current;
			unit.Set_Default_Status(!unit.IsEnemy);
			if (!unit.IsEnemy) {
				int healValue = unit.Max_HP - unit.HP;
				unit.HP = unit.Max_HP;
				mHudUI.SetHud(unit, 0);
				mHudUI.SetDeathHud(unit.GetRender.GetDeath);
				const float fHp = 1f;
				unit.HudItem.ShowHeal(healValue, fHp, false);
				MonoSingleton<EffectManager>.Instance.GetSkillEffect("hit_skill_revive", "hit", unit.GetAction.GetEffectPos, 2.5f);
			}
		}

		yield return new WaitForSeconds(1f);
		Create_TurnOrder();
		Update_TurnOrder(true);
		yield return new WaitForSeconds(1f);
		mBattleState = BattleStateType.TURN_START;
		StartCoroutine(TurnProcess());
	}
	#endregion

	#region Initialize_CR
	/// <summary>
	/// Opens (or re-fetches) BattleUI and BattleHudUI and caches them. On first start, phase-based
	/// modes also show their phase indicator.
	/// </summary>
	private void Show_BattleUI(bool isStart) {
		mBattleUI = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.BattleUI) as BattleUI;
		mHudUI = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.BattleHudUI) as BattleHudUI;
		
		if (isStart) {
			if (TempValue.CurrBattleType == BattleType.DUNGEON) {
				mBattleUI.Open_Phase(TempValue.SelectDungeonInfo.phase_count);
			} else if (TempValue.CurrBattleType == BattleType.ABYSS_TOWER) {
				mBattleUI.Open_Phase(TempValue.SelectAbyssTowerInfo.phase_count);
			}
		}
	}
	
	/// <summary>
	/// Order matters: leader, set, campaign, friendly and trait effects are applied first, and
	/// passives are rebuilt last over the final unit set.
	/// </summary>
	private void Update_ExtraEffect(bool isRetry, bool isSetAlly, bool isSetEnemy) {
		Update_LeaderSkill(isRetry);
		Update_SetEffect(isSetAlly, isSetEnemy);
		
		// Campaign Buff
		if (TempValue.CurrBattleType == BattleType.CAMPAIGN || TempValue.CurrBattleType == BattleType.SPECIAL_CAMPAIGN 
			|| TempValue.CurrBattleType == BattleType.DUNGEON || TempValue.CurrBattleType == BattleType.EMPIRE_CONQUEST)
			Update_CampaignBuff();
		
		if (TempValue.CurrBattleType == BattleType.EMPIRE_CONQUEST) {
			Update_FriendlyBuff();
			Update_TraitBuff(false);
		} else if (TempValue.CurrBattleType == BattleType.ABYSS_TOWER) {
			Update_TraitBuff(true);
		}
		
		Update_PassiveSkill();			// 패시브 모두 체크
	}
	#endregion
	
	#region Battle State Process
	/// <summary>
	/// Any unit already at 0 HP or below is flagged IsRevive and plays its death. Passives are
	/// rebuilt afterwards, once the deaths have been given time to finish.
	/// </summary>
	private IEnumerator Check_AlreadyDeath() {
		bool isAlreadyDeath = false;
		var iter = cardList.Values.GetEnumerator();
		while (iter.MoveNext()) {
			BattleCard checkCard = iter.Current;
			if (checkCard.HP <= 0) {
				isAlreadyDeath = true;
				checkCard.IsRevive = true;
				checkCard.Tween(BattleTweenType.eDie);
				StartCoroutine(checkCard.GetAction.Die_End());
			}
		}
		if (isAlreadyDeath) {
			yield return new WaitForSeconds(1f);
			Update_PassiveSkill();
		}
	}
	
	/// <summary>
	/// Runs the boss conversation at time scale 1 so the dialogue is not sped up by the battle
	/// speed option, then restores the option.
	/// </summary>
	private IEnumerator Check_BossScenario() {
		Time.timeScale = 1f;
		
		ConversationUI uiConversation = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.ConversationUI) as ConversationUI;
		if (uiConversation != null)
			uiConversation.SetOpenType(2);
		
		while (MonoSingleton<UIManager>.Instance.IsOpen(UI_ID.ConversationUI)) {
			yield return null;
		}
		Time.timeScale = OptionConfig.BattleSpeed;
	}
	
	/// <summary>
	/// Shows a stage's story only once. Each stage owns bit (1 &lt;&lt; stage) in a saved mask; for
	/// example, stage 3 checks bit value 8, and the bit is set after the story UI closes.
	/// </summary>
	private IEnumerator Check_EmpireConquest_Story() {
		if (mECStageInfo.story_index > 0) {
			long bit = MonoSingleton<SaveDataManager>.Instance.GetUserData(SaveDataType.EC_STORY, 0L);
			long check = 1L << MonoSingleton<UserInfo>.Instance.ECInfo.CurrEmpire.stage;
			if ((bit & check) == 0) {
				EmpireConquestStoryUI uiStory = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.EmpireConquestStoryUI) as EmpireConquestStoryUI;
				uiStory.Show_Story(mECStageInfo.story_index);
				while (MonoSingleton<UIManager>.Instance.IsOpen(UI_ID.EmpireConquestStoryUI))
					yield return null;
				bit |= check;
				MonoSingleton<SaveDataManager>.Instance.SetUserData(SaveDataType.EC_STORY, bit);
			}
		}
		yield return null;
	}
	
	/// <summary>
	/// Shows the stage trait on the battle UI and waits for its notice to finish.
	/// </summary>
	private IEnumerator Show_EmpireConquest_Trait() {
		if (mTraitInfo != null) {
			mBattleUI.Set_EmpireConquest_Trait(mTraitInfo);
			yield return StartCoroutine(mBattleUI.Show_Notice(mTraitInfo.GetTooltip));
		}
	}

	/// <summary>
	/// Flags choose which groups are destroyed: dead allies, dead enemies, or every living card
	/// together with its HUD. Each chosen list is cleared afterwards.
	/// </summary>
	private IEnumerator Destory_DeathCard(bool isMyTeam, bool isEnemy, bool isAll) {
		if (isMyTeam) {
			for (int i = 0; i < deathAllyCardList.Count; ++i) {
				var deathCard = deathAllyCardList[i];
				if (deathCard == null)
					continue;
				deathCard.ResetTransform(false);
				deathCard.GetRender.Destroy();
				DestroyImmediate(deathCard.gameObject);
			}
			deathAllyCardList.Clear();
		}
		if (isEnemy) {
			for (int i = 0; i < deathEnemyCardList.Count; ++i) {
				var deathCard = deathEnemyCardList[i];
				if (deathCard == null)
					continue;
				deathCard.ResetTransform(true);
				deathCard.GetRender.Destroy();
				DestroyImmediate(deathCard.gameObject);
			}
			deathEnemyCardList.Clear();
		}
		if (isAll) {
			var iter = cardList.Values.GetEnumerator();
			while (iter.MoveNext()) {
				var battleCard = iter.Current;
				if (battleCard == null)
					continue;
				battleCard.ResetTransform(battleCard.IsEnemy);
				battleCard.GetRender.Destroy();
				DestroyImmediate(battleCard.HudItem.gameObject);
				DestroyImmediate(battleCard.gameObject);
			}
			cardList.Clear();
		}
		yield return null;
	}
	
	/// <summary>
	/// Collects HP by slot, then sends the mode's end packet. A give-up skips sending, and the
	/// response handler opens the matching result flow.
	/// </summary>
	private IEnumerator BattleEnd(bool isSuccess) {
		MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.CardDetailUI);
		mBattleUI.BattleEnd();
		
		// Ally HP is stored at index Key and enemy HP at index Key − 5. Hero tower skips this and
		// sends HP fractions instead.
		int[] hp = new int[5];
		int[] enemy_hp = new int[5];
		if (TempValue.CurrBattleType != BattleType.HERO_TOWER) {
		    var iter = cardList.Values.GetEnumerator();
		    while(iter.MoveNext()){
			    int key = iter.Current.Key;
			    int HP = iter.Current.HP;
			    if (iter.Current.IsEnemy)
				    enemy_hp[key-5] = HP;
			    else
				    hp[key] = HP;
		    }
		}
		
		if (TempValue.CurrBattleType == BattleType.DUNGEON) {
			mIsClear = isSuccess;
			yield return new WaitForSeconds(1f);
			if (!MonoSingleton<BattleManager>.Instance.IsGiveUp) {
				EndDungeonPacket sendData = new EndDungeonPacket(mCurrPhase, isSuccess, hp);
				MonoSingleton<NetworkManager>.Instance.Send(sendData, (Packet packet) => {
					EndDungeonPacket res = new EndDungeonPacket(packet);
					if (res.ErrorCode == 0)
						Res_End_Dungeon();
				});
			}
		} else if (TempValue.CurrBattleType == BattleType.WORLD_CONQUEST) {
			mIsClear = isSuccess;
			yield return new WaitForSeconds(1f);
			if (!MonoSingleton<BattleManager>.Instance.IsGiveUp) {
				EndWCBattlePacket sendData = new EndWCBattlePacket(isSuccess ? S_WorldConquest.ResultType.WIN : S_WorldConquest.ResultType.LOSE, hp);
				MonoSingleton<NetworkManager>.Instance.Send(sendData, (Packet packet) => {
					EndWCBattlePacket res = new EndWCBattlePacket(packet);
					if (res.ErrorCode == 0)
						Res_End_WorldConquest_Battle(res.GetGold, res.GetExp, res.IsLevelUp, res.GetPoint, res.GetMedal, res.IsCardLevelUp);
				});
			}
		} else if (TempValue.CurrBattleType == BattleType.EMPIRE_CONQUEST) {
			// WaitForRealSeconds is used here, so the pause ignores the battle speed; time scale
			// is reset to 1 for the result screens.
			yield return StartCoroutine(new WaitForRealSeconds(1f));
			Time.timeScale = 1f;
			
			if(!MonoSingleton<BattleManager>.Instance.IsGiveUp) {
				// Example: a stored enemy HP of 5000 that now reads 3200 adds 1800 to totalDamage
				// and stores −1800 in rh_delta for that slot.
				int[] rh_delta = new int[5];
				int totalDamage = 0;
				for (int i = 0; i < 5; ++i) {
					totalDamage += MonoSingleton<UserInfo>.Instance.ECInfo.EnemyHP[i] - enemy_hp[i];
					rh_delta[i] = enemy_hp[i] - MonoSingleton<UserInfo>.Instance.ECInfo.EnemyHP[i];
				}
				EndECPacket sendData = new EndECPacket(totalDamage, rh_delta);
				MonoSingleton<NetworkManager>.Instance.Send(sendData, (Packet packet) => {
					EndECPacket res = new EndECPacket(packet);
					
					if (res.ErrorCode == 0) {						
						EmpireConquestResultUI ui = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.EmpireConquestResultUI) as EmpireConquestResultUI;
						if (ui != null)
							ui.SetResult(totalDamage, res.TotalPoint);
					}
				});
			}
		} else if (TempValue.CurrBattleType == BattleType.ABYSS_TOWER) {
			mIsClear = isSuccess;
			yield return new WaitForSeconds(1f);
			if (!MonoSingleton<BattleManager>.Instance.IsGiveUp) {
				EndAbyssTowerBattlePacket sendData = new EndAbyssTowerBattlePacket(mCurrPhase, isSuccess, hp);
				MonoSingleton<NetworkManager>.Instance.Send(sendData, (Packet packet) => {
					EndAbyssTowerBattlePacket res = new EndAbyssTowerBattlePacket(packet);
					if (res.ErrorCode == 0)
						Res_End_AbyssTower();
				});
			}
			
		} else if (TempValue.CurrBattleType == BattleType.HERO_TOWER) {
			mIsClear = isSuccess;
			yield return new WaitForSeconds(1f);
			if (!MonoSingleton<BattleManager>.Instance.IsGiveUp) {
			    // Hero tower reports each unit's HP as a fraction of Max_HP, in the same form
			    // BattleStart_CR reads back next time.
			    double[] ht_HP = new double[5];
				double[] ht_enemyHP = new double[5];
			    var iter = cardList.Values.GetEnumerator();
			    while(iter.MoveNext()){
				    int key = iter.Current.Key;
				    double HP = (double)iter.Current.HP / (double)iter.Current.Max_HP;
				    if (iter.Current.IsEnemy)
					    ht_enemyHP[key - 5] = HP;
				    else
					    ht_HP[key] = HP;
			    }
			    
			    EndHeroTowerBattlePacket sendData = new EndHeroTowerBattlePacket(isSuccess, ht_HP, ht_enemyHP, (int)mBattleUI.GetBattleTime);
				MonoSingleton<NetworkManager>.Instance.Send(sendData, (Packet packet) => {
					EndHeroTowerBattlePacket res = new EndHeroTowerBattlePacket(packet);
					if (res.ErrorCode == 0)
						Res_End_HeroTower();
				});
			}
		} else if (TempValue.CurrBattleType == BattleType.SPECIAL_CAMPAIGN) {
			yield return StartCoroutine(new WaitForRealSeconds(1f));
			Time.timeScale = 1f;
			
			if (!MonoSingleton<AdventureManager>.Instance.IsGiveUp) {
				// Boss battles report step 99 in place of the adventure step.
				int step = MonoSingleton<AdventureManager>.Instance.IsBossBattle ? 99 : MonoSingleton<AdventureManager>.Instance.Step;
				EndSpecialCampaignBattlePacket sendData = new EndSpecialCampaignBattlePacket(step, isSuccess, hp);
				MonoSingleton<NetworkManager>.Instance.Send(sendData, (Packet packet) => {
					EndSpecialCampaignBattlePacket res = new EndSpecialCampaignBattlePacket(packet);
					if (res.ErrorCode == 0)
						StartCoroutine(CampaignBattle_End_Event(res.IsLevelUp, res.IsCardLevelUp));
				});
			}
		} else { // CAMPAIGN
			yield return StartCoroutine(new WaitForRealSeconds(1f));
			Time.timeScale = 1f;
			
			if (!MonoSingleton<AdventureManager>.Instance.IsGiveUp) {
				// The post-boss conversation plays only on the first clear of a boss battle.
				if (MonoSingleton<AdventureManager>.Instance.IsBossBattle && MonoSingleton<AdventureManager>.Instance.IsFirstEnter && isSuccess) {
					ConversationUI uiConversation = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.ConversationUI) as ConversationUI;
					if (uiConversation != null)
						uiConversation.SetOpenType(3);
					while (MonoSingleton<UIManager>.Instance.IsOpen(UI_ID.ConversationUI)) {
						yield return null;
					}
					
					if (MonoSingleton<AdventureManager>.Instance.GetCampaignInfo.index == 10210 && !MonoSingleton<UserInfo>.Instance.IsCampaignClear(1, 2, 10)) {
						MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eGetScenarioCard, 2f);
						yield return new WaitForSeconds(2f);
					}
				}
				
				int step = MonoSingleton<AdventureManager>.Instance.IsBossBattle ? 99 : MonoSingleton<AdventureManager>.Instance.Step;
				EndCampaignBattlePacket sendData = new EndCampaignBattlePacket(step, isSuccess, hp);
				MonoSingleton<NetworkManager>.Instance.Send(sendData, (Packet packet) => {
					EndCampaignBattlePacket res = new EndCampaignBattlePacket(packet);
					if (res.ErrorCode == 0)
						StartCoroutine(CampaignBattle_End_Event(res.IsLevelUp, res.IsCardLevelUp));
				});
			}
		}
	}
	
	/// <summary>
	/// World conquest draw: marks the battle as given up so BattleEnd sends nothing, and reports
	/// DRAW with no HP data.
	/// </summary>
	public void BattleDraw() {
		IsGiveUp = true;
		if (TempValue.CurrBattleType == BattleType.WORLD_CONQUEST) {
			EndWCBattlePacket sendData = new EndWCBattlePacket(S_WorldConquest.ResultType.DRAW, null);
			MonoSingleton<NetworkManager>.Instance.Send(sendData, (Packet packet) => {
				EndWCBattlePacket res = new EndWCBattlePacket(packet);
				if (res.ErrorCode == 0) {
					WorldBattleResultUI ui = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.WorldBattleResultUI) as WorldBattleResultUI;
					ui.Set_Result(S_WorldConquest.ResultType.DRAW, 0, 0);
				}
			});
		}
	}
	#endregion

	#region [ 던전 ]
	/// <summary>
	/// Runs after the server accepts a dungeon phase end. A loss shows the lose screen, and the
	/// last phase requests rewards. Otherwise every unit heals 20% and the next phase starts; in an
	/// equip dungeon, the second-to-last phase leads into the boss scene.
	/// </summary>
	private void Res_End_Dungeon() {
		if (MonoSingleton<BattleManager>.Instance.IsGiveUp)
			return;
		if (!mIsClear) {
			Time.timeScale = 1f;
			BattleResultUI ui = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.BattleResultUI) as BattleResultUI;
			ui.ShowBattleLose();
		} else if (TempValue.SelectDungeonInfo.phase_count == mCurrPhase) {
			Time.timeScale = 1f;
			
			// The broadcast delay flag is raised before asking for rewards and lowered again only
			// if the request fails.
			MonoSingleton<ChattingManager>.Instance.IsDelayMyBroadCast = true;
			RequestDungeonRewardPacket sendData = new RequestDungeonRewardPacket();
			MonoSingleton<NetworkManager>.Instance.Send(sendData, (Packet packet) => {
				RequestDungeonRewardPacket res = new RequestDungeonRewardPacket(packet);
				if (res.ErrorCode == 0) {
					StartCoroutine(DungeonReward_CR(res.IsLevelUp, res.IsCardLevelUp, res.GetItemList, res.GetGold, res.GetExp, res.GetMileage, res.TodayFreeMileage, res.TodayFreeMaxMileage));
				} else {
					MonoSingleton<ChattingManager>.Instance.IsDelayMyBroadCast = false;
				}
			});
		} else {
			// 힐 20%씩
			var iter = cardList.Values.GetEnumerator();
			while (iter.MoveNext()) {
				SubType_Heal(iter.Current, 20, string.Empty, true);
				MonoSingleton<EffectManager>.Instance.GetSkillEffect("hit_skill_heal", "hit", iter.Current.GetAction.GetEffectPos, 1);
			}
			
			// Example: with phase_count 4, finishing phase 3 of an equip dungeon moves to the boss
			// scene instead of loading phase 4 here.
			if (TempValue.SelectDungeonInfo.type == DungeonType.EQUIP && mCurrPhase == (TempValue.SelectDungeonInfo.phase_count-1)) {
				StartCoroutine(DungeonBossPhase_CR());
			} else {
				StartCoroutine(DungeonNextPhase_CR());
			}
		}
	}
	
	/// <summary>
	/// Moves living and dead cards under this manager, which Start placed under DontDestroy, so
	/// they survive the switch to the boss scene.
	/// </summary>
	private IEnumerator DungeonBossPhase_CR() {
		yield return new WaitForSeconds(1f);
		Time.timeScale = 1f;
		
		var iter = cardList.Values.GetEnumerator();
		while (iter.MoveNext()) {
			iter.Current.transform.parent = transform;
			iter.Current.GetRender.SetBossBattle(true);
		}
		
		int count = deathAllyCardList.Count;
		for (int i = 0; i < count; ++i) {
			deathAllyCardList[i].transform.parent = transform;
			deathAllyCardList[i].GetRender.SetBossBattle(true);
		}
		
		MonoSingleton<SceneManager>.Instance.ChangeScene(SceneManager.SceneType.BossBattleScene, false); // 페이드 없이
	}
	
	/// <summary>
	/// Advances the phase, destroys dead enemies, loads the next enemy group and restores enemies
	/// to full. The turn order is then rebuilt before the loop restarts; allies keep their HP and
	/// effects.
	/// </summary>
	private IEnumerator DungeonNextPhase_CR() {
		yield return new WaitForSeconds(1f);
		
		mCurrPhase++;
		mBattleUI.Set_NextPhase();
		
		yield return StartCoroutine(Destory_DeathCard(false, true, false));
		mTurnOrder.Clear();
		mBattleUI.Close_TurnOrder();
		yield return new WaitForSeconds(0.5f);
		Load_DungeonEnemy();

		yield return null;
		Update_PassiveSkill();
		
		var iter = cardList.Values.GetEnumerator();
		while (iter.MoveNext()) {
			var unit = iter.Current;
			unit.Set_Default_Status(unit.IsEnemy);
			if (unit.IsEnemy) {
				unit.HP = unit.Max_HP;
				unit.Tween(BattleTweenType.eStartMove);
			}
		}
		
		if (TempValue.SelectDungeonInfo.type == DungeonType.STONE && mCurrPhase == TempValue.SelectDungeonInfo.phase_count) { // 보스 이벤트
			Time.timeScale = 1f;
			AdventureEventUI eventUI = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.AdventureBeastEventUI) as AdventureEventUI;
			eventUI.Start_StoneDungeonEvent();
			
			yield return new WaitForSeconds(2f);
			
			TweenAlpha.Begin(eventUI.gameObject, 0.5f, 0f).method = UITweener.Method.EaseInOut;
			yield return new WaitForSeconds(0.5f);
			MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.AdventureBeastEventUI);
			
			Time.timeScale = OptionConfig.BattleSpeed;
		} else {
			yield return new WaitForSeconds(1f);
		}
		
		Create_TurnOrder();
		Update_TurnOrder(true);
		yield return new WaitForSeconds(1f);
		
		iter = cardList.Values.GetEnumerator();
		while (iter.MoveNext()) {
			if (iter.Current.IsEnemy) {
				mHudUI.SetHud(iter.Current, 0);
				mHudUI.SetDeathHud(iter.Current.GetRender.GetDeath);
			}
		}
		
		yield return new WaitForSeconds(0.3f);
		mBattleState = BattleStateType.TURN_START;
		StartCoroutine(TurnProcess());
	}

	/// <summary>
	/// Entry point used once the boss scene is ready; it starts the boss phase of an equip dungeon.
	/// </summary>
	public void BattleStart_DungeonBoss() {
		StartCoroutine(BattleStart_DungeonBoss_CR());
	}
	
	/// <summary>
	/// Advances the phase for the boss fight and optionally plays the boss intro. It then restores
	/// the boss to full and clears allies' sub-state effects before the turn loop restarts with a
	/// boss HP bar.
	/// </summary>
	private IEnumerator BattleStart_DungeonBoss_CR() {
		mCurrPhase++;
		yield return StartCoroutine(Destory_DeathCard(false, true, false));
		
		if (!OptionConfig.IsOptionActive(SaveDataType.SKIP_PRODUCE_BOSS)) {
			BossBattleUI video = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.BossBattleUI) as BossBattleUI;
			if (video != null) {
				string bossName = MessageManager.GetMessage(MonoSingleton<BossBattleManager>.Instance.GetBossCardInfo.name_id);
				string bossTitle = TempValue.SelectDungeonInfo.subType == 1 ? 
					MessageManager.GetMessage(MessageID.eDungeon_Ancient_Title) : MessageManager.GetMessage(MessageID.eDungeon_Create_Title);
				video.SetUI(MonoSingleton<BossBattleManager>.Instance.GetBossCard.GetBossType, bossName, bossTitle);
			}
			
			while (MonoSingleton<UIManager>.Instance.IsOpen(UI_ID.BossBattleUI)) {
				yield return null;
			}
			
			MonoSingleton<BossBattleManager>.Instance.CloseBossCamera();
			yield return new WaitForSeconds(1f);
		} else {
			MonoSingleton<BossBattleManager>.Instance.CloseBossCamera();
			yield return new WaitForSeconds(1f);
		}
		
		// The boss is treated as the only enemy for end-of-battle and targeting counts.
		mEnemyCount = 1;
		Show_BattleUI(false);
		Update_PassiveSkill();
		
		mTurnOrder.Clear();
		var iter = cardList.Values.GetEnumerator();
		while (iter.MoveNext()) {
			var unit = iter.Current;
			unit.Set_Default_Status(unit.IsEnemy);
			if (unit.IsEnemy) {
				unit.HP = unit.Max_HP;
			} else {
				unit.AllStop_SubStateEffect(false);
				unit.Tween(BattleTweenType.eStartMove);
			}
		}
		Create_TurnOrder();
		Update_TurnOrder(true);
		yield return new WaitForSeconds(2f);
		
		iter = cardList.Values.GetEnumerator();
		while (iter.MoveNext()) {
			var unit = iter.Current;
			if (!unit.IsEnemy) {
				mHudUI.SetHud(unit, MonoSingleton<BossBattleManager>.Instance.GetCameraType);
				mHudUI.SetDeathHud(unit.GetRender.GetDeath);
			} else if (unit.IsBoss) {
				mHudUI.SetBossHud(unit, mBattleUI.GetBossHPRoot);
			}
		}
		for (int i = 0; i < deathAllyCardList.Count; ++i) {
			mHudUI.SetHud(deathAllyCardList[i], MonoSingleton<BossBattleManager>.Instance.GetCameraType);
			mHudUI.SetDeathHud(deathAllyCardList[i].GetRender.GetDeath);
		}
		yield return new WaitForSeconds(0.3f);
		
		mBattleState = BattleStateType.TURN_START;
		StartCoroutine(TurnProcess());
	}
	
	/// <summary>
	/// Waits a frame, shows the level-up UI when needed and waits for it to close, then shows the
	/// win screen. Mileage earned adds a notice.
	/// </summary>
	private IEnumerator DungeonReward_CR(bool isLevelUp, bool[] isCardLevelUp, List<BattleResultUI.BattleItemData> getItems, int gold, int exp, int get_mil, int today_free_mil, int today_free_max_mil) {
		yield return null; // wait notice deactive
		
		if (isLevelUp)
			MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.UserLevelUpUI);
		while (MonoSingleton<UIManager>.Instance.IsOpen(UI_ID.UserLevelUpUI)) {
			yield return null;
		}
		
		BattleResultUI ui = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.BattleResultUI) as BattleResultUI;
		ui.ShowBattleWin(isCardLevelUp, getItems, gold, exp);
		// 세력전 Mileage
		if (get_mil > 0) {
			string msg = MessageManager.GetMessage(MessageID.eEvent_Get_Mileage, new object[]{get_mil, today_free_mil, today_free_max_mil});
			MonoSingleton<UIManager>.Instance.ShowNotice(msg, 2f);
		}
	}
	#endregion
	
	#region [ 심연의 탑 ]
	/// <summary>
	/// Abyss tower version of Res_End_Dungeon. Between phases, every unit also runs its turn start
	/// and remaining-turn checks before the 20% heal.
	/// </summary>
	private void Res_End_AbyssTower() {
		if (MonoSingleton<BattleManager>.Instance.IsGiveUp)
			return;
		if (!mIsClear) {
			Time.timeScale = 1f;
			BattleResultUI ui = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.BattleResultUI) as BattleResultUI;
			ui.ShowBattleLose();
		} else if (TempValue.SelectAbyssTowerInfo.phase_count == mCurrPhase) {
			Time.timeScale = 1f;
			
			MonoSingleton<ChattingManager>.Instance.IsDelayMyBroadCast = true;
			RequestAbyssTowerRewardPacket sendData = new RequestAbyssTowerRewardPacket();
			MonoSingleton<NetworkManager>.Instance.Send(sendData, (Packet packet) => {
				RequestAbyssTowerRewardPacket res = new RequestAbyssTowerRewardPacket(packet);
				if (res.ErrorCode == 0) {
					BattleResultUI ui = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.BattleResultUI) as BattleResultUI;
					ui.ShowBattleWin(null, res.RewardList, 0, 0);
				} else {
					MonoSingleton<ChattingManager>.Instance.IsDelayMyBroadCast = false;
				}
			});
		} else {
			// 턴 처리, 힐 20%씩
			var iter = cardList.Values.GetEnumerator();
			while (iter.MoveNext()) {
				iter.Current.StartTurnProcess();
				iter.Current.Check_RemainTurn();
				SubType_Heal(iter.Current, 20, string.Empty, true);
				MonoSingleton<EffectManager>.Instance.GetSkillEffect("hit_skill_heal", "hit", iter.Current.GetAction.GetEffectPos, 1);
			}
			
			// The phase before the last moves to the boss map; earlier phases rotate the map for
			// the next group.
			if (mCurrPhase == (TempValue.SelectAbyssTowerInfo.phase_count-1)) {
				StartCoroutine(AbyssTowerBossPhase_CR());
			} else {
				StartCoroutine(AbyssTowerNextPhase_CR());
			}
		}
	}
	
	/// <summary>
	/// Destroys dead enemies and turns and lowers the map centre at normal speed for one second. It
	/// then loads the next group, refills enemy HP and rebuilds the turn order.
	/// </summary>
	private IEnumerator AbyssTowerNextPhase_CR() {
		yield return new WaitForSeconds(1f);
		
		yield return StartCoroutine(Destory_DeathCard(false, true, false));
		// The map centre is rotated to 45° around Y and moved to a local y of −0.6, keeping its
		// other coordinates.
		Vector3 pos = MapCenterObj.transform.localPosition;
		pos.y = -0.6f;
		Time.timeScale = 1f;
		TweenRotation.Begin(MapCenterObj, 1f, Quaternion.Euler(0f, 45f, 0f));
		TweenPosition.Begin(MapCenterObj, 1f, pos);
		yield return new WaitForSeconds(1f);
		Time.timeScale = OptionConfig.BattleSpeed;
		
		mCurrPhase++;
		mBattleUI.Set_NextPhase();
		
		mTurnOrder.Clear();
		mBattleUI.Close_TurnOrder();
		yield return new WaitForSeconds(0.5f);
		Load_AbyssTowerEnemy();

		yield return null;
		Update_PassiveSkill();
		
		var iter = cardList.Values.GetEnumerator();
		while (iter.MoveNext()) {
			var unit = iter.Current;
			unit.Set_Default_Status(unit.IsEnemy);
			if (unit.IsEnemy) {
				unit.HP = unit.Max_HP;
				unit.Tween(BattleTweenType.eStartMove);
			}
		}
		
		yield return new WaitForSeconds(1f);
		
		Create_TurnOrder();
		Update_TurnOrder(true);
		yield return new WaitForSeconds(1f);
		
		iter = cardList.Values.GetEnumerator();
		while (iter.MoveNext()) {
			if (iter.Current.IsEnemy) {
				mHudUI.SetHud(iter.Current, 0);
				mHudUI.SetDeathHud(iter.Current.GetRender.GetDeath);
			}
		}
		
		yield return new WaitForSeconds(0.3f);
		mBattleState = BattleStateType.TURN_START;
		StartCoroutine(TurnProcess());
	}
	
	/// <summary>
	/// Fades out, parks every card under this manager, replaces the map with the boss map, and puts
	/// allies back on their anchors. It then loads the boss group and restarts the turn loop.
	/// </summary>
	private IEnumerator AbyssTowerBossPhase_CR() {
		yield return new WaitForSeconds(1f);
		Time.timeScale = 1f;
		
		FadeUI uiFade = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.FadeUI) as FadeUI;
		yield return StartCoroutine(uiFade.FadeIn_CR());
		
		// Load Scene
		MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.BattleHudUI, false);
		// Cards are parked under this manager so they are not destroyed together with the old
		// map's children.
		var iter = cardList.GetEnumerator();
		while (iter.MoveNext()) {
			Transform tfUnit = iter.Current.Value.transform;
			tfUnit.parent = transform;
			tfUnit.localPosition = Vector3.zero;
			tfUnit.localRotation = Quaternion.identity;
		}
		
		int deathUnitCount = deathAllyCardList.Count;
		for (int i = 0; i < deathUnitCount; ++i) {
			Transform tfUnit = deathAllyCardList[i].transform;
			tfUnit.parent = transform;
			tfUnit.localPosition = Vector3.zero;
			tfUnit.localRotation = Quaternion.identity;
		}
		
		for (int i = 0; i < 5; ++i) {
			NGUITools.SetActive(goBase[i], false);
		}
		
		yield return StartCoroutine(Destory_DeathCard(false, true, false));
		NGUITools.DestroyChildren(BattleScene.Instance.GetMapParent);
		string mapName = TempValue.SelectAbyssTowerInfo.map_name[1];
		mBGMSoundIndex = TempValue.SelectAbyssTowerInfo.sound_id[1];
		MonoSingleton<SoundManager>.Instance.PlaySound(mBGMSoundIndex);
		yield return Application.LoadLevelAsync(mapName);
		// The newly loaded map registers its root through GameManager.LoadMapTransform. This loop
		// waits for that, then re-parents the root under the battle map parent and clears the
		// reference.
		while (MonoSingleton<GameManager>.Instance.LoadMapTransform == null) {
			yield return null;
		}
		
		MonoSingleton<GameManager>.Instance.LoadMapTransform.parent = BattleScene.Instance.GetMapParent;
		MonoSingleton<GameManager>.Instance.LoadMapTransform = null;
		
		// A cleared phase leaves only allies in cardList, so each key 0–4 indexes goBase directly.
		iter = cardList.GetEnumerator();
		while (iter.MoveNext()) {
			var card = iter.Current.Value;
			card.transform.parent = goBase[iter.Current.Key].transform;
			card.transform.localPosition = Vector3.zero;
			card.transform.localRotation = Quaternion.identity;
		}
		
		for (int i = 0; i < deathUnitCount; ++i) {
			var card = deathAllyCardList[i];
			card.transform.parent = goBase[card.Key].transform;
			card.transform.localPosition = Vector3.zero;
			card.transform.localRotation = Quaternion.identity;
		}
		uiFade.FadeOut();
		
		mCameraAnimation.Play("at_ca_mov_2");
		yield return new WaitForSeconds(1f);
		Time.timeScale = OptionConfig.BattleSpeed;
		
		mCurrPhase++;
		mBattleUI.Set_NextPhase();
		
		mTurnOrder.Clear();
		mBattleUI.Close_TurnOrder();
		yield return new WaitForSeconds(0.5f);
		Load_AbyssTowerEnemy();

		yield return null;
		Update_PassiveSkill();
		
		for (int i = 0; i < 5; ++i) {
			NGUITools.SetActive(goBase[i], true);
		}
		
		iter = cardList.GetEnumerator();
		while (iter.MoveNext()) {
			var unit = iter.Current.Value;
			unit.ResetTransform(true);
			unit.Set_Default_Status(unit.IsEnemy);
			unit.Tween(BattleTweenType.eStartMove);
			if (unit.IsEnemy) {
				unit.HP = unit.Max_HP;
			} else {
				unit.AllStop_SubStateEffect(false);
			}
		}
		
		yield return new WaitForSeconds(1f);
		
		Create_TurnOrder();
		Update_TurnOrder(true);
		yield return new WaitForSeconds(1f);
		
		MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.BattleHudUI);
		iter = cardList.GetEnumerator();
		while (iter.MoveNext()) {
			if (iter.Current.Value.IsEnemy) {
				mHudUI.SetHud(iter.Current.Value, 0);
				mHudUI.SetDeathHud(iter.Current.Value.GetRender.GetDeath);
			} else {
				iter.Current.Value.HudItem.Clear();
			}
		}
		
		yield return new WaitForSeconds(0.3f);
		mBattleState = BattleStateType.TURN_START;
		StartCoroutine(TurnProcess());
	}
	#endregion
	
	#region [ 영웅의 탑 ]
	/// <summary>
	/// Hero tower has a single phase: a loss shows the lose screen, and a win requests the random
	/// box reward.
	/// </summary>
	private void Res_End_HeroTower() {
		if (MonoSingleton<BattleManager>.Instance.IsGiveUp)
			return;
		Time.timeScale = 1f;
		if (!mIsClear) {
			BattleResultUI ui = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.BattleResultUI) as BattleResultUI;
			ui.ShowBattleLose();
		} else {
			MonoSingleton<ChattingManager>.Instance.IsDelayMyBroadCast = true;
			RequestHeroTowerRewardPacket sendData = new RequestHeroTowerRewardPacket();
			MonoSingleton<NetworkManager>.Instance.Send(sendData, (Packet packet) => {
				RequestHeroTowerRewardPacket res = new RequestHeroTowerRewardPacket(packet);
				if (res.ErrorCode == 0) {
					BattleResultUI ui = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.BattleResultUI) as BattleResultUI;
					ui.ShowHeroTowerWin(res.RandomBoxReward);
				} else {
					MonoSingleton<ChattingManager>.Instance.IsDelayMyBroadCast = false;
				}
			});
		}
	}
	#endregion

	#region BattlePack - CampaignBattle END Event
	/// <summary>
	/// Campaign and special campaign end flow. Boss wins request a reward packet; normal wins
	/// update cached level and HP and show the step's loot; losses show the failed result.
	/// </summary>
	private IEnumerator CampaignBattle_End_Event(bool isLevelup, bool[] isCardLevelUp) {
		// Success is inferred from no enemies remaining, not from the server result.
		bool isSuccess = mEnemyCount == 0;
		if (isSuccess && !MonoSingleton<AdventureManager>.Instance.IsGiveUp) { 
			if (MonoSingleton<AdventureManager>.Instance.IsBossBattle) {
				MonoSingleton<ChattingManager>.Instance.IsDelayMyBroadCast = true;
				if (TempValue.CurrBattleType == BattleType.CAMPAIGN) {
					if(isLevelup)
						yield return StartCoroutine(Show_User_Levelup_CR());
					
					RequestCampaignRewardPacket sendData = new RequestCampaignRewardPacket();
					MonoSingleton<NetworkManager>.Instance.Send(sendData, (Packet packet) => {
						RequestCampaignRewardPacket res = new RequestCampaignRewardPacket(packet);
						if (res.ErrorCode == 0) {
							AdventureResultUI ui = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.AdventureResultUI) as AdventureResultUI;
							ui.ShowResult(true, isCardLevelUp, res.GetMileage, res.TodayFreeMileage, res.TodayFreeMaxMileage);
						} else {
							MonoSingleton<ChattingManager>.Instance.IsDelayMyBroadCast = false;
						}
					});
				} else if (TempValue.CurrBattleType == BattleType.SPECIAL_CAMPAIGN) {
					RequestSpecialCampaignRewardPacket sendData = new RequestSpecialCampaignRewardPacket();
					MonoSingleton<NetworkManager>.Instance.Send(sendData, (Packet packet) => {
						RequestSpecialCampaignRewardPacket res = new RequestSpecialCampaignRewardPacket(packet);
						if (res.ErrorCode == 0) {
							// Merges the reward packet's level-up flags into those from the end
							// packet, so either source marks a card as levelled.
							for (int i = 0; i < 5; ++i) {
								if (res.IsCardLevelUp[i]) {
									isCardLevelUp[i] = true;
								}
							}
							if (res.IsLevelUp) {
								isLevelup = true;
							}
							
							StartCoroutine(SpecialCampaign_Result_CR(isLevelup, isCardLevelUp, res.GetMileage, res.TodayFreeMileage, res.TodayFreeMaxMileage));
						} else {
							MonoSingleton<ChattingManager>.Instance.IsDelayMyBroadCast = false;
						}
					});
				}
			} else {
				// Stores each slot's HP, or 0 for a dead slot, so the next campaign step starts
				// from it.
				Check_MyTeam_Level_HP(isCardLevelUp);
				
				if(isLevelup)
					yield return StartCoroutine(Show_User_Levelup_CR());
				
				// The adventure event's item appears in the result list only for a special
				// adventure event or when an item index is set.
				List<BattleResultUI.BattleItemData> GetItemList = new List<BattleResultUI.BattleItemData>();
				BattleResultUI.BattleItemData getItem = new BattleResultUI.BattleItemData();
				getItem.isHidden = true;
				getItem.eventType = MonoSingleton<AdventureManager>.Instance.GetCurrEventType;
				getItem.itemIndex = MonoSingleton<AdventureManager>.Instance.GetItemIndex;
				getItem.itemCount = MonoSingleton<AdventureManager>.Instance.GetItemCount;
				
				if (getItem.eventType == Adventure_EventType.eSpecialAdv || getItem.itemIndex > 0)
					GetItemList.Add(getItem);
				
				BattleResultUI uiResult = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.BattleResultUI) as BattleResultUI;
				uiResult.ShowBattleWin(isCardLevelUp, GetItemList, MonoSingleton<AdventureManager>.Instance.GetGold, MonoSingleton<AdventureManager>.Instance.GetExp);				
			}
		} else {
			yield return new WaitForSeconds(0.5f);
			AdventureResultUI uiResult = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.AdventureResultUI) as AdventureResultUI;
			uiResult.ShowResult(false, null, 0, 0, 0);
		}
	}
	
	/// <summary>
	/// Applies pending card level-ups to living cards and copies their HP into the adventure HP
	/// list. Dead slots record 0, which Check_AlreadyDeath later turns into an immediate death.
	/// </summary>
	private void Check_MyTeam_Level_HP(bool[] isCardLevelUp) {
		for (int i = 0; i < 5; ++i) {
			if (cardList.ContainsKey(i)) {
				BattleCard card = cardList[i];
				// 최신 Level, HP
				if (isCardLevelUp[i])
					card.LevelUp();
				MonoSingleton<AdventureManager>.Instance.CardHPList[i] = card.HP;
			} else
				MonoSingleton<AdventureManager>.Instance.CardHPList[i] = 0;
		}
	}
	
	/// <summary>
	/// Opens the user level-up UI and waits until it closes.
	/// </summary>
	private IEnumerator Show_User_Levelup_CR() {
		MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.UserLevelUpUI);
		while (MonoSingleton<UIManager>.Instance.IsOpen(UI_ID.UserLevelUpUI)) {
			yield return null;
		}
	}
	
	private IEnumerator SpecialCampaign_Result_CR(bool isLevelup, bool[] isCardLevelUp, int get_mil, int today_free_mil, int today_free_max_mil) {
		if (isLevelup)
			yield return StartCoroutine(Show_User_Levelup_CR());
		
		AdventureResultUI uiResult = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.AdventureResultUI) as AdventureResultUI;
		uiResult.ShowResult(true, isCardLevelUp, get_mil, today_free_mil, today_free_max_mil);
	}
	#endregion
	
	#region World_Battle_End_Event
	/// <summary>
	/// Stores the card level-up flags for WC_End_CR, which shows either the win result with points
	/// and medals or the lose result.
	/// </summary>
	public void Res_End_WorldConquest_Battle(int getGold, int getExp, bool isLevelup, int point, int medal, bool[] cardLevelup) {
		mIsCardLevelup = cardLevelup;
		StartCoroutine(WC_End_CR(getGold, getExp, isLevelup, point, medal));
	}
	
	private IEnumerator WC_End_CR(int getGold, int getExp, bool isLevelUp, int point, int medal) {
		yield return null;
		if (mIsClear) {
			if (isLevelUp)
				MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.UserLevelUpUI);
			while (MonoSingleton<UIManager>.Instance.IsOpen(UI_ID.UserLevelUpUI))
				yield return null;
			
			MonoSingleton<SoundManager>.Instance.PlaySound(SoundID.bgm_battle_win);
			BattleResultUI ui = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.BattleResultUI) as BattleResultUI;
			ui.ShowBattleWin(mIsCardLevelup, null, getGold, getExp);
			ui.SetWorldConquestResult(point, medal);
		} else {
			WorldBattleResultUI ui = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.WorldBattleResultUI) as WorldBattleResultUI;
			ui.Set_Result(S_WorldConquest.ResultType.LOSE, point, medal);
		}
	}
	#endregion
	
	#region [ Extra Effect - Update : Special_Campaign, Campaign ]
	/// <summary>
	/// Rebuilds CampaignBuffList and applies each buff to allies only. Campaign modes take the
	/// adventure's current buffs. Other modes scan buff types 1–10 and apply the first table entry
	/// of each type that the user owns.
	/// </summary>
	private void Update_CampaignBuff() {
		CampaignBuffList.Clear();
		if (TempValue.CurrBattleType == BattleType.CAMPAIGN || TempValue.CurrBattleType == BattleType.SPECIAL_CAMPAIGN) {
			for (int i = 0; i < MonoSingleton<AdventureManager>.Instance.CampaignBuffList.Count; ++i) {
				CampaignBuffInfo buff = MonoSingleton<AdventureManager>.Instance.CampaignBuffList[i];
				SubSkillType type = (SubSkillType)buff.category;
				
				CampaignBuffList.Add(buff);
				var iter = cardList.Values.GetEnumerator();
				while (iter.MoveNext()) {
					var card = iter.Current;
					if (card.IsEnemy)
						continue;
					card.SetCamapaignBuff(type, buff.value);
				}
			}
		} else {
			for (int i = 1; i <= 10; ++i) {
				var list = CampaignBuffTable.GetCampaignBuffList((CampaignBuffType)i);
				if (list == null)
					continue;
				
				for (int j = 0; j < list.Count; ++j) {
					var buff = list[j];
					if (MonoSingleton<UserInfo>.Instance.CampaignBuffList.ContainsKey(buff.index)) {
						CampaignBuffList.Add(buff);
						var iter = cardList.Values.GetEnumerator();
						while (iter.MoveNext()) {
							var card = iter.Current;
							if (card.IsEnemy)
								continue;
							card.SetCamapaignBuff((SubSkillType)buff.category, buff.value);
						}
						// Only one owned buff per type is applied; the break stops the scan of
						// that type's list.
						break;
					}
				}
			}
		}
		
		mBattleUI.ShowCampaignBuff();
	}
	#endregion

	#region [ Extra Effect - Update : Empire_Conquest ]
	// 우호도 버프
	private void Update_FriendlyBuff() {
		// Friendship with the helper's owner maps to a buff value. That value is applied to every
		// ally, and the UI receives it even when it is 0.
		if (MonoSingleton<UserInfo>.Instance.ECInfo.HelperFriend == null)
			return;
		int value = 0;
		S_FriendInfo info = MonoSingleton<UserInfo>.Instance.GetFriend(MonoSingleton<UserInfo>.Instance.ECInfo.HelperFriend.owner_uid);
		if (info != null)
			value = ECFriendshipTable.GetECFriendshipValue(info.iFriendly);
		if (value > 0) {
			var iter = cardList.Values.GetEnumerator();
			while (iter.MoveNext()) {
				var card = iter.Current;
				if (card.IsEnemy)
					continue;
				card.SetFriendlyBuff = value;
			}
		}
		
		mBattleUI.Set_FriendlyBuff(value);
	}
	
	// 성향 버프
	private void Update_TraitBuff(bool isEnemy) {
		// The trait applies to allies in empire conquest and to enemies in abyss tower, as chosen
		// by Update_ExtraEffect; a sub_skill_index of 0 means no trait effect.
		if (mTraitInfo == null)
			return;
		if (mTraitInfo.sub_skill_index == 0)
			return;
		
		var iter = cardList.Values.GetEnumerator();
		while (iter.MoveNext()) {
			var card = iter.Current;
			if (card.IsEnemy != isEnemy)
				continue;
			
			card.SetEmpireConquestTrait(mTraitInfo.sub_skill_index, mTraitInfo.sub_value);
		}
	}
	#endregion
	
	#region [ Extra Effect - Update : Leader_Skill ]
	/// <summary>
	/// Leaders are the cards at key 0 and key 5. On retry the enemy leader is skipped because
	/// enemies keep their effects. In empire conquest, the helper at key 4 also applies its leader
	/// skill.
	/// </summary>
	private void Update_LeaderSkill(bool isRetry = false) {
		if (cardList.ContainsKey(0)) {
			var card = cardList[0];
			Apply_LeaderSkill(card.GetUserCardInfo, card.IsEnemy, card.Key);
		}
		
		if (!isRetry) {
			if (cardList.ContainsKey(5)) {
				var card = cardList[5];
				Apply_LeaderSkill(card.GetUserCardInfo, card.IsEnemy, card.Key);
			}
		}		
		
		if (TempValue.CurrBattleType == BattleType.EMPIRE_CONQUEST) {
			if (cardList.ContainsKey(4)) {
				var card = cardList[4];
				Apply_LeaderSkill(card.GetUserCardInfo, card.IsEnemy, card.Key);
			}
		}
	}
	
	/// <summary>
	/// Applies every sub-effect of each LEADER skill among the card's three skills to the units
	/// that match the skill's target type. Sides are judged from the leader's side.
	/// </summary>
	private void Apply_LeaderSkill(UserCardInfo leaderInfo, bool isEnemy, int leaderKey) {
		for (int i = 0; i < 3; ++i) {
			int skillIndex = leaderInfo.SkillIndex[i];
			SkillInfo skillInfo = SkillTable.GetSkillInfo(skillIndex);
			if (skillInfo == null)
				continue;
			
			if (skillInfo.skill_type != SkillInfo.SkillType.LEADER)
				continue;
			
			for (int k = 0; k < 3; ++k) {
				SkillSubInfo subInfo = SkillSubTable.GetSkillSubInfo(skillInfo.subEffectInfo[k].link_index);
				if (subInfo == null)
					continue;
				
				var iter = cardList.Values.GetEnumerator();
				while (iter.MoveNext()) {
					var card = iter.Current;
					
					// Target filter: SELF means only the leader, PARTY means the leader's side,
					// PARTY_ONLY means that side except the leader, and ENEMY means the other
					// side.
					if (skillInfo.target_type == SkillInfo.TargetType.SELF && card.Key != leaderKey)
						continue;
					
					if (skillInfo.target_type == SkillInfo.TargetType.PARTY && card.IsEnemy != isEnemy)
						continue;
					
					if (skillInfo.target_type == SkillInfo.TargetType.PARTY_ONLY && (card.IsEnemy != isEnemy || card.Key == leaderKey))
						continue;
					
					if (skillInfo.target_type == SkillInfo.TargetType.ENEMY && card.IsEnemy == isEnemy)
						continue;
					
					card.SetLeaderBuff((SubSkillType)subInfo.sub_type, skillInfo.subEffectInfo[k].value);
				}
			}
		}
	}
	#endregion

	#region [ Extra Effect - Update : Set Effect ]
	/// <summary>
	/// Counts cards per original_index on each side and passes the counts to Apply_SetEffect for
	/// the sides requested.
	/// </summary>
	private void Update_SetEffect(bool isAlly, bool isEnemy) {
		Dictionary<int, int> allyOSList = new Dictionary<int, int>();
		Dictionary<int, int> enemyOSList = new Dictionary<int, int>();
		
		var iter = cardList.Values.GetEnumerator();
		while (iter.MoveNext()) {
			var card = iter.Current;
			var cardInfo = card.GetUserCardInfo;
			int originalIndex = cardInfo.GetCardInfo.original_index;
			
			var osList = card.IsEnemy == false ? allyOSList : enemyOSList;
			if (osList.ContainsKey(originalIndex))
				osList[originalIndex]++;
			else
				osList.Add(originalIndex, 1);
		}
		
		if (isAlly) Apply_SetEffect(false, allyOSList);
		if (isEnemy) Apply_SetEffect(true, enemyOSList);
	}
	
	/// <summary>
	/// Only the most frequent original_index on a side gets the set effect, and on equal counts the
	/// first one enumerated wins. For example, three allies sharing one index look up (index, 3);
	/// if the table has no entry, nothing applies.
	/// </summary>
	private void Apply_SetEffect(bool isEnemy, Dictionary<int, int> osList) {
		int maxOSIndex = 0;
		int maxCount = 0;
		
		var iter1 = osList.GetEnumerator();
		while (iter1.MoveNext()) {
			if (iter1.Current.Value > maxCount) {
				maxOSIndex = iter1.Current.Key;
				maxCount = iter1.Current.Value;
			}
		}
		
		var originalInfo = CardOriginalEffectTable.GetOriginalEffect(maxOSIndex, maxCount);
		if (originalInfo == null)
			return;
		
		var iter2 = cardList.Values.GetEnumerator();
		while (iter2.MoveNext()) {
			var card = iter2.Current;
			if (card.IsEnemy != isEnemy)
				continue;
			if (card.GetUserCardInfo.GetCardInfo.original_index != maxOSIndex)
				continue;
			
			iter2.Current.SetOSEffect(originalInfo.effect_type, originalInfo.effect_value);
		}
	}
	#endregion
	
	#region [ Update Passive Skill ]
	/// <summary>
	/// Rebuilds every unit's passive lists from scratch, so it must run again whenever units join
	/// or leave cardList (loads, deaths, revives).
	/// </summary>
	public void Update_PassiveSkill() {
		// 패시브 리스트 초기화
		var iter = cardList.Values.GetEnumerator();
		while (iter.MoveNext()) {
			var card = iter.Current;
			card.GetPassiveList.Clear();
			card.GetPassiveExceptionList.Clear();
		}
		
		// 패시브 리스트 채우기
		var iter2 = cardList.Values.GetEnumerator();
		while (iter2.MoveNext()) {
			var card = iter2.Current;
			for (int j = 0; j < 3; ++j) {
				int skillIndex = card.GetUserCardInfo.SkillIndex[j];
				SkillInfo skillInfo = SkillTable.GetSkillInfo(skillIndex);
				if (skillInfo == null)
					continue;
				
				if (skillInfo.skill_type != SkillInfo.SkillType.PASSIVE)
					continue;
				
				for (int k = 0; k < 3; ++k) {
					SkillInfo.SubEffectInfo subEffectInfo = skillInfo.subEffectInfo[k];
					SkillSubInfo subInfo = SkillSubTable.GetSkillSubInfo(subEffectInfo.link_index);
					if (subInfo == null)
						continue;
					
					// SELF passives, and exception passives whose sub value is 7, are registered
					// only on their owner; others go to every unit that matches the target type.
					if (skillInfo.target_type == SkillInfo.TargetType.SELF
						|| (subInfo.sub_type == (int)SubSkillType.ePassive_Exception && subInfo.value == 7)) {
						card.SetPassive(card, skillInfo, subInfo, subEffectInfo);
					} else {
						var iter3 = cardList.Values.GetEnumerator();
						while (iter3.MoveNext()) {
							var targetCard = iter3.Current;
							
							if (skillInfo.target_type == SkillInfo.TargetType.PARTY && targetCard.IsEnemy != card.IsEnemy)
								continue;
							
							if (skillInfo.target_type == SkillInfo.TargetType.PARTY_ONLY && (targetCard.IsEnemy != card.IsEnemy || targetCard.Key == card.Key))
								continue;
							
							if (skillInfo.target_type == SkillInfo.TargetType.ENEMY && targetCard.IsEnemy == card.IsEnemy)
								continue;
							
							targetCard.SetPassive(card, skillInfo, subInfo, subEffectInfo);
						}
					}
				}
			}
		}
	}
	#endregion
	
	#region [ Battle Logic 1 - Attack ]
	/// <summary>
	/// Resolves one hit from attacker on target and returns whether it was a critical. The
	/// immediate sub-skill data added at the start is cleared at the end, so it only affects this
	/// call.
	/// </summary>
	public bool Attack(BattleCard attacker, BattleCard target, SkillInfo skillInfo, int skillLevel, int shadowAttack = 0, int OPTION = 0) {
		bool critical = false;
		// isCheckSubSkill runs the skill's sub-effects after damage; isAddImmediately loads the
		// skill's immediate data; isVampire skips randomisation, miss, critical and defence;
		// isImmotal skips counter-attack registration.
		bool isCheckSubSkill = (OPTION & CHECK_SUBEFFECT) != 0;
		bool isAddImmediately = (OPTION & ADD_IMMEDIATELY_EFFECT) != 0;
		bool isVampire = (OPTION & VAMPIRE) != 0;
		bool isImmotal = (OPTION & IMMOTAL) != 0;
		PlaySkillSound(attacker, skillInfo);
		
		if (isAddImmediately)
			attacker.AddImmediatelySubData(skillInfo, skillLevel);
		
		// Only hits made by the real turn owner can provoke counter-attacks; extra actions and
		// immortal follow-ups do not.
		if (mSaveCurrTurn != null && attacker.Key == mSaveCurrTurn.Key && !isImmotal) {
			CheckCountAttack(attacker, target);
		}
		
		// An invincible target takes no damage, sub-effects or debuffs, but the damaged-passive
		// check below still runs.
		bool isInvincible = CheckInvincibility(target, true);
		if (!isInvincible) {
			isInvincible = target.HasSubEffect(SubSkillType.eDamageImmune);
			if (isInvincible) {
				target.DamageProcess(DamageType.eImmune, 0, false);
			} else {
				DamageType damageType = DamageType.eNormal;
				double skillDmg = skillInfo.GetSkillDamage(attacker, target, skillLevel);
				// shadowAttack is a percent of the skill damage; for example, 60 scales it by 0.6.
				if (shadowAttack > 0)
					skillDmg *= shadowAttack * 0.01;
				
				if (!isVampire) {
					float rand = UnityEngine.Random.Range(0.85f, 1.15f);		// 데미지 보정 (기본 * [0.85 ~ 1.15] )
					skillDmg = skillDmg * rand;
					
					SubSkillData subData;
					if (attacker.GetSubSkillData_BestRate(SubSkillType.eBlindness, out subData)) {// 실명 체크
						damageType = DamageType.eMiss;
						skillDmg *= 0.5;
					} else if (target.GetSubSkillData_BestRate(SubSkillType.eIncreaseEvasion, out subData)) { // 회피율 UP 체크
						damageType = DamageType.eMiss;
						skillDmg *= 0.5;
					}
					
					if (damageType != DamageType.eMiss) {  // 크리티컬 체크(실명 셋일때는 체크 안함)
						critical = CheckCritical(attacker, target);
						if (critical) {
							damageType = DamageType.eCritical;
							float criticalDamage = attacker.GetTotalStatValue(SubSkillType.eCriticalDamage);
							// Example: a critical damage stat of 150 multiplies the damage by 1.5.
							skillDmg *= criticalDamage * 0.01;
						}
					}
				}

				bool isIgnoreDefence = false;
				double finalDamage = skillDmg;
				// The vampire path sends the raw skill damage on without defence or add/reduce
				// modifiers.
				if (!isVampire) {
					ResultDamageData calcResult = CalcResultDamage(critical, skillDmg, attacker, target, skillInfo);
					isIgnoreDefence = calcResult.isIgnoreDefence;
					finalDamage = calcResult.damage;
				}
				
				// A guard redirects the whole hit to the guard's caster, so vampiric heal and
				// reflection are measured against the guarder's damage. A guard-heal may follow.
				SubSkillData guardData = target.GetSkillBuffData(true, SubSkillType.eGuard);
				if (guardData != null) {
					BattleCard guarder = null;
					if (MonoSingleton<BattleManager>.Instance.GetCardList.TryGetValue(guardData.caster, out guarder) == true) {
						int guardRealDamage = guarder.DamageProcess(damageType, (int)finalDamage, true);
						if (guardRealDamage > 0) {
							CheckVampiric(guardRealDamage, attacker); // 가한 데미지의 비례해서 회복 (손실없음!)
							CheckReflect(guardRealDamage, attacker, guarder, isIgnoreDefence); // 가한 데미지의 비례해서
						}
						CheckGuardHeal(guarder, guardData);
					}
				} else {
					// Vampiric heal and reflection only trigger when DamageProcess reports damage
					// above zero.
					int realDamage = target.DamageProcess(damageType, (int)finalDamage);
					if (realDamage > 0) {
						CheckVampiric(realDamage, attacker);
						CheckReflect(realDamage, attacker, target, isIgnoreDefence);
					}
				}
			}
			
			// 서브 스킬 체크
			if (isCheckSubSkill)
				CheckAllSubSkill(attacker, target, skillInfo, skillLevel, critical, true);
			
			// 디버프 공격 체크
			CheckDebuffAttack(attacker, target, skillInfo, critical);
		}
		
		CheckDamagedPassive(attacker, target);
		attacker.GetImmediatelySubList.Clear();
		
		// The critical flag stays on the attacker, and the camera shakes once per critical hit.
		if (critical) {
			attacker.IsCritical = critical;
			CameraShakeAction();
		}
		
		return critical;
	}
	
	/// <summary>
	/// Shakes the battle camera by power on every axis for half a second.
	/// </summary>
	private void CameraShakeAction(float power = 0.1f) {
		Hashtable args = new Hashtable();
		args.Add("amount", Vector3.one * power);
		args.Add("time", 0.5f);
		iTween.ShakePosition(camBattle.gameObject, args);
	}
	
	/// <summary>
	/// Bosses play no hit sound here. Other units use the skill's own sound, or a hit sound chosen
	/// by army type when the skill has none.
	/// </summary>
	private void PlaySkillSound(BattleCard attacker, SkillInfo skillInfo) {
		if (attacker.IsBoss == false) {
			if (skillInfo.link_sound_index > 0) {
				MonoSingleton<SoundManager>.Instance.PlaySound(skillInfo.link_sound_index);
			} else {
				var armyType = (ArmyType)attacker.GetUserCardInfo.GetCardInfo.army_index;
				if (armyType == ArmyType.Foot)
					MonoSingleton<SoundManager>.Instance.PlaySound(SoundID.eff_battle_hit_infantry);
				else if (armyType == ArmyType.Horse)
					MonoSingleton<SoundManager>.Instance.PlaySound(SoundID.eff_battle_hit_cavalry);
				else if (armyType == ArmyType.Archer)
					MonoSingleton<SoundManager>.Instance.PlaySound(SoundID.eff_battle_hit_archer);
				else if (armyType == ArmyType.Cannon)
					MonoSingleton<SoundManager>.Instance.PlaySound(SoundID.eff_battle_hit_artillery);
			}
		}
	}
	
	/* 무적 체크 => 있을시, invincibility subeffect 소모한다 */
	public bool CheckInvincibility(BattleCard target, bool isShowSkillName) {
		// An invincible target also wakes up from sleep, and its HUD and sub-state are refreshed
		// immediately.
		SubSkillData data;
		if (target.GetSubSkillData_BestRate(SubSkillType.eInvincibility, out data, isShowSkillName)) {
			if (target.HasSubEffect(SubSkillType.eSleep)) { // 수면 해제
				target.DeleteSubSkill(false, SubSkillType.eSleep);
				target.HudItem.Update_SubSkill();
				target.Check_SubState();
			}
			
			target.Tween(BattleTweenType.eDamaged);
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Registers the target as a counter-attacker at most once per turn, and only if it holds
	/// eCountAttack.
	/// </summary>
	private void CheckCountAttack(BattleCard attacker, BattleCard target) {
		if(mCountAttackers.Contains(target)) return;
		
		if (target.HasSubEffect(SubSkillType.eCountAttack))
			mCountAttackers.Add(target);
	}
	
	/// <summary>
	/// Adds the critical stat, conditional immediate bonuses and a hide bonus, caps the sum at
	/// MAX_CRITICAL_RATE, then subtracts the target's critical-rate-down and rolls. For example,
	/// 120 capped to 100 minus 30 gives 70.
	/// </summary>
	private bool CheckCritical(BattleCard attacker, BattleCard target) {
		int cri = attacker.GetTotalStatValue(SubSkillType.eCriticalRate);

		// 즉발 데이터에 들어있는 치명타 증가
		SubSkillData data = attacker.GetImmediatelySubData(SubSkillType.eAddCritical);
		// The immediate bonus applies unconditionally when its sub value is 0; otherwise it
		// applies only while the target carries the debuff whose type equals that value.
		if (data != null) {
			if (data.subInfo == null || data.subInfo.value == 0) {
				cri += data.rate;
			} else if (data.subInfo != null && target.GetSkillDebuffList.ContainsKey((SubSkillType)data.subInfo.value)) {
				cri += data.rate;
			}
		}

		// 즉발 데이터에 들어있는 치명타 증가 (병종가)
		data = attacker.GetImmediatelySubData(SubSkillType.eAddCritical_Enemy_ArmyType_IM);
		if (data != null) {
			var armyType = target.GetUserCardInfo.GetCardInfo.army_index;
			if (data.subInfo != null && data.subInfo.value == armyType) {
				cri += data.value;
			}
		}
		
		// A hide entry with sub value 5 adds its value to the critical rate.
		data = attacker.GetBestSubSkillData(SubSkillType.eHide, true);
		if (data != null && data.subInfo != null && data.subInfo.value == 5) {
			cri += data.value;
		}
		
		int criDown = target.GetSubSkillData(SubSkillType.eCriticalRateDown, true).value;
		int position = Mathf.Min(cri, MAX_CRITICAL_RATE) - criDown;
		return Utility.Random(position);
	}

	/// <summary>
	/// Computes damage × C/(C + defence) × (1 + (add − reduce)/100) × multiply, where C is
	/// DEFENCE_CONST, and clamps the result at 0. For example, add 30 and reduce 10 give a factor
	/// of 1.2.
	/// </summary>
	private ResultDamageData CalcResultDamage(bool isCritical, double attackValue, BattleCard attacker, BattleCard target, SkillInfo skillInfo) {
		int defence = 0;
		bool isIgnoreDefence = true;
		SubSkillData data = attacker.GetImmediatelySubData(SubSkillType.eIgnoreDefence);
		// Defence is ignored only when the immediate eIgnoreDefence data exists and its rate roll
		// succeeds; in that case isIgnoreDefence reports true.
		if (data == null || !Utility.Random(data.rate)) {
			defence = GetDefence(attacker, target);
			isIgnoreDefence = false;
		}
		
		// Example: if DEFENCE_CONST were 1000 and defence 500, the damage would keep 1000/1500 ≈
		// 67%.
		double defenceRate = (double)DamageOperationTable.DEFENCE_CONST / (DamageOperationTable.DEFENCE_CONST + defence);
		double damage = attackValue * defenceRate;
		double addDamage = AddDamageCheck(attacker, target, skillInfo, isCritical);
		double subDamage = ReduceDamageCheck(attacker, target, isCritical);
		double multiply = MultiplyDamageCheck(attacker, target, skillInfo, isCritical, isIgnoreDefence);
		damage *= 1 + (addDamage - subDamage) * 0.01;
		damage *= multiply;

		return new ResultDamageData() {
			damage = damage < 0 ? 0 : damage,
			isIgnoreDefence = isIgnoreDefence
		};
	}
	
	// 방어 수치 리턴
	private int GetDefence(BattleCard attacker, BattleCard target) {
		// hide 필드 체크 => 중갑병 체크
		SubSkillData data = attacker.GetBestSubSkillData(SubSkillType.eHide, true);
		// A hide entry with sub value 71 can zero the defence through its value roll.
		// isIgnoreDefence stays false in that case.
		if (data != null && data.subInfo != null && data.subInfo.value == 71 && Utility.Random(data.value))
			return 0; // 방어력 무시
		
		int def = target.GetTotalStatValue(SubSkillType.eDef);
		return def;
	}

	// 데미지 증가 체크
	private int AddDamageCheck(BattleCard attacker, BattleCard target, SkillInfo skillInfo, bool isCritical) {
		// Sums percent bonuses for the attack. All of them are added, and CalcResultDamage
		// subtracts ReduceDamageCheck's total from this sum.
		int damage = 0;
		SubSkillData data = null;
		List<SubSkillData> list = null;
		if (isCritical) {
			damage += attacker.GetSubSkillData(SubSkillType.eAddDamage_Critical, true).value;	// 치명타 추가 데미지
			
			data = attacker.GetImmediatelySubData(SubSkillType.eAddDamage_Critical_IM);			// 치명타 추가 데미지 즉발 체크
			if (data != null) {
				damage += data.value;
			}
		}
		
		// Skill indices below 10 are the base-skill range, the same test MultiplyDamageCheck and
		// CheckDebuffAttack use.
		if (skillInfo.index < 10)
			damage += attacker.GetSubSkillData(SubSkillType.eAddDamage_Normal, true).value;		// 일반 추가 데미지
		
		data = attacker.GetImmediatelySubData(SubSkillType.eAddDamage);						// 공격 외 즉발 데미지 서브스킬 체크
		if (data != null) {
			// The immediate bonus is rolled at its rate. It applies when its sub value is 0, or
			// when the target carries the debuff type named by that value.
			if (data.subInfo == null || data.subInfo.value == 0 ||
				(data.subInfo != null && data.subInfo.value > 0 && target.GetSkillDebuffList.ContainsKey((SubSkillType)data.subInfo.value)) ) {
				if (Utility.Random(data.rate)) {
					damage += data.value;
				}
			}
		}
		
		list = attacker.GetSubSkillList(SubSkillType.eAddDamage_Debuff);
		if (list.Count > 0) {
			for (int i = 0; i < list.Count; ++i) {
				if (target.GetSkillDebuffList.ContainsKey((SubSkillType)list[i].subInfo.value)) {
					damage += list[i].value;	// 특정 디버프 추가 데미지
				}
			}
		}
		
		damage += AddDamageListCheck(SubSkillType.eAddDamage_My_Gender, attacker, attacker.GetUserCardInfo.GetCardInfo.sex);			// 특정 성별 추가 데미지
		damage += AddDamageListCheck(SubSkillType.eAddDamage_My_Original, attacker, attacker.GetUserCardInfo.GetCardInfo.original_index);	// 특정 계보 추가 데미지
		damage += AddDamageListCheck(SubSkillType.eAddDamage_My_ArmyType, attacker, attacker.GetUserCardInfo.GetCardInfo.army_index);		// 특정 병종 추가 데미지
		
		// Army-type bonuses compare the sub value with the target's army_index.
		int armyType = target.GetUserCardInfo.GetCardInfo.army_index;
		list = attacker.GetSubSkillList(SubSkillType.eAddDamage_Enemy_ArmyType);			// 특정 병종에 추가 데미지
		if (list.Count > 0) {
			for (int i = 0; i < list.Count; ++i) {
				SubSkillData currData = list[i];
				if (currData.subInfo != null && currData.subInfo.value == armyType) {
					damage += currData.value;
					currData.ShowSubEffectName();
				}
			}
		}
		
		data = attacker.GetImmediatelySubData(SubSkillType.eAddDamage_Enemy_ArmyType_IM);	// 즉발 데미지 서브스킬 체크
		if (data != null && data.subInfo != null && data.subInfo.value == armyType) {
			damage += data.value;
		}

		return damage;
	}
	
	/// <summary>
	/// Adds the value of every entry of type whose sub value equals checkValue. AddDamageCheck uses
	/// it to match the attacker's own sex, original index and army.
	/// </summary>
	private int AddDamageListCheck(SubSkillType type, BattleCard unit, int checkValue) {
		int damage = 0;
		var list = unit.GetSubSkillList(type);
		if (list.Count > 0) {
			for (int i = 0; i < list.Count; ++i) {
				if (list[i].subInfo.value == checkValue) {
					damage += list[i].value;
				}
			}
		}
		return damage;
	}

	// 데미지 감소
	private int ReduceDamageCheck(BattleCard attacker, BattleCard target, bool isCritical) {
		// Sums the target's percent reductions against this attacker. A large enough total makes
		// CalcResultDamage clamp the damage to 0.
		SubSkillData data = null;
		List<SubSkillData> list = null;
		int damage = 0;
		damage += target.GetSubSkillData(SubSkillType.eReduceDamage, true).value;
		damage += target.GetSubSkillData(SubSkillType.eCurse, true).value;
		
		list = target.GetSubSkillList(SubSkillType.eReduceDamage_Enemy_ArmyType);
		if (list.Count > 0) {
			var armyType = attacker.GetUserCardInfo.GetCardInfo.army_index;
		
			for (int i = 0; i < list.Count; ++i) {
				data = list[i];
				if (data.subInfo != null && data.subInfo.value == armyType) {
					damage += data.value;
					data.ShowSubEffectName();
				}
			}
		}
		
		// Entries in the target's active passive list of type eAddDamage_Original count toward the
		// reduction when they match the attacker's original_index.
		if (target.GetActivePassiveList.TryGetValue(SubSkillType.eAddDamage_Original, out list)) {
			for (int i = 0; i < list.Count; ++i) {
				data = list[i];
				if (data.subInfo.value == attacker.GetUserCardInfo.GetCardInfo.original_index) {
					damage += data.value;
					data.ShowSubEffectName();
				}
			}
		}
		
		list = target.GetSubSkillList(SubSkillType.eSuffer_AddDamage_My_Gender);
		if (list.Count > 0) {
			int MyGender = target.GetUserCardInfo.GetCardInfo.sex;
			for (int i = 0; i < list.Count; ++i) {
				if (list[i].subInfo.value == MyGender) {
					damage += list[i].value;
				}
			}
		}
		
		// Each entry's remainTurn is read as a 1-based skill slot; its value applies only while
		// that slot is on cooldown and the attacker's sex matches.
		list = target.GetSubSkillList(SubSkillType.eReduceDamage_Cooltime_Gender);
		if (list.Count > 0) {
			int gender = attacker.GetUserCardInfo.GetCardInfo.sex;
			for (int i = 0; i < list.Count; ++i) {
				data = list[i];
				if (target.SkillCoolDown[data.remainTurn - 1] > 0 && list[i].subInfo.value == gender) {
					damage += list[i].value;
				}
			}
		}
		
		// 특정 카드 이펙트 경감 (가드)
		SubSkillData guardData = target.GetSkillBuffData(true, SubSkillType.eGuard);
		// A guard whose sub value is 25 adds its value to the reduction while its caster is alive
		// in cardList.
		BattleCard caster = null;
		if (guardData != null && MonoSingleton<BattleManager>.Instance.GetCardList.TryGetValue(guardData.caster, out caster) == true) {
			if (guardData.subInfo.value == 25)
				damage += guardData.value;
		}
		
		// 치명타와 관련
		if (isCritical) {
			// 치명타 데미지 경감
			data = target.GetBestSubSkillData(SubSkillType.eCriticalDamageDown, true);
			if (data != null) {
				damage += data.value;
			}
		}
		
		// 특정 성에 대한 데미지
		data = target.GetBestSubSkillData(SubSkillType.eReduceDamage_Enemy_Gender, false);
		if (data != null && data.subInfo != null && data.subInfo.value == attacker.GetUserCardInfo.GetCardInfo.sex) {
			data.ShowSubEffectName();
			damage += data.value;
		}
		
		return damage;
	}

	// 최종 수치에 곱해지는 struct들 체크
	private double MultiplyDamageCheck(BattleCard attacker, BattleCard target, SkillInfo skillInfo, bool isCritical, bool isIgnoreDefence) {
		// Multiplies independent factors together. Each sub value is a percent, so 150 contributes
		// ×1.5 and 50 contributes ×0.5. The compatibility factor between the two cards is always
		// included.
		double multiply = 1;
		multiply *= DamageOperationTable.GetCompatibility_Damage(attacker, target);

		// 베이스 스킬일때 체크
		List<SubSkillData> list;
		if (skillInfo.index < 10) {
			if ((list = attacker.GetSubSkillList(SubSkillType.eMultiplyDamage_Normal_Debuff)).Count > 0) {
				for (int i = 0, iMax = list.Count; i < iMax; ++i) {
					SubSkillData data = list[i];
					if (data.subInfo == null)
						continue;
					// A sub value of 0 applies to every base attack; otherwise the target must
					// carry that effect type.
					if (data.subInfo.value == 0 || target.HasSubEffect((SubSkillType)data.subInfo.value)) {
						multiply *= data.value * 0.01;
						data.ShowSubEffectName();
					}
				}
			}
		}
		
		// 특정 조건에 대한 즉발 서브 스킬 체크
		SubSkillData subData = null;
		if (!isCritical) {
			subData = attacker.GetImmediatelySubData(SubSkillType.eMultiplyDamage_NoCritical);		// 크리티컬이 아닐때
			if (subData != null && Utility.Random(subData.rate)) {
				multiply *= subData.value * 0.01;
			}
		}
		
		subData = attacker.GetImmediatelySubData(SubSkillType.eMultiplyDamage_Debuff);			// 특정 디버프가 존재할때
		if (subData != null && subData.subInfo != null) {
			if (target.GetSkillDebuffList.ContainsKey((SubSkillType)subData.subInfo.value)) {
				multiply *= subData.value * 0.01;
			}
		}
		
		subData = attacker.GetImmediatelySubData(SubSkillType.eMultiplyDamage_Enemy_ArmyType);	// 특정 병종에게 공격할때
		if (subData != null && subData.subInfo != null) {
			var armyType = target.GetUserCardInfo.GetCardInfo.army_index;
			if (subData.subInfo.value == armyType) {
				multiply *= subData.value * 0.01;
			}
		}
		
		subData = attacker.GetImmediatelySubData(SubSkillType.eMultiplyDamage_Enemy_Original);	// 특정 계보에게 공격할때
		if (subData != null && subData.subInfo != null) {
			var original = target.GetUserCardInfo.GetCardInfo.original_index;
			if (subData.subInfo.value == original) {
				multiply *= subData.value * 0.01;
			}
		}
		
		subData = attacker.GetImmediatelySubData(SubSkillType.eMultiplyDamage);					// 그 외
		if (subData != null && Utility.Random(subData.rate)) {
			multiply *= subData.value * 0.01;
		}
		
		// 특정 조건에 대한 즉발 서브 스킬 체크 (방어력 비율만큼 데미지 추가)
		if (isIgnoreDefence && target.GetSubSkillData_BestRate(SubSkillType.eIgnoreDefenceCount, out subData)) {
			// Example: a value of 40 leaves 60% of the damage when defence was ignored.
			multiply *= 1 - subData.value * 0.01;
		}
		
		// 특정 성에 대한 데미지
		subData = attacker.GetBestSubSkillData(SubSkillType.eMultiplyDamage_Enemy_Gender, false);
		if (subData != null && subData.subInfo != null && subData.subInfo.value == target.GetUserCardInfo.GetCardInfo.sex) {
			subData.ShowSubEffectName();
			multiply *= subData.value * 0.01;
		}
		
		// 영토전
		if (TempValue.CurrBattleType == BattleType.EMPIRE_CONQUEST && attacker.IsEnemy) {
			// Enemy attacks in empire conquest grow by the berserk multiplier.
			multiply *= mBerserkDamage;
		}

		return multiply;
	}

	/// <summary>
	/// Heals the attacker by a percent of the damage dealt, from immediate and buff sources. The
	/// party variant heals the ally (other than the attacker) with the lowest HP fraction.
	/// </summary>
	private void CheckVampiric(double damage, BattleCard attacker) {
		SubSkillData data = null;
		
		data = attacker.GetImmediatelySubData(SubSkillType.eVampiric);
		if (data != null) {
			double heal = damage * data.value * 0.01;
			SubType_Heal(attacker, (int)heal, string.Empty, false);
		}
		
		data = attacker.GetBestSubSkillData(SubSkillType.eVampiric_Buff, false);
		if (data != null) {
			double heal = damage * data.value * 0.01;
			string name = data.skillInfo == null ? string.Empty : data.skillInfo.GetSkillName;
			SubType_Heal(attacker, (int)heal, name, false);
		}

		data = attacker.GetImmediatelySubData(SubSkillType.eVampiric_Party);
		if (data != null) {
			var iter = cardList.Values.GetEnumerator();
			allyList.Clear();
			while (iter.MoveNext()) {
				var unit = iter.Current;
				if (unit.IsEnemy != attacker.IsEnemy)
					continue;
				if (unit.Key == attacker.Key)
					continue;
					
				allyList.Add(unit);
				// TargetAIPoint is reused as the HP fraction for sorting, which overwrites any AI
				// score the unit held.
				unit.TargetAIPoint = (double)unit.HP / (double)unit.Max_HP;
			}
			
			if (allyList.Count > 0) {
				allyList.Sort(delegate(BattleCard x, BattleCard y) {
					return x.TargetAIPoint.CompareTo(y.TargetAIPoint);
				});
				BattleCard target = allyList[0];
				double heal = damage * data.value * 0.01;
				SubType_Heal(target, (int)heal, string.Empty, false);
			}
		}
	}

	/// <summary>
	/// Only guards with sub value 24 heal the guarder. The heal also happens when the guarder is at
	/// 0 HP but holds an unused eImmotal.
	/// </summary>
	private void CheckGuardHeal(BattleCard guarder, SubSkillData guardData) {
		if (guardData.subInfo.value == 24) {
			bool isLive = guarder.HP > 0;
			if (!isLive && !guarder.IsImmotal) { // 불사 체킹 ( 죽는 시점에 불사가 켜져있을 경우까지 체크 )
				SubSkillData data = guarder.GetSubSkillData_BestValue(SubSkillType.eImmotal, false);
				if (data != null)
					isLive = true;
			}
			if (isLive) { // 유닛이 살아있으면 회복한다
				MonoSingleton<BattleManager>.Instance.SubType_Heal(guarder, guardData.value, string.Empty);
			}
		}
	}
	
	private void CheckReflect(double realDamage, BattleCard attacker, BattleCard target, bool isIgnoreDefence) {
		SubSkillData data;
		if (target.GetSubSkillData_BestRate(SubSkillType.eReflect, out data, false)) {
			if (data.subInfo.value == 71 && !isIgnoreDefence) // 중갑병일 경우 원거리 방어력 무시공격을 하면 무시
				return;
			// Example: 800 real damage with a 25% reflect sends 200 back to the attacker.
			double reflectDmg = realDamage * data.value * 0.01;
			attacker.DamageProcess(DamageType.eNormal, (int)reflectDmg, true, false);
			data.ShowSubEffectName();
		}
	}
	
	/// <summary>
	/// Base attacks combine eDebuffBaseAttack and eDebuffAttack entries; other skills use only
	/// eDebuffAttack. Each entry's sub value names the debuff to apply, and a successful resistance
	/// check applies it for the entry's remainTurn.
	/// </summary>
	private void CheckDebuffAttack(BattleCard attacker, BattleCard target, SkillInfo skillInfo, bool isCritical) {
		List<SubSkillData> list = null;
		List<SubSkillData> debuffList = null;
		if (skillInfo.index < 10)
			debuffList = attacker.GetSubSkillList(SubSkillType.eDebuffBaseAttack);
		if (debuffList == null)
			debuffList = attacker.GetSubSkillList(SubSkillType.eDebuffAttack);
		else {
			list = attacker.GetSubSkillList(SubSkillType.eDebuffAttack);
			debuffList.AddRange(list);
		}

		for (int i = 0, iMax = debuffList.Count; i < iMax; ++i) {
			SubSkillData data = debuffList[i];
			SkillSubInfo debuffInfo = SkillSubTable.GetSkillSubInfo((SubSkillType)data.subInfo.value, SkillSubInfo.BuffType.DEBUFF);
			// Bosses are not subject to stun, silence, muddle, sleep or blindness.
			if (target.IsBoss) {
				switch((SubSkillType)debuffInfo.sub_type) {
				case SubSkillType.eSturn:
				case SubSkillType.eSilence:
				case SubSkillType.eMuddle:
				case SubSkillType.eSleep:
				case SubSkillType.eBlindness:
					return;
				}
			}
			// On resistance the entry's name still shows, but only SUCCESS applies the debuff.
			SubEffectHitType hitType = MonoSingleton<BattleManager>.Instance.IsActiveHitSubSkill(true, data.rate, data.subInfo.value, attacker, target);
			if (hitType != SubEffectHitType.FAIL) {
				data.ShowSubEffectName();
				if (hitType == SubEffectHitType.SUCCESS) {
					target.SubSkillProcess(attacker.Key, debuffInfo, data.remainTurn, data.value, isCritical, 100);
				}
			}
		}
	}
	
	/// <summary>
	/// Runs the target's DAMAGED exception passives. Cards with group_id 1 also get a taunt attempt
	/// against the attacker, built from fixed skill data.
	/// </summary>
	private void CheckDamagedPassive(BattleCard attacker, BattleCard target) {
		List<SubSkillData> list;
		if (target.GetPassiveExceptionList.TryGetValue(SubSkillType.ePassive_Exception, out list)) {
			for (int i = 0; i < list.Count; i++) {
				if (list[i].subInfo.value == (int)PassiveExceptionType.DAMAGED) {
					MonoSingleton<SkillManager>.Instance.PassiveDamaged(attacker, target, list[i]);
				}
			}
		}
		
		if (target.GetUserCardInfo.GetCardInfo.group_id == 1) { //도발자는 도발 카운트가 만땅이면 도발 걸린다
			// 임시 데이터 생성
			SkillInfo skillInfo = SkillTable.GetSkillInfo(12);
			// The temporary taunt takes its rate and duration from that skill's third sub-effect.
			SkillInfo.SubEffectInfo SubInfo = skillInfo.subEffectInfo[2];
			SubSkillData data = new SubSkillData();
			data.skillInfo = skillInfo;
			data.rate = SubInfo.rate;
			data.remainTurn = SubInfo.duration;
			data.subInfo = SkillSubTable.GetSkillSubInfo(SubSkillType.eTaunt, SkillSubInfo.BuffType.DEBUFF);
			
			MonoSingleton<SkillManager>.Instance.PassiveDamaged(attacker, target, data);
		}
	}
	#endregion
	
	#region [ Battle Logic 2 - Buff ]
	/// <summary>
	/// Only plays the buff sound; the buff's effects come from CheckAllSubSkill.
	/// </summary>
	public void Buff(BattleCard caster, SkillInfo skillInfo) {
		if (caster.IsBoss == false) {
			if (skillInfo.link_sound_index > 0)
				MonoSingleton<SoundManager>.Instance.PlaySound(skillInfo.link_sound_index);
			else
				MonoSingleton<SoundManager>.Instance.PlaySound(SoundID.eff_battle_buff_all);
		}
	}

	/// <summary>
	/// Checks all three sub-effect slots of the skill in order.
	/// </summary>
	public void CheckAllSubSkill(BattleCard attacker, BattleCard target, SkillInfo skillInfo, int skillLevel, bool critical = false, bool isAttack = false) {
		for (int i = 0; i < 3; ++i)
			CheckSubSkill(i, skillInfo, skillLevel, attacker, target, critical, isAttack);
	}

	/// <summary>
	/// Applies one sub-effect at the skill level's value and rate. A link index of 0 or 200000
	/// means the slot is empty. Same-side targets only face immunity checks; opposing targets face
	/// boss immunity, invincibility and a hit roll.
	/// </summary>
	public bool CheckSubSkill(int num, SkillInfo skillInfo, int skillLevel, BattleCard attacker, BattleCard target, bool critical = false, bool isAttack = false) {
		SkillInfo.SubEffectInfo subEffectInfo = skillInfo.subEffectInfo[num];
		if (subEffectInfo.link_index == 0 || subEffectInfo.link_index == 200000)
			return false;
		SkillSubInfo subInfo = SkillSubTable.GetSkillSubInfo(subEffectInfo.link_index);
		if (subInfo == null)
			return false;
		int value = skillInfo.GetSubValue(num, skillLevel);
		int skillRate = skillInfo.GetSubRate(num, skillLevel);
		
		if (attacker.IsEnemy == target.IsEnemy) { // 아군 버프
			SubSkillData data = null;
			if (subInfo.buff_type == SkillSubInfo.BuffType.DEBUFF) {
				if (target.GetSubSkillData_BestRate(SubSkillType.eEffectImmune, out data, false)) {
					target.HudItem.ShowSubEffectName(true, MessageManager.GetMessage(MessageID.eState_EffectImmune));
					return false;
				} else if (target.GetSubSkillList(SubSkillType.eAbsoluteImmune).Count > 0) {
					List<SubSkillData> list = target.GetSubSkillList(SubSkillType.eAbsoluteImmune);
					for (int i = 0, iMax = list.Count; i < iMax; ++i) {
						data = list[i];
						if (data.subInfo != null && data.subInfo.value == subInfo.sub_type) {
							data.ShowSubEffectName();
							return false;
						}
					}
				}
			}
			// The skill rate is passed on here, so any chance roll for a same-side effect happens
			// inside SubSkillProcess rather than here.
			target.SubSkillProcess(attacker.Key, subInfo, subEffectInfo.duration, value, critical, skillRate);
			return true;
		} else { // 적군 버프
			if (target.IsBoss) {
				switch((SubSkillType)subInfo.sub_type) {
				case SubSkillType.eSturn:
				case SubSkillType.eSilence:
				case SubSkillType.eMuddle:
				case SubSkillType.eSleep:
				case SubSkillType.eBlindness:
					return false;
				}
			}
			// The skill name is shown for invincibility only when the call is not part of an
			// attack.
			if (CheckInvincibility(target, !isAttack))
				return false;
			
			bool isDebuff = subInfo.buff_type == SkillSubInfo.BuffType.DEBUFF;
			SubEffectHitType hitType = MonoSingleton<BattleManager>.Instance.IsActiveHitSubSkill(isDebuff, skillRate, subInfo.sub_type, attacker, target);
			if (hitType == SubEffectHitType.SUCCESS) {
				target.SubSkillProcess(attacker.Key, subInfo, subEffectInfo.duration, value, critical, 100);
				return true;
			}
		}
		
		return false;
	}

	/// <summary>
	/// Rolls the skill rate first; without resistance checking, a pass is a success. Otherwise
	/// immunity is checked, and then a second roll decides between success and resistance.
	/// </summary>
	public SubEffectHitType IsActiveHitSubSkill(bool checkRes, int skillRate, int subType, BattleCard attacker, BattleCard target) {
		SubSkillData data = null;
		if (!Utility.Random(skillRate))
			return SubEffectHitType.FAIL;
		
		if (!checkRes) {
			// 저항 체크가 없는 경우
			return SubEffectHitType.SUCCESS;
		}
		
		// Muddle ignores eEffectImmune but not a matching eAbsoluteImmune.
		if (subType != (int)SubSkillType.eMuddle && target.GetSubSkillData_BestRate(SubSkillType.eEffectImmune, out data)) {
			// 버프, 디버프 수행시 target이 effectImmune일 경우 조건(혼란 제외)
			target.HudItem.ShowSubEffectName(true, MessageManager.GetMessage(MessageID.eState_EffectImmune));
			return SubEffectHitType.FAIL;
		} else if (target.GetSubSkillList(SubSkillType.eAbsoluteImmune).Count > 0) {
			List<SubSkillData> list = target.GetSubSkillList(SubSkillType.eAbsoluteImmune);
			for (int i = 0, iMax = list.Count; i < iMax; ++i) {
				data = list[i];
				if (data.subInfo != null && data.subInfo.value == subType) {
					data.ShowSubEffectName();
					return SubEffectHitType.FAIL;
				}
			}
		}
		
		int hit = attacker.GetTotalStatValue(SubSkillType.eEffectHit);
		data = attacker.GetImmediatelySubData(SubSkillType.eAddEffectHit);
		if (data != null) {
			hit += data.value;
		}
		
		hit += DamageOperationTable.GetCompatibility_EffectHit(attacker, target);

		int res = target.GetTotalStatValue(SubSkillType.eEffectRes);
		List<SubSkillData> resList = target.GetSubSkillList(SubSkillType.eResistance_Debuff);
		for (int i = 0, iMax = resList.Count; i < iMax; ++i) {
			data = resList[i];
			if (data.subInfo != null && data.subInfo.value == subType) {
				res += data.value;
			}
		}

		if (hit > 100) hit = 100;
		if (res > 100) res = 100;
		// Both stats are capped at 100. For example, hit 30 and res 50 give min(85 + 30 − 50, 85)
		// = 65, and hit 50 with res 10 still gives 85.
		int position = Mathf.Min(MAX_EFFECT_HIT_RATE + hit - res, MAX_EFFECT_HIT_RATE);
		if (Utility.Random(position))
			return SubEffectHitType.SUCCESS;
		target.HudItem.ShowResistance();
		return SubEffectHitType.RESISTANCE;
	}

	public void SubSkillProcess(int casterKey, BattleCard card, SkillSubInfo subInfo, int value, bool isCritical = false, bool isShowHud = true) {
		// Effects with an immediate action run here; any other type only shows its buff popup when
		// it has a name and the HUD is enabled.
		switch ((SubSkillType)subInfo.sub_type) {
		case SubSkillType.eHeal:						// 회복 (퍼센트)
			SubType_Heal(card, value, string.Empty, true);
			break;

		case SubSkillType.eRevive:						// 부활
			SubType_Revive(card, value);
			break;

		case SubSkillType.eRelease:						// 디버프 해제
		case SubSkillType.eCure:						// 디버프 치료
			SubType_Dispell(card, subInfo, value, isShowHud);
			break;
		
		case SubSkillType.eIncreaseDebuffTime:			// 디버프 지속시간 증가
		case SubSkillType.eIncreaseBuffTime:				// 버프 지속시간 증가
			SubType_IncreaseBuffTime(card, subInfo, value);
			break;

		case SubSkillType.eSacrifice:					// 타겟팅됬을 때 어떤 대상액 영향을 주고(데미지) 사라진다.
			SubType_Sacrifice(casterKey, card.Key, value);
			break;

		case SubSkillType.eIncreaseCoolTime:
			SubType_IncreaseCoolTime(card, subInfo, value, isCritical);
			break;

		default:
			if (subInfo.name_id > 0 && isShowHud)
				card.HudItem.ShowBuff(subInfo, (SubSkillType)subInfo.sub_type, isCritical);
			break;
		}
	}

	/* 힐 (hp * value) */
	public void SubType_Heal(BattleCard card, int value, string skillName = "", bool isPercent = true) {
		// eNoRecovery blocks healing entirely. Otherwise the heal is value percent of Max_HP (or a
		// flat value), scaled by (1 + eDecreaseRecovery value / 100), and clamped to Max_HP. For
		// example, 20% of 5000 heals 1000.
		if (card.HasSubEffect(SubSkillType.eNoRecovery)) {
			card.HudItem.ShowSubEffectName(false, MessageManager.GetMessage(MessageID.eSkill_NoRecovery));
			return;
		}
		
		double heal = isPercent ? (card.Max_HP) * value * 0.01 : value;
		SubSkillData data = card.GetSubSkillData_BestValue(SubSkillType.eDecreaseRecovery, true);
		if (data != null) {
			heal += heal * data.value * 0.01;
		}
		card.HP += (int)heal;
		if (card.HP > card.Max_HP) card.HP = card.Max_HP;
		
		float fhp = (float)card.HP / (float)card.Max_HP;
		card.HudItem.ShowHeal((int)heal, fhp, true, skillName);
	}

	/* 부활 */
	private void SubType_Revive(BattleCard card, int value) {
		// Only queues the revive; ReviveUnitProcess performs it at the end of the turn.
		SubSkillData data = new SubSkillData();
		data.value = value;
		WaitReviveData reviveData = new WaitReviveData(card, data);
		MonoSingleton<BattleManager>.Instance.WaitReviveDataList.Add(reviveData);
	}
	
	/* 정화 */
	private void SubType_Dispell(BattleCard card, SkillSubInfo subInfo, int value, bool isShowHud) {
		// A BUFF-type dispel removes up to value debuffs; any other type removes buffs. Entries
		// are taken in the dictionary's enumeration order.
		int count = 0;
		var removeList = new List<SubSkillType>();
		var list = subInfo.buff_type == SkillSubInfo.BuffType.BUFF ? card.GetSkillDebuffList : card.GetSkillBuffList;
		var iter = list.GetEnumerator();
		while (iter.MoveNext()) {
			if (count >= value)
				break;
			removeList.Add(iter.Current.Key);
			++count;
		}
		
		// Keys are collected first because removing from a Dictionary while enumerating it throws.
		for (int i = 0; i < removeList.Count; ++i) {
			list.Remove(removeList[i]);
		}
		
		if (isShowHud)
			card.HudItem.ShowBuff(subInfo, (SubSkillType)subInfo.sub_type);
		card.HudItem.Update_SubSkill();
		card.Check_SubState();
	}

	/* 버프, 디버프 시간 증가 */
	private void SubType_IncreaseBuffTime(BattleCard card, SkillSubInfo subInfo, int value) {
		// A sub value of 0 extends every entry of the chosen list by value turns; otherwise only
		// the entry keyed by that type is extended.
		bool isDebuff = subInfo.sub_type == (int)SubSkillType.eIncreaseDebuffTime;
		var list = isDebuff ? card.GetSkillDebuffList : card.GetSkillBuffList;
		
		if (list.Count > 0) {
			bool isSuccess = false;
			
			var iter = list.GetEnumerator();
			while (iter.MoveNext()) {
				SubSkillData data = iter.Current.Value;
				if (subInfo.value != 0) {
					if (subInfo.value != (int)iter.Current.Key)
						continue;
				}
				isSuccess = true;
				data.remainTurn += value;
			}
			
			if (isSuccess)
				card.HudItem.ShowBuff(subInfo, (SubSkillType)subInfo.sub_type);
			
			// 지속시간 필드 갱신
			card.HudItem.Update_SubSkill();
		}
	}
	
	/// <summary>
	/// Public form of the duration extension used by other code. It picks the list from buffType
	/// and shows the matching increase-time popup when anything was extended.
	/// </summary>
	public void IncreaseBuffTime(BattleCard card, SkillSubInfo.BuffType buffType, int subType, int value) {
		SubSkillType type = buffType == SkillSubInfo.BuffType.BUFF ? SubSkillType.eIncreaseBuffTime : SubSkillType.eIncreaseDebuffTime;
		var list = buffType == SkillSubInfo.BuffType.BUFF ? card.GetSkillBuffList : card.GetSkillDebuffList;
		
		if (list.Count > 0) {
			bool isSuccess = false;
			
			var iter = list.GetEnumerator();
			while (iter.MoveNext()) {
				SubSkillData data = iter.Current.Value;
				if (subType != 0) {
					if (subType != (int)iter.Current.Key)
						continue;
				}
				isSuccess = true;
				data.remainTurn += value;
			}
			
			if (isSuccess) {
				SkillSubInfo subInfo = SkillSubTable.GetSkillSubInfo(type, SkillSubInfo.BuffType.NONE);
				if (subInfo != null)
					card.HudItem.ShowBuff(subInfo, type);
			}
			
			// 지속시간 필드 갱신
			card.HudItem.Update_SubSkill();
		}
	}

	/* 희생 */
	private void SubType_Sacrifice(int casterKey, int targetKey, int value) {
		// Fires only when the card is the primary target, and costs the caster value percent of
		// its current HP. For example, 3000 HP at 10 costs 300.
		if (mTargets == null || targetKey != mTargets[0].Key)
			return;
		
		BattleCard caster = null;
		if (cardList.TryGetValue(casterKey, out caster) == true) {
			int damage = (int)(caster.HP * value * 0.01);
			if (damage > 0)
				caster.DamageProcess(DamageType.eNormal, damage, true);		// 자신 HP (value * 0.01) 만큼 에 데미지
		}
	}

	/* 스킬 쿨타임 증감 */
	private void SubType_IncreaseCoolTime(BattleCard target, SkillSubInfo subInfo, int value, bool isCritical) {
		// Adjusts cooldowns of ACTIVE skills only, and skips skill index 2421. BUFF lowers
		// cooldowns (value 0 clears them) with a floor of 0. DEBUFF raises them (value 0 sets the
		// full cooldown), but skills with no cooldown are left alone.
		for (int i = 0; i < 3; ++i) {
			int index = target.GetUserCardInfo.SkillIndex[i];
			if (index == 2421)
				continue;
			
			SkillInfo skillInfo = SkillTable.GetSkillInfo(index);
			if (skillInfo != null && skillInfo.skill_type == SkillInfo.SkillType.ACTIVE) {
				if (subInfo.buff_type == SkillSubInfo.BuffType.BUFF) {
					if (value == 0) {
						target.SkillCoolDown[i] = 0; // value가 0일때는 모두 쿨타임 즉시 해제
					} else {
						target.SkillCoolDown[i] -= value;
					}
					if (target.SkillCoolDown[i] < 0)
						target.SkillCoolDown[i] = 0;
				} else if (subInfo.buff_type == SkillSubInfo.BuffType.DEBUFF) {
					int maxCool = skillInfo.GetCoolDown(target.GetUserCardInfo.SkillLevel[i]);
					if (maxCool > 0) { // 쿨타임 없는것 제외
						if (value == 0) {
							target.SkillCoolDown[i] = maxCool; // value가 0일때는 모두 쿨타임 걸리게
						} else {
							target.SkillCoolDown[i] += value;
						}
					}
				}
			}
		}
		
		target.HudItem.ShowBuff(subInfo, (SubSkillType)subInfo.sub_type, isCritical);
	}
	#endregion

	#region Start Battle : Player Select
	/// <summary>
	/// Called by the skill UI. type 0 selects the base attack and types 1–3 select skill slots. The
	/// method then marks selectable cards, or dead allies for revive skills.
	/// </summary>
	public void Select_AttackType_Manual(int type, SkillInfo skillInfo) {
		mSelectSkillType = type;
		mBattleUI.ChangeSelectAttack(type);
		// Clearing targets and every select marker first means that changing the chosen skill
		// starts the selection over.
		mTargets.Clear();
		
		for (int i = 0; i < deathAllyCardList.Count; ++i)
			deathAllyCardList[i].GetRender.GetDeath.SetSelectMode = false;
		var iter = cardList.Values.GetEnumerator();
		while (iter.MoveNext()) {
			iter.Current.SetSelectMode = false;
		}
		
		if (skillInfo.skill_type == SkillInfo.SkillType.NONE)
			return;

		if (type == 0) {
			mSelectSkillInfo = SkillTable.GetSkillInfo(mCurrTurn.GetUserCardInfo.GetCardInfo.base_skill_index);
			mSkillLevel = 1;
		} else {
			mSelectSkillInfo = SkillTable.GetSkillInfo(mCurrTurn.GetUserCardInfo.SkillIndex[type - 1]);
			mSkillLevel = mCurrTurn.GetUserCardInfo.SkillLevel[type - 1];
		}
		
		if (mSelectSkillInfo != null && mSelectSkillInfo.ai_type == SkillInfo.AIType.REVIVE) {
			mBattleState = BattleStateType.SELECT_REVIVE_TARGET;
			for (int i = 0; i < deathAllyCardList.Count; ++i)
				deathAllyCardList[i].GetRender.GetDeath.SetSelectMode = true;
		} else {
			mBattleState = BattleStateType.SELECT_TARGET;
			iter = cardList.Values.GetEnumerator();
			while (iter.MoveNext()) {
				var battleCard = iter.Current;
				
				battleCard.SetSelectMode = false;
				
				if (mSelectSkillInfo.target_type == SkillInfo.TargetType.SELF && battleCard.Key != mCurrTurn.Key)
					continue;
				
				if (mSelectSkillInfo.target_type == SkillInfo.TargetType.PARTY && battleCard.IsEnemy != mCurrTurn.IsEnemy)
					continue;
				
				if (mSelectSkillInfo.target_type == SkillInfo.TargetType.PARTY_ONLY && (battleCard.IsEnemy != mCurrTurn.IsEnemy || battleCard.Key == mCurrTurn.Key))
					continue;
				
				if (mSelectSkillInfo.target_type == SkillInfo.TargetType.ENEMY && battleCard.IsEnemy == mCurrTurn.IsEnemy)
					continue;
				
				// Hidden enemies can't be clicked, but an area skill that covers every enemy still
				// takes them.
				if (mSelectSkillInfo.target_type == SkillInfo.TargetType.ENEMY && battleCard.IsEnemy != mCurrTurn.IsEnemy && battleCard.HasSubEffect(SubSkillType.eHide)) {
					if (mSelectSkillInfo.target_count > 1) {
						int enemyCount = mSelectSkillInfo.target_type == SkillInfo.TargetType.PARTY ? mAllyCount : mSelectSkillInfo.target_type == SkillInfo.TargetType.PARTY_ONLY ? mAllyCount - 1 : mEnemyCount;
						if (mSelectSkillInfo.target_count >= enemyCount)
							mTargets.Add(battleCard);
					}
					continue;
				}
				
				iter.Current.SetSelectMode = true;
				
				// When target_count covers every candidate (all allies, all allies but the caster,
				// or all enemies), the targets are pre-filled and the clicks only choose the
				// primary.
				if (mSelectSkillInfo.target_count > 1) {
					int count = mSelectSkillInfo.target_type == SkillInfo.TargetType.PARTY ? mAllyCount : mSelectSkillInfo.target_type == SkillInfo.TargetType.PARTY_ONLY ? mAllyCount - 1 : mEnemyCount;
					if (mSelectSkillInfo.target_count >= count)
						mTargets.Add(battleCard);
				}
			}
		}
	}
	#endregion
	
	#region Start Battle : Computer Select
	/// <summary>
	/// AI skill choice: collects ready ACTIVE skills that pass their conditions, sometimes picks
	/// one at random, otherwise takes the lowest priority value. With no candidate it falls back to
	/// the base attack.
	/// </summary>
	public void Select_AttackType_Auto(BattleCard unit) {
		mSkillPriorityList.Clear();

		UserCardInfo info = unit.GetUserCardInfo;
		
		// checkHideList stays true when every opposing unit is hidden, which rules out
		// enemy-target skills.
		bool checkHideList = true;
		var iter = cardList.Values.GetEnumerator();
		while (iter.MoveNext()) {
			if (iter.Current.IsEnemy == unit.IsEnemy || iter.Current.HasSubEffect(SubSkillType.eHide))
				continue;
			checkHideList = false;
			break;
		}
		
		// A taunted, silenced or muddled unit only considers its base attack.
		if (!unit.HasSubEffect(SubSkillType.eTaunt, SubSkillType.eSilence, SubSkillType.eMuddle)) {
			for (int i = 0; i < 3; ++i) {
				SkillInfo skillInfo = SkillTable.GetSkillInfo(info.SkillIndex[i]);
				if (skillInfo == null)
					continue;

				if (skillInfo.skill_type != SkillInfo.SkillType.ACTIVE)
					continue;

				if (unit.SkillCoolDown[i] > 0)
					continue;
				
				// A PARTY_ONLY skill needs another ally, so it is skipped when its side has one
				// unit left.
				if (skillInfo.target_type == SkillInfo.TargetType.PARTY_ONLY) {
					if (unit.IsEnemy && mEnemyCount == 1)
						continue;
					if (!unit.IsEnemy && mAllyCount == 1)
						continue;
				}
				
				if (skillInfo.target_type == SkillInfo.TargetType.ENEMY && checkHideList)
					continue;
						
				if(MonoSingleton<SkillManager>.Instance.CheckSkillCondition(unit, skillInfo) == false)
					continue;
					
				SkillPriorityData data = new SkillPriorityData(skillInfo, info.SkillLevel[i], i + 1);
				mSkillPriorityList.Add(data);
			}
		}

		SkillInfo selectSkill = null;
		int skillLevel = 1;
		int skillNum = 0;

		if (mSkillPriorityList.Count > 0) {
			SkillPriorityData pData;
			if (Utility.Random(RANDOM_SELECT_SKILL_RATE)) {
				int rand = UnityEngine.Random.Range(0, mSkillPriorityList.Count);
				pData = mSkillPriorityList[rand];
			} else {
				// Equal priorities are ordered by a coin flip on each comparison, so the winner
				// among ties varies.
				mSkillPriorityList.Sort(delegate(SkillPriorityData x, SkillPriorityData y) {
					if (x.skillInfo.index == y.skillInfo.index)
						return 0;
					int result = x.skillInfo.priority.CompareTo(y.skillInfo.priority);
					if (result == 0) {
						return UnityEngine.Random.Range(0, 100).CompareTo(50);
					}
					return result;
				});
				pData = mSkillPriorityList[0];
			}
			selectSkill = pData.skillInfo;
			skillLevel = pData.skillLevel;
			skillNum = pData.skillNum;
		} else {
			selectSkill = SkillTable.GetSkillInfo(info.GetCardInfo.base_skill_index);
		}
		
		// skillNum 0 for the base attack means no cooldown is started in Select_Target.
		mSelectSkillType = skillNum;
		GetTargetAI(selectSkill, skillLevel);
	}
	#endregion
	
	#region Active Count And LookTarget
	/// <summary>
	/// Counter-attacks always use the base skill at level 1 against mCountTarget, through the boss
	/// or the normal skill player.
	/// </summary>
	public void Select_CountAttack(BattleCard unit) {
		mTargets.Clear();
		mTargets.Add(mCountTarget);
		
		mSelectSkillType = 0;
		mSelectSkillInfo = SkillTable.GetSkillInfo(unit.GetUserCardInfo.GetCardInfo.base_skill_index);
		mSkillLevel = 1;
		
		if (mCurrTurn.IsBoss) {
			MonoSingleton<BossBattleManager>.Instance.GetBossCard.PlaySkill(mCurrTurn, mTargets, mSelectSkillInfo, mSkillLevel);
		} else {
			MonoSingleton<SkillManager>.Instance.PlaySkill(mCurrTurn, mTargets, mSelectSkillInfo, mSkillLevel);
		}
	}
	
	// PassiveExceptionData를 위한 스킬 사용
	public void Select_LockInTarget(BattleCard unit) {
		// Plays the unit's stored lock-in skill against its lock-in target, taking the skill level
		// from the matching slot.
		mTargets.Clear();
		
		mTargets.Add(unit.LockInTarget);
		mSelectSkillInfo = unit.LockInSkill;
		
		for (int i = 0; i < 3; ++i) {
			if (unit.GetUserCardInfo.SkillIndex[i] == mSelectSkillInfo.index) {
				mSelectSkillType = i - 1;
				mSkillLevel = unit.GetUserCardInfo.SkillLevel[i];
				break;
			}
		}

		if (mCurrTurn.IsBoss) {
			MonoSingleton<BossBattleManager>.Instance.GetBossCard.PlaySkill(mCurrTurn, mTargets, mSelectSkillInfo, mSkillLevel);
		} else {
			MonoSingleton<SkillManager>.Instance.PlaySkill(mCurrTurn, mTargets, mSelectSkillInfo, mSkillLevel);
		}
	}
	#endregion
	
	#region [ Target_AI Logic ]
	/// <summary>
	/// AI target choice. Taunt forces the taunter unless it is hidden, and muddle picks a random
	/// visible opponent. Revive picks random dead allies; otherwise units are split into allies,
	/// visible enemies and hidden enemies before scoring.
	/// </summary>
	private void GetTargetAI(SkillInfo skillInfo, int level) {
		mTargets.Clear();
		allyList.Clear();
		enemyList.Clear();
		hideList.Clear();
		
		mSelectSkillInfo = skillInfo;
		mSkillLevel = level;
		
		SubSkillData subData = mCurrTurn.GetSkillBuffData(false, SubSkillType.eTaunt);
		if (subData != null) {
			BattleCard targetCard = cardList[subData.caster];
			if (!targetCard.HasSubEffect(SubSkillType.eHide)) {
				Select_Target(targetCard);
				return;
			}
		}
		
		if (mCurrTurn.HasSubEffect(SubSkillType.eMuddle)) {
			List<BattleCard> allList = new List<BattleCard>();
			var iter = cardList.Values.GetEnumerator();
			while (iter.MoveNext()) {
				var unit = iter.Current;
				
				if (unit.IsEnemy == mCurrTurn.IsEnemy)
					continue;
				if (unit.HasSubEffect(SubSkillType.eHide))
					continue;
				
				allList.Add(unit);
			}
			
			if (allList.Count > 0) {
				int number = UnityEngine.Random.Range(0, allList.Count);
				Select_Target(allList[number]);
				return;
			}
		}
			
		// Revive targets are drawn at random from the side's dead list, up to target_count, then
		// played through Select_ReviveTarget.
		if (mSelectSkillInfo.ai_type == SkillInfo.AIType.REVIVE) {
			if (mCurrTurn.IsEnemy) {
				for (int i = 0; i < deathEnemyCardList.Count; ++i)
					allyList.Add(deathEnemyCardList[i]);
			} else {
				for (int i = 0; i < deathAllyCardList.Count; ++i)
					allyList.Add(deathAllyCardList[i]);
			}
				
			for (int i = 0; i < mSelectSkillInfo.target_count; ++i) {
				if (allyList.Count == 0)
					break;
				int pick = UnityEngine.Random.Range(0, allyList.Count);
				mTargets.Add(allyList[pick]);
				allyList.RemoveAt(pick);
			}
			Select_ReviveTarget(null);
		} else if (mSelectSkillInfo.target_type == SkillInfo.TargetType.SELF) {
			Select_Target(mCurrTurn);
		} else {
			var iter = cardList.Values.GetEnumerator();
			while (iter.MoveNext()) {
				var unit = iter.Current;
				if (mSelectSkillInfo.target_type == SkillInfo.TargetType.PARTY_ONLY && unit.Key == mCurrTurn.Key)
					continue;
				if (unit.IsEnemy == mCurrTurn.IsEnemy)
					allyList.Add(unit);
				else {
					if (!unit.HasSubEffect(SubSkillType.eHide))
						enemyList.Add(unit);
					else
						hideList.Add(unit);
				}
			}
			
			if (mSelectSkillInfo.target_type == SkillInfo.TargetType.ENEMY) {
				// With no visible enemy the unit ends its turn animation without playing a skill.
				if (enemyList.Count == 0) {
					mCurrTurn.Tween(BattleTweenType.eTurnOff);
					return;
				}
				// Example: a 3-target skill against 2 visible and 1 hidden enemy takes all three,
				// with the burst target placed first.
				if (mSelectSkillInfo.target_count >= enemyList.Count + hideList.Count) {
					if (mBurstTarget != null && mBurstTarget.IsEnemy != mCurrTurn.IsEnemy) // BurstTarget은 아군이면 체크하지 않는다
						mTargets.Add(mBurstTarget);
					for (int i = 0; i < enemyList.Count; ++i) {
						if (mBurstTarget != null && mBurstTarget.Key == enemyList[i].Key) // 이미 들어있으면 패스
							continue;
						mTargets.Add(enemyList[i]);
					}
					for (int i = 0; i < hideList.Count; ++i) { // target_count보다 적은 Hide유닛은 추가되도록
						mTargets.Add(hideList[i]);
					}
				} else {
					GetTargetAI_Detail(false, enemyList);
				}
			} else {
				if (mSelectSkillInfo.target_count >= allyList.Count) {
					for (int i = 0; i < allyList.Count; ++i)
						mTargets.Add(allyList[i]);
				} else {
					GetTargetAI_Detail(true, allyList);
				}
			}
			Select_Target();
		}
	}
	
	/// <summary>
	/// Scores each candidate and takes the best, then fills any shortfall with random picks from
	/// what remains. The burst target scores 1000 and heal skills score the missing HP fraction.
	/// Targets the buff check rejects score −1000, and attacks sum HP, weakness, mode and condition
	/// points.
	/// </summary>
	private void GetTargetAI_Detail(bool isBuff, List<BattleCard> list) {
		for (int i = 0; i < list.Count; ++i) {
			BattleCard unit = list[i];
			if (!isBuff && mBurstTarget != null && mBurstTarget.Key == unit.Key) {
				unit.TargetAIPoint = 1000; // BurstTarget WC AI Logic
				continue;
			}
			
			// For a heal, a unit at 25% HP scores 0.75 and ranks above one at 90%, which scores
			// 0.1.
			if (isBuff && mSelectSkillInfo.ai_type == SkillInfo.AIType.HEAL) {
				unit.TargetAIPoint = 1 - ((double)unit.HP / (double)unit.Max_HP);
				continue;
			}
			
			if (MonoSingleton<SkillManager>.Instance.CheckAIPoint_Buff(unit, mSelectSkillInfo)) {
				unit.TargetAIPoint = -1000;
				continue;
			}
			
			// Attack scoring adds 500 when the skill's add-point condition holds. Enemies in
			// dungeon, abyss and hero tower battles also add points by the target's property.
			if (!isBuff) {
				int point = BattleAITable.GetHPPoint(isBuff, unit.HP, unit.Max_HP);
				point += BattleAITable.GetWeakPoint(mCurrTurn, unit);
				
				if (mCurrTurn.IsEnemy) {
					if (TempValue.CurrBattleType == BattleType.DUNGEON || TempValue.CurrBattleType == BattleType.ABYSS_TOWER || TempValue.CurrBattleType == BattleType.HERO_TOWER)
						point += BattleAITable.GetAttackTypePoint(unit.GetUserCardInfo.GetCardInfo.property);
				}
				
				if (MonoSingleton<SkillManager>.Instance.CheckAIPoint_AddPoint(unit, mSelectSkillInfo)) {
					point += 500;
				}
				
				unit.TargetAIPoint = point;
			}
		}
			
		// 기준만큼의 Target에 Select 하고 남은 수가 있으면 Random Target 결정
		list.Sort(delegate(BattleCard x, BattleCard y) {
			return y.TargetAIPoint.CompareTo(x.TargetAIPoint);
		});
		// Buff targets are always taken in score order. For attacks, a top score of 50 or more is
		// taken; below that, the RANDOM_SELECT_TARGET_RATE roll may skip it, leaving a slot for
		// the random fill.
		for (int i = 0; i < mSelectSkillInfo.target_count; ++i) {
			BattleCard currB = list[0];
			if (isBuff || currB.TargetAIPoint >= 50 || !Utility.Random(RANDOM_SELECT_TARGET_RATE)) {
				mTargets.Add(list[0]);
				list.RemoveAt(0);
			}
		}
		// Example: target_count 2 with one taken in score order leaves one slot, filled by a
		// random unit from the remaining list.
		if (mTargets.Count < mSelectSkillInfo.target_count) {
			int remainCount = mSelectSkillInfo.target_count - mTargets.Count;
			for (int i = 0; i < remainCount; ++i) {
				int pick = UnityEngine.Random.Range(0, list.Count);
				mTargets.Add(list[pick]);
				list.RemoveAt(pick);
			}
		}
	}
	#endregion
	
	#region [ Berserk ]
	/// <summary>
	/// After each empire conquest turn, checks whether the turn count reached the next trigger. If
	/// so, the berserk multiplier is raised and the next trigger is set EC_BERSERK_TURN turns
	/// later.
	/// </summary>
	private IEnumerator Berserking() {
		UpdateBerserkProgress();
		if (nextFlag <= mTurnCount) {
			// Example: with a ratio of 1.2, the first trigger gives ×1.2 and the second gives
			// ×1.44.
			mBerserkDamage = Mathf.Pow((float)DamageOperationTable.EC_BERSERK_RATIO, ++mBerserkCount);
			string msg = MessageManager.GetMessage(MessageID.eEC_Berserk_Msg);
			yield return StartCoroutine(mBattleUI.Show_Notice(msg));
			currFlag = nextFlag;
			nextFlag += DamageOperationTable.EC_BERSERK_TURN;
		}
		UpdateBerserkProgress();
	}
	
	private void UpdateBerserkProgress() {
		// Progress is the fraction of turns passed in the current stage. For example, 3 turns into
		// a 10-turn stage animates toward 0.3.
		int current = mTurnCount - currFlag;
		int total = nextFlag - currFlag;
		if (currAnimate != null)
			StopCoroutine(currAnimate);
		currAnimate = StartCoroutine(animateBerserkProgress((float)current/(float)total));
	}
	
	private IEnumerator animateBerserkProgress(float nextValue) {
		// Each frame moves the bar halfway to the goal, and the loop ends once the value equals
		// it.
		while (mBattleUI.GetBerserkProgress.value != nextValue) {
			mBattleUI.GetBerserkProgress.value = (mBattleUI.GetBerserkProgress.value + nextValue) / 2;
			yield return null;
		}
	}
	#endregion
	
	#region [ Battle Combat ]
	public BattleStateType BattleState { get { return mBattleState; } set { mBattleState = value; }}
	public List<int> GetTurnOrder { get { return mTurnOrder; } }
	public BattleCard GetCurrTurn { get { return mCurrTurn; } }
	public BattleCard GetSaveCurrTurn { get { return mSaveCurrTurn; } }
	
	public List<BattleCard> GetDeathAllyList { get { return deathAllyCardList; } }
	public List<BattleCard> GetDeathEnemyList { get { return deathEnemyCardList; } }

	public bool IsCountProcess { get { return mIsCountProcess; } }

	/// <summary>
	/// Main loop. Each pass takes the head of the turn order, runs turn-start passives and heals,
	/// and lets the unit act and waits for TURN_END. It then resolves deaths, end passives,
	/// counter-attacks, shadow tread and revives, and calls Turn_End, which either restarts the
	/// loop or ends the battle.
	/// </summary>
	private IEnumerator TurnProcess() {
		while (mBattleState == BattleStateType.TURN_START) {
			yield return StartCoroutine(Check_BossCameraEvent_CR());
			
			int key = mTurnOrder[0];
			mCurrTurn = cardList[key];
			// mSaveCurrTurn stays on the real turn owner while counter-attacks and shadow tread
			// swap mCurrTurn.
			mSaveCurrTurn = mCurrTurn;
			
			if (IsTurnRecovery) // 나잉팅게일 패시브
				mCurrTurn.HudItem.ShowSubEffectName(true, MessageManager.GetMessage(MessageID.eTurn_Recovery));
			
			IsTurnRecovery = false;
			
			// The start passives may change the state to TURN_END, which skips the action.
			yield return StartCoroutine(PassiveTurnStart());
			yield return StartCoroutine(BuffTurnStart());
			
			if (!IsNonActive() && mBattleState != BattleStateType.TURN_END) {
				Active_Turn();
				while (mBattleState != BattleStateType.TURN_END) {
					yield return null;
				}
				
				// Coordinated attacks run beyond TURN_END, so death checks wait for them.
				while (IsCoordinatedAttack) {
					yield return null;
				}
				
				yield return StartCoroutine(Check_DeathUnit());
			}
			
			// The real turn owner pays AG_CHARGE_POINT from its gauge. Turn recovery waives the
			// cost so the unit can come up again soon; if the unit dies in the follow-ups, the
			// flag is just cleared.
			if (mCurrTurn.HP > 0) {
				yield return StartCoroutine(PassiveTurnEnd(mSaveCurrTurn));
				yield return StartCoroutine(CountAttackProcess(mSaveCurrTurn));
				yield return StartCoroutine(ShadowTreadProcess(mSaveCurrTurn));
				
				if (mSaveCurrTurn.HP > 0) { // Effect 대상에서 죽을수도 있다
					if (!IsTurnRecovery)
						mSaveCurrTurn.AG -= DamageOperationTable.AG_CHARGE_POINT;
				} else {
					IsTurnRecovery = false;
				}
			}
			
			// 부활
			yield return StartCoroutine(ReviveUnitProcess());
			
			// Turn_End either sets TURN_START again or starts BattleEnd, which ends the loop.
			Turn_End();
			
			if (TempValue.CurrBattleType == BattleType.EMPIRE_CONQUEST)
				yield return StartCoroutine(Berserking());
			
			yield return new WaitForSeconds(0.2f);
		}
		
		// When the loop exits, every unit's sub-state effects are stopped.
		var iter = cardList.Values.GetEnumerator();
		while (iter.MoveNext()) {
			iter.Current.AllStop_SubStateEffect(true);
		}
	}
	
	/// <summary>
	/// Only in boss battles: a type-1 camera switches mode once the boss is at or below 40% HP, and
	/// the turn waits until any camera change finishes.
	/// </summary>
	private IEnumerator Check_BossCameraEvent_CR() {
		if (SingletonList.IsExist<BossBattleManager>()) {
			if (MonoSingleton<BossBattleManager>.Instance.GetCameraType == 1) {
				BattleCard boss = MonoSingleton<BossBattleManager>.Instance.GetBattleCard;
				float fHP = (float)boss.HP / (float)boss.Max_HP;
				
				if (fHP <= BOSS_BERSERKER_HP) {
					MonoSingleton<BossBattleManager>.Instance.ChangeCamMode();
				}
			}
			
			while (MonoSingleton<BossBattleManager>.Instance.IsCameraChanging) {
				yield return null;
			}
		}
	}
	
	/// <summary>
	/// Returns true when the current unit cannot act this turn. Inside, the flag isNonActive is
	/// true when the unit can act, and the method returns its negation.
	/// </summary>
	private bool IsNonActive() { // Battle 불가능 여부 체크
		bool isNonActive = true;
		// A stunned or sleeping unit always loses its turn.
		if (mCurrTurn.HasSubEffect(SubSkillType.eSturn, SubSkillType.eSleep)) {
			isNonActive = false;
		} else {
			bool isDontTarget = true; // 타겟하지 못하는 케이스(히드 존재)
			var iter = cardList.Values.GetEnumerator();
			while (iter.MoveNext()) {
				var unit = iter.Current;
				if (unit.IsEnemy == mCurrTurn.IsEnemy)
					continue;
				if (!unit.HasSubEffect(SubSkillType.eHide)) {
					isDontTarget = false;
					break;
				}
			}
			// With every opponent hidden, the unit can still act only if it has a ready non-enemy
			// active skill: a revive with dead allies, a self or party skill, or a party-only
			// skill with another ally alive.
			if (isDontTarget) {
				isNonActive = false;
				for (int i = 0; i < 3; ++i) {
					SkillInfo skillInfo = SkillTable.GetSkillInfo(mCurrTurn.GetUserCardInfo.SkillIndex[i]);
					if (skillInfo == null)
						continue;
					
					if (skillInfo.skill_type != SkillInfo.SkillType.ACTIVE)
						continue;
					
					if (mCurrTurn.SkillCoolDown[i] > 0)
						continue;
					
					if (skillInfo.target_type == SkillInfo.TargetType.ENEMY)
						continue;
					
					if ((skillInfo.ai_type == SkillInfo.AIType.REVIVE && deathAllyCardList.Count > 0) ||
						skillInfo.target_type == SkillInfo.TargetType.SELF ||
						skillInfo.target_type == SkillInfo.TargetType.PARTY ||
						(skillInfo.target_type == SkillInfo.TargetType.PARTY_ONLY && mAllyCount > 1)) {
						isNonActive = true;
						break;
					}
				}
			}	
		}
		
		if (!isNonActive) {
			if(mCurrTurn.LockInTarget != null) {
				mCurrTurn.LockInTarget = null;
				mCurrTurn.LockInSkill = null;
				mCurrTurn.HudItem.LockInfTarget(false, null);
			}
			
			// A skipped turn still runs the unit's start- and end-of-turn processing, and drops
			// any lock-in so a stale target isn't kept.
			mCurrTurn.StartTurnProcess();
			mCurrTurn.EndTurnProcess();
			mTargets.Clear();
		}
		
		return !isNonActive;
	}
	
	private IEnumerator PassiveTurnStart() {
		// Starts every turn-start exception passive (sub value 1) and waits until all of them have
		// brought WaitPassiveCount back to 0.
		WaitPassiveCount = 0;
		List<SubSkillData> list;
		if (mCurrTurn.GetPassiveExceptionList.TryGetValue(SubSkillType.ePassive_Exception, out list)) {
			for (int i = 0; i < list.Count; i++) {
				if (list[i].subInfo.value == 1) {
					WaitPassiveCount++;
					MonoSingleton<SkillManager>.Instance.PassiveTurnStart(mCurrTurn, list[i]);
				}
			}
		}
		while (WaitPassiveCount > 0) {
			yield return null;
		}
	}
	
	private IEnumerator BuffTurnStart() {
		// Heal-over-time: the best eHeal entry heals its percent once at the start of the unit's
		// turn.
		SubSkillData data = mCurrTurn.GetSubSkillData_BestValue(SubSkillType.eHeal, true);
		if (data != null) {
			SubType_Heal(mCurrTurn, data.value, string.Empty, true);
			yield return new WaitForSeconds(0.5f);
		}
	}
	
	public IEnumerator PassiveTurnEnd(BattleCard unit) {
		// Same pattern as PassiveTurnStart, for TURN_END and TUNR_END_SELF exception passives of
		// the given unit.
		WaitPassiveCount = 0;
		List<SubSkillData> list;
		
		if (unit.GetPassiveExceptionList.TryGetValue(SubSkillType.ePassive_Exception, out list)) {
			for (int i = 0; i < list.Count; i++) {
				PassiveExceptionType type = (PassiveExceptionType)list[i].subInfo.value;
				if(type == PassiveExceptionType.TURN_END || type == PassiveExceptionType.TUNR_END_SELF) {
					WaitPassiveCount++;
					MonoSingleton<SkillManager>.Instance.PassiveTurnEnd(unit, list[i]);
				}
			}
		}
		
		while (WaitPassiveCount > 0) {
			yield return null;
		}
	}
	
	public IEnumerator Check_DeathUnit() {
		// Finds units at 0 HP or below. The first such fall of a unit holding eImmotal leaves it
		// at 1 HP with IsImmotal set, so it can only happen once. The others play their death, and
		// passives are rebuilt after the death animations.
		bool isBossDie = false;
		var deleteList = new List<BattleCard>();
		var immotalList = new List<ImmotalData>();
		var iter = cardList.Values.GetEnumerator();
		while (iter.MoveNext()) {
			var card = iter.Current;
			if (card.HP <= 0) {
				if (!card.IsImmotal) { // 불사 체크
					SubSkillData data = card.GetSubSkillData_BestValue(SubSkillType.eImmotal, true);
					if (data != null) {
						immotalList.Add(new ImmotalData(card, data));
						card.IsImmotal = true;
						card.HP = 1;
						continue;
					}
				}
				if (card.IsBoss)
					isBossDie = true;
				card.Tween(BattleTweenType.eDie);
				deleteList.Add(card);
			}
		}

		if (deleteList.Count > 0) {
			for (int i = 0; i < deleteList.Count; ++i) {
				var card = deleteList[i];
				StartCoroutine(card.GetAction.Die_End());
			}
			
			// A boss death waits 3.5 seconds instead of 1 to let its longer death play.
			if (isBossDie)
				yield return new WaitForSeconds(3.5f);
			else
				yield return new WaitForSeconds(1f);
			
			Update_PassiveSkill();
			deleteList.Clear();
			yield return StartCoroutine(new WaitForRealSeconds(0.5f));
		}
		
		// Immortal survivors run their passive and then deaths are checked again, since that
		// passive may end with the unit still at or below 0.
		if (immotalList.Count > 0) {
			yield return StartCoroutine(ImmotalProcess(immotalList));
		}
	}
	
	/// <summary>
	/// Starts each immortal passive 0.1 seconds apart, waits for all of them to finish, then
	/// re-runs the death check.
	/// </summary>
	private IEnumerator ImmotalProcess(List<ImmotalData> immotalList) {
		for (int i = 0; i < immotalList.Count; ++i) {
			var immotal = immotalList[i];
			MonoSingleton<SkillManager>.Instance.PassiveImmotal(immotal.unit, immotal.data);
			WaitPassiveCount ++;
			yield return new WaitForSeconds(0.1f);
		}
		while (WaitPassiveCount > 0) {
			yield return null;
		}
		yield return StartCoroutine(Check_DeathUnit());
	}
	
	public void Active_Turn() {
		// The skill UI opens only for a manual player unit acting on its own. Auto battle,
		// enemies, counter-attacks, shadow tread, taunt, muddle and lock-in all leave the action
		// to the AI or lock-in path.
		mCurrTurn.Tween(BattleTweenType.eTurnOn);
		
		if (OptionConfig.IsBattleAuto || mCurrTurn.IsEnemy || mIsCountProcess || IsShadowTread || mCurrTurn.HasSubEffect(SubSkillType.eTaunt, SubSkillType.eMuddle)
			|| mCurrTurn.LockInTarget != null)
			return;
		
		mBattleUI.Open_SkillUI(mCurrTurn);
	}
	
	/// <summary>
	/// Each counter-attacker that is alive and not stunned or asleep takes an extra action against
	/// the unit that hit it. The process stops early once that unit dies, and nothing happens if it
	/// is hidden.
	/// </summary>
	private IEnumerator CountAttackProcess(BattleCard countTarget) {
		if (!countTarget.HasSubEffect(SubSkillType.eHide)) {
			mIsCountProcess = true;
			mCountTarget = countTarget;
			while(mCountAttackers.Count > 0) {
				mCurrTurn = mCountAttackers[0];
				if (mCurrTurn.HP <= 0 || mCurrTurn.HasSubEffect(SubSkillType.eSturn, SubSkillType.eSleep)) {
					mCountAttackers.RemoveAt(0);
					continue;
				}
				mBattleState = BattleStateType.TURN_START;
				mCurrTurn.HudItem.ShowSubEffectName(true, MessageManager.GetMessage(MessageID.eState_CountAttack));
				Active_Turn();
				
				while (mBattleState != BattleStateType.TURN_END) {
					yield return null;
				}
				yield return StartCoroutine(Check_DeathUnit());
				yield return StartCoroutine(PassiveTurnEnd(mCurrTurn));

				if (mCountTarget.HP <= 0) {
					mCountAttackers.Clear();
					break;
				}
				
				mCountAttackers.RemoveAt(0);
			}
		}
		
		mCountAttackers.Clear();
		mCountTarget = null;
		mIsCountProcess = false;		
	}
	
	private IEnumerator ShadowTreadProcess(BattleCard countTarget) {
		// Without a living shadow-tread unit, or if the target is hidden, the flags are reset and
		// nothing happens.
		if (ShadowTreadUnit == null || ShadowTreadUnit.HP <= 0 || countTarget.HasSubEffect(SubSkillType.eHide)) {
			mCountTarget = null;
			ShadowTreadUnit = null;
			IsShadowTread = false;
			yield break;
		}
			
		IsShadowTread = true;
		mCountTarget = countTarget;
		
		mCurrTurn = ShadowTreadUnit;
		mBattleState = BattleStateType.TURN_START;
		mCurrTurn.HudItem.ShowSubEffectName(true, MessageManager.GetMessage(MessageID.eState_ShadowTread));
		Active_Turn();
		
		while (mBattleState != BattleStateType.TURN_END) {
			yield return null;
		}
		yield return StartCoroutine(Check_DeathUnit());
		yield return StartCoroutine(PassiveTurnEnd(mCurrTurn));
		
		mCountTarget = null;
		ShadowTreadUnit = null;
		IsShadowTread = false;
		
		// Counter-attacks earned during the shadow tread action are resolved against the
		// shadow-tread unit.
		yield return StartCoroutine(CountAttackProcess(mCurrTurn));
	}
	
	private IEnumerator ReviveUnitProcess() {
		// Returns each queued unit to cardList under its old key, restores counts, visuals and
		// HUD, and rebuilds passives with the revived units included. Units then start at 1 HP
		// plus the revive heal; for example, 30% of 4000 gives 1201.
		if (WaitReviveDataList.Count > 0) {
			for (int i = 0, iMax = WaitReviveDataList.Count; i < iMax; ++i) {
				WaitReviveData data = WaitReviveDataList[i];
				if (data.Unit.IsEnemy) {
					deathEnemyCardList.Remove(data.Unit);
					mEnemyCount++;
				} else {
					deathAllyCardList.Remove(data.Unit);
					mAllyCount++;
				}
				cardList.Add(data.Unit.Key, data.Unit);
				NGUITools.SetActive(data.Unit.gameObject, true);
				NGUITools.SetActive(data.Unit.HudItem.gameObject, true);
				data.Unit.AllStop_SubStateEffect(true);
				data.Unit.MezzType = 0;
				data.Unit.GetRender.Set_Revive();

				if (SingletonList.IsExist<BossBattleManager>()) {
					data.Unit.HudItem.SetHudData(data.Unit, MonoSingleton<BossBattleManager>.Instance.GetCameraType);
				} else {
					data.Unit.HudItem.SetHudData(data.Unit, 0);
				}
				

				data.Unit.GetAction.GetIdle.speed = 1f;
				data.Unit.HudItem.Update_SubSkill();
			}
			
			// Passives are rebuilt between the two passes so that the heals in the second pass
			// already see the revived units' passives.
			Update_PassiveSkill();
			
			for (int i = 0, iMax = WaitReviveDataList.Count; i < iMax; ++i) {
				WaitReviveData data = WaitReviveDataList[i];
				data.Unit.Set_Default_Status(true);
				data.Unit.HP = 1;
				SubType_Heal(data.Unit, data.SubData.value, string.Empty, true);
				MonoSingleton<EffectManager>.Instance.GetSkillEffect("hit_skill_revive", "hit", data.Unit.GetAction.GetEffectPos, 2.5f);
				data.SubData.ShowSubEffectName();
			}
			
			WaitReviveDataList.Clear();
			Update_TurnOrder(false);
			MonoSingleton<SoundManager>.Instance.PlaySound(SoundID.eff_battle_retry);
			yield return new WaitForSeconds(2f);
		}
	}
	
	private bool isSelectEnd() {
		// Selection is complete once mTargets holds min(target_count, available) units, counting
		// allies (minus the caster for PARTY_ONLY) or enemies. For example, a 3-target enemy skill
		// with 2 enemies left needs 2.
		if (mSelectSkillInfo.target_type == SkillInfo.TargetType.SELF) {
			if (mTargets.Count == 0)	
				return false;
		} else if (mSelectSkillInfo.target_type == SkillInfo.TargetType.PARTY || mSelectSkillInfo.target_type == SkillInfo.TargetType.PARTY_ONLY) {
			int allyCount = mSelectSkillInfo.target_type == SkillInfo.TargetType.PARTY ? mAllyCount : mAllyCount - 1;
			int skillCount = mSelectSkillInfo.target_count > allyCount ? allyCount : mSelectSkillInfo.target_count;
			if (skillCount > mTargets.Count) {
				return false;
			}
		} else if (mSelectSkillInfo.target_type == SkillInfo.TargetType.ENEMY) {
			int skillCount = mSelectSkillInfo.target_count > mEnemyCount ? mEnemyCount : mSelectSkillInfo.target_count;
			if (skillCount > mTargets.Count) {
				return false;
			}
		}
		return true;
	}
	
	public void Select_Target(BattleCard target = null) {
		// A click adds the target and returns until enough targets are chosen. The AI calls
		// without a target once mTargets is already filled.
		if (target != null) {
			if (!isSelectEnd()) {
				mTargets.Add(target);
				target.SetSelectMode = false;
				if (!isSelectEnd())
					return;
			}
		}

		var iter = cardList.Values.GetEnumerator();
		while (iter.MoveNext()) {
			iter.Current.SetSelectMode = false;
		}
		mBattleUI.Close_SkillUI();
		
		// The clicked card is moved to index 0 so that it becomes the primary target.
		if (target != null) {
			if (mTargets.Count > 1) {
				mTargets.Remove(target);
				mTargets.Insert(0, target);
			}
		}
		
		// Cooldown starts as soon as the skill is committed, before it plays.
		if (mSelectSkillType > 0)
			mCurrTurn.SkillCoolDown[mSelectSkillType - 1] = mSelectSkillInfo.GetCoolDown(mSkillLevel);
		
		if (mCurrTurn.IsBoss) {
			MonoSingleton<BossBattleManager>.Instance.GetBossCard.PlaySkill(mCurrTurn, mTargets, mSelectSkillInfo, mSkillLevel);
		} else {
			MonoSingleton<SkillManager>.Instance.PlaySkill(mCurrTurn, mTargets, mSelectSkillInfo, mSkillLevel);
		}
	}
	
	public void Select_ReviveTarget(BattleCard target = null) {
		// Revive picks are counted against the number of dead allies, so a 2-target revive with
		// one dead ally completes after one click.
		if (target != null) {
			mTargets.Add(target);
			target.GetRender.GetDeath.SetSelectMode = false;
			
			int skillCount = mSelectSkillInfo.target_count > deathAllyCardList.Count ? deathAllyCardList.Count : mSelectSkillInfo.target_count;
			if (skillCount > mTargets.Count)
				return;
		}
		
		if(!mCurrTurn.IsEnemy) {
			for (int i = 0; i < deathAllyCardList.Count; ++i)
				deathAllyCardList[i].GetRender.GetDeath.SetSelectMode = false;
			mBattleUI.Close_SkillUI();
		}
		
		if (mSelectSkillType > 0)
			mCurrTurn.SkillCoolDown[mSelectSkillType - 1] = mSelectSkillInfo.GetCoolDown(mSkillLevel);
		
		MonoSingleton<SkillManager>.Instance.PlaySkill(mCurrTurn, mTargets, mSelectSkillInfo, mSkillLevel);
	}
	#endregion
	
	#region [ WC : Burst Attack Target ]
	/// <summary>
	/// Clicking empty space or the current burst target clears it. Clicking a new visible non-boss
	/// enemy moves the marker there, flashes ally markers and starts the aim effect after half a
	/// second.
	/// </summary>
	public void Select_BurstTarget(BattleCard target) {
		if (target != null && target.HasSubEffect(SubSkillType.eHide)) // hide 유닛은 타겟 대상이 안됨
			return;
		if (target != null && target.IsBoss) // boss는 타겟 대상이 안됨
			return;
		
		if (target == null || (mBurstTarget != null && mBurstTarget.Key == target.Key)) { // 빈 곳 터치하거나 같은 타겟 다시 누르면 해제
			if (mBurstTarget != null) {
				mBurstTarget.GetAction.StopEffect(EffectID.eff_aim);
				mBurstTarget = null;
			}
		} else {
			if (mBurstTarget != null) {
				mBurstTarget.GetAction.StopEffect(EffectID.eff_aim);
				if (mBurstAimCR != null)
					StopCoroutine(mBurstAimCR);
			}
			mBurstTarget = target;
			mBurstTarget.GetAction.PlayEffect(EffectID.eff_aim_active);
			var iter = cardList.Values.GetEnumerator();
			while (iter.MoveNext()) {
				var unit = iter.Current;
				if (unit.IsEnemy)
					continue;
				unit.GetAction.PlayEffect(EffectID.eff_aim_mine);
			}
			mBurstAimCR = StartCoroutine(Active_BurstAim());
		}
	}
	
	/// <summary>
	/// After the delay, plays the steady aim effect on the target if it is still set.
	/// </summary>
	private IEnumerator Active_BurstAim() {
		yield return new WaitForSeconds(0.5f);
		if (mBurstTarget != null)
			mBurstTarget.GetAction.PlayEffect(EffectID.eff_aim);
		mBurstAimCR = null;
	}
	#endregion
	
	#region [ 영웅의 탑 ]
	/// <summary>
	/// Counts turns only in empire conquest and world conquest; see Turn_End.
	/// </summary>
	public int GetTurnCount {
		get { return mTurnCount; }
	}
	#endregion
	
	#region [ Turn OoperationTable ]
	/// <summary>
	/// The battle ends when either side is empty, and it counts as a win only when no enemy is
	/// left. Otherwise the turn order is refreshed and the loop restarts.
	/// </summary>
	private void Turn_End() {
		if (mAllyCount == 0 || mEnemyCount == 0) {
			bool isSucess = mEnemyCount == 0;
			StartCoroutine(BattleEnd(isSucess));
		} else {
			Update_TurnOrder(false);
			if (TempValue.CurrBattleType == BattleType.EMPIRE_CONQUEST) {
				mTurnCount++;
			}
			// In world conquest, reaching WC_DRAW turns shows the draw buttons on the UI.
			if (TempValue.CurrBattleType == BattleType.WORLD_CONQUEST) {
				mTurnCount++;
				if(mBattleUI != null && MonoSingleton<BattleManager>.Instance.GetTurnCount >= DamageOperationTable.WC_DRAW) {
					mBattleUI.Set_Draw_Buttons();
				}
			}
			mBattleState = BattleStateType.TURN_START;
		}
	}
	
	/// <summary>
	/// Initial ordering by AG, highest first. Ties are decided by a random roll at insertion, and
	/// each unit's position is stored in AG_Extra as the final tie breaker for Sort_TurnOrder.
	/// </summary>
	private void Create_TurnOrder() {
		mTurnOrder.Clear();
		var iter = cardList.GetEnumerator();
		while (iter.MoveNext()) {
			var card = iter.Current.Value;
			bool isAdd = false;
			for (int i = 0; i < mTurnOrder.Count; ++i) {
				var selected = cardList[mTurnOrder[i]];
				if (card.AG > selected.AG) {
					mTurnOrder.Insert(i, card.Key);
					isAdd = true;
					break;
				} else if (card.AG == selected.AG && Utility.Random(500, 0, 1000)) {
					mTurnOrder.Insert(i, card.Key);
					isAdd = true;
					break;
				}
			}
			
			if (!isAdd)
				mTurnOrder.Add(card.Key);
		}
		
		for (int i = 0; i < mTurnOrder.Count; ++i) {
			var card = cardList[mTurnOrder[i]];
			card.AG_Extra = i;
		}
	}

	/// <summary>
	/// Predicts the next six actors. Units at or above AG_CHARGE_POINT queue now, then simulated
	/// ticks add each unit's attack speed until six entries exist. If nobody was ready, real AG
	/// advances by the number of ticks to the first ready unit.
	/// </summary>
	public void Update_TurnOrder(bool isCreate) {
		mTurnOrder.Clear();
		mTurnSortList.Clear();
		mSaveAG.Clear();
		mSaveAtks.Clear();

		// Records the first simulated tick at which any unit became ready; it stays 0 when one is
		// ready now.
		int closeTurn = -1;
		int turnResult = 0;
		
		var iter = cardList.GetEnumerator();
		while (iter.MoveNext()) {
			var card = iter.Current.Value;
			int key = iter.Current.Key;
			int ag = card.AG;
			
			if (ag >= DamageOperationTable.AG_CHARGE_POINT) {
				mTurnSortList.Add(new KeyValuePair<int, int>(key, ag));
				ag -= DamageOperationTable.AG_CHARGE_POINT;
			}
			
			mSaveAG.Add(iter.Current.Key, ag);
			mSaveAtks.Add(iter.Current.Key, card.GetTotalStatValue(SubSkillType.eAttackSpeed));
		}
		
		if (mTurnSortList.Count > 0) {
			if (closeTurn < 0)
				closeTurn = 0;
			Sort_TurnOrder();
		}
		
		// A fast unit can queue several times during the simulation and so appear more than once.
		while (mTurnOrder.Count < 6) {
			++turnResult;
			
			iter = cardList.GetEnumerator();
			while (iter.MoveNext()) {
				int key = iter.Current.Key;
				mSaveAG[key] += mSaveAtks[key];
				if (mSaveAG[key] >= DamageOperationTable.AG_CHARGE_POINT) {
					mTurnSortList.Add(new KeyValuePair<int, int>(key, mSaveAG[key]));
					mSaveAG[key] -= DamageOperationTable.AG_CHARGE_POINT;
				}
			}
			
			if (mTurnSortList.Count > 0) {
				if (closeTurn < 0)
					closeTurn = turnResult;
				Sort_TurnOrder();
			}
		}
		
		// 턴바의 AG 수치 적용 (턴이 남을시!)
		if (closeTurn > 0) {
			// Example with a charge point of 1000: unit A with AG 900 and speed 60 and unit B with
			// AG 700 and speed 100 both wait. At tick 2, A reaches 1020, so closeTurn is 2 and the
			// real AG becomes 1020 for A and 900 for B.
			iter = cardList.GetEnumerator();
			while (iter.MoveNext()) {
				var card = iter.Current.Value;
				int key = iter.Current.Key;
				card.AG += (closeTurn * mSaveAtks[key]);
			}
		}
		
		if (mTurnOrder.Count > 6) {
			mTurnOrder.RemoveRange(6, mTurnOrder.Count - 6);
		}
		
		if (isCreate) {
			mBattleUI.Open_TurnOrder(mTurnOrder);
		} else {
			mBattleUI.Update_TurnOrder(mTurnOrder);
		}
	}
	
	/// <summary>
	/// Orders units that became ready in the same tick by higher AG, then higher attack speed, then
	/// lower AG_Extra. It appends them to mTurnOrder and clears the tick list.
	/// </summary>
	private void Sort_TurnOrder() {
		mTurnSortList.Sort(delegate(KeyValuePair<int, int> x, KeyValuePair<int, int> y) {
			int result = y.Value.CompareTo(x.Value);
			if (result == 0) {
				int xSpeed = mSaveAtks[x.Key];
				int ySpeed = mSaveAtks[y.Key];
				result = ySpeed.CompareTo(xSpeed);
				if (result == 0) {
					BattleCard xCard = cardList[x.Key];
					BattleCard yCard = cardList[y.Key];
					return xCard.AG_Extra.CompareTo(yCard.AG_Extra);
				} else {
					return result;
				}
			} else {
				return result;
			}
		});

		for (int i = 0; i < mTurnSortList.Count; ++i)
			mTurnOrder.Add(mTurnSortList[i].Key);
		mTurnSortList.Clear();
	}
	
	/// <summary>
	/// Moves a dead card from cardList and the turn order into its side's death list and updates
	/// the counts. Taunt, guard, shadow tread, lock-in and look-target links that point at it are
	/// also cleared.
	/// </summary>
	public void Death_Card(BattleCard card) {
		if(mBurstTarget != null && mBurstTarget.Key == card.Key)
			mBurstTarget = null;
		if (card.IsEnemy)		deathEnemyCardList.Add(card);
		else					deathAllyCardList.Add(card);

		cardList.Remove(card.Key);
		mTurnOrder.RemoveAll(delegate(int x) {
			return x == card.Key;
		});
		
		if (card.IsEnemy) mEnemyCount--;
		else			  mAllyCount--;
		
		if( mBattleUI != null )
			mBattleUI.Death_Card(card);
		
		// The links are cleared on the remaining units so none keeps acting on a card that is no
		// longer in cardList.
		var iter = cardList.Values.GetEnumerator();
		while (iter.MoveNext()) {
			var unit = iter.Current;
			SubSkillData data = unit.GetSkillBuffData(false, SubSkillType.eTaunt);
			if (data != null && data.caster == card.Key)
				unit.DeleteSubSkill(false, SubSkillType.eTaunt);
			
			data = unit.GetSkillBuffData(true, SubSkillType.eGuard);
			if (data != null && data.caster == card.Key)
				unit.DeleteSubSkill(true, SubSkillType.eGuard);
			
			if (unit.LockInTarget != null && unit.LockInTarget.Key == card.Key) {
				unit.LockInTarget = null;
				unit.LockInSkill = null;
				unit.HudItem.LockInfTarget(false, null);
			}
			
			if (unit.LookTarget != null && unit.LookTarget.Key == card.Key) {
				MonoSingleton<SkillManager>.Instance.LookTarget_Death(unit);
			}
			
			data = unit.GetSkillBuffData(false, SubSkillType.eShadowTread);
			if (data != null && data.caster == card.Key)
				unit.DeleteSubSkill(false, SubSkillType.eShadowTread);
		}
	}
	#endregion
}
