/*
 * Draws one card's battle HUD: an HP bar with a second bar that trails behind it, a pool of
 * floating popups for damage, heals, buffs, resistances and skill names, a synergy arrow and a
 * target marker. SetHudData links a card and fills the pool. Each Show call logs a HUDTimeData
 * entry and starts a coroutine that waits in DelayHud_CR, then moves a pooled item from
 * cachingList to usingList. Items come back through ReturnValueObject, which is handed to them as
 * a callback and drops the oldest timing entry. Update projects the card's 3D anchor points into
 * UI space every frame, and Damage_CR and Heal_CR share saveHP to slide the second bar.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BattleHud_Item : MonoBehaviour
{
	[SerializeField] BattleHud_Item_Icon scIcon;            // 버프/디버프 아이콘
	[SerializeField] UIProgressBar barHP;                   // 체력바
	[SerializeField] UIProgressBar barHP_Second;            // 체력바(2차)
	[SerializeField] GameObject goDamageRoot;               // 데미지 헛 부모
	[SerializeField] GameObject prefDamage;                 // 데미지 헛
	[SerializeField] Transform tfSelectArrow;               // 시너지 화살표
	[SerializeField] UISprite spSelectArrow;                // 시너지 화살표
    [SerializeField] GameObject goTargetOn;
	[SerializeField] UITexture texTargetOn;
    /// <summary>
    /// When true on a non-boss card, Update stops moving this HUD to the card's HP point;
    /// ChangeCameraMode clears it for bosses.
    /// </summary>
    [System.NonSerialized]
    public bool IsLock = false;

	BattleCard linkCard;                                    // 카드와 연결
	Vector3 v3Change3Dto2DPos;                              // 3D 좌표 값을 담기위한 변수
	Vector3 v3ChangeArrow;                                  // 3D 좌표 값을 담기위한 변수
	bool isSelectMode;                                      // 스킬 타겟 선정 모드
	List<BattleHud_Item_Value> cachingList = new List<BattleHud_Item_Value>();  // 데미지 캐싱
	List<BattleHud_Item_Value> usingList = new List<BattleHud_Item_Value>();    // 사용중인 데미지 리스트
    /// <summary>
    /// Holds one entry per queued popup, in request order. DelayHud_CR compares the two newest
    /// entries, and ReturnValueObject removes the front entry whenever any popup returns.
    /// </summary>
    List<HUDTimeData> mShowHudTime = new List<HUDTimeData>(); // 순서 파악용
	
	bool isDamaged = false;
	bool isHealed = false;
	/// <summary>
	/// Target fraction for the second bar, shared by Damage_CR and Heal_CR; the latest damage or
	/// heal call overwrites it.
	/// </summary>
	float saveHP;
	Coroutine crDamage;
	Coroutine crHeal;
    int hudType = 0; // 0:콜로세움, 1:레이드, 2:레이드 front

	private enum HUDType { DAMAGE, HEAL, BUFF, DEBUFF, PASSIVENAME, RESISTANCE }
	/// <summary>
	/// DelayHud_CR may push time later so the next request is spaced from the delayed slot, while
	/// realTime keeps the moment of the request for ShowSubEffectName's duplicate check.
	/// </summary>
	private class HUDTimeData 	{
		public HUDType type;
		public float time;
		public float realTime;
		public string skillName = null;
		public HUDTimeData(HUDType _type, float _time, string _name = null)
		{
			type = _type;
			time = _time;
			realTime = _time;
			skillName = _name;
		}
	}

	//================================================================================================
	public BattleCard GetLinkCard                       // 연결된 카드
	{
		get { return linkCard; }
	}
	void OnDisable()
	{
		// Stopping coroutines halts any bar slide midway; for a boss the second bar is snapped to
		// the main bar so it does not stay behind.
		StopAllCoroutines();

		if (linkCard != null && linkCard.IsBoss)
			barHP_Second.value = barHP.value;
	}
	/// <summary>
	/// Links the card both ways through card.HudItem and sets both bars to HP/Max_HP, so there is
	/// no trailing animation on first show; 300 of 1200 HP gives 0.25. Pooled items are retargeted
	/// to the new card's side and key, and one item is created if the pool is empty.
	/// </summary>
	public void SetHudData(BattleCard card, int type = 0)
	{
		hudType = type;
		linkCard = card;
		linkCard.HudItem = this;
		NGUITools.SetActive(tfSelectArrow.gameObject, false);
		NGUITools.SetActive(goTargetOn, false);

		// Bosses skip the side-coloured bar sprites and the icon row setup.
		if (linkCard.IsBoss == false)
		{
			UISprite sp = barHP.foregroundWidget as UISprite;
			sp.spriteName = card.IsEnemy ? "gauge_card_ehp_01" : "gauge_card_mhp_01";
			UISprite sp2 = barHP_Second.foregroundWidget as UISprite;
			sp2.spriteName = card.IsEnemy ? "gauge_card_ehp_02" : "gauge_card_mhp_02";
			scIcon.Set_Transform(card.IsEnemy, card.Key, type);
		}

		barHP.value = (float)card.HP / (float)card.Max_HP;
		barHP_Second.value = (float)card.HP / (float)card.Max_HP;

		Update_SubSkill();

		for (int i = 0; i < cachingList.Count; i++)
			cachingList[i].Set_Transform(ReturnValueObject, card.IsEnemy, card.Key, type);

		if (cachingList.Count == 0)
			CreateDamageHud();
	}
	/// <summary>
	/// Closes and hides every active popup, returns it to the pool and empties the timing log, so a
	/// reused HUD starts with no pending spacing.
	/// </summary>
	public void Clear()                                                                             // 숨기기 전 초기화
	{
		for (int i = 0; i < usingList.Count; i++)
		{
			usingList[i].CloseAllLabel();
			NGUITools.SetActive(usingList[i].gameObject, false);
			cachingList.Add(usingList[i]);
		}
		usingList.Clear();
		mShowHudTime.Clear();
	}
	/// <summary>
	/// Uses linkCard, so SetHudData must have set it first. The new item gets ReturnValueObject as
	/// its return callback and starts hidden in the pool.
	/// </summary>
	void CreateDamageHud()
	{
		GameObject showItem = UIInvert.AddChild(goDamageRoot, prefDamage);
		BattleHud_Item_Value item = showItem.GetComponent<BattleHud_Item_Value>();
		item.Set_Transform(ReturnValueObject, linkCard.IsEnemy, linkCard.Key, hudType);
		cachingList.Add(item);
		NGUITools.SetActive(showItem, false);
	}

    public void ChangeCameraMode(int type)
    {
		if (linkCard.IsBoss == false)
		{
			scIcon.ChangeCameraMode(linkCard.Key, type);
		}
		else
		{
			IsLock = false;
		}
	}

	public void DeathCard()
	{
		Clear();
		NGUITools.SetActive(this.gameObject, false);
	}

	public void Update_SubSkill()
	{
		if (linkCard != null)
		{
			scIcon.Update_SubSkill(linkCard);
		}
	}

	//================================================================================================
	BattleHud_Item_Value GetValueObject()
	{
		if (cachingList.Count == 0)
			CreateDamageHud();

		return cachingList[0];
	}

	/// <summary>
	/// Removes the oldest timing entry whichever popup finished, so entries are treated first in,
	/// first out.
	/// </summary>
	void ReturnValueObject(BattleHud_Item_Value item)
	{
		if (mShowHudTime.Count > 0) mShowHudTime.RemoveAt(0);

		NGUITools.SetActive(item.gameObject, false);
		cachingList.Add(item);
		usingList.Remove(item);
	}

	/// <summary>
	/// When the two newest requests are less than 0.15 s apart, waits out the rest and moves the
	/// newest entry's time forward. With the previous entry at 10.00 and the current one at 10.05,
	/// the gap is 0.05, the wait is 0.10 and the current time becomes 10.15. Damage after damage,
	/// damage after debuff and debuff after damage are exempt and show at once.
	/// </summary>
	private IEnumerator DelayHud_CR()
	{
		if (mShowHudTime.Count >= 2)
		{
			HUDTimeData prevData = mShowHudTime[mShowHudTime.Count - 2];
			HUDTimeData currData = mShowHudTime[mShowHudTime.Count - 1];
			bool isCheck = true;
			if (prevData.type == HUDType.DAMAGE && currData.type == HUDType.DEBUFF)
				isCheck = false;
			else if (prevData.type == HUDType.DEBUFF && currData.type == HUDType.DAMAGE)
				isCheck = false;
			else if (prevData.type == HUDType.DAMAGE && currData.type == HUDType.DAMAGE)
				isCheck = false;
			if (isCheck)
			{
				float deltaTime = currData.time - prevData.time;
				if (deltaTime < 0.15f)
				{
					float delay = 0.15f - deltaTime;
					currData.time += delay;
					yield return StartCoroutine(new WaitForRealSeconds(delay, true));
				}
			}
		}
	}

    /// <summary>
    /// Buffs and debuffs are logged as separate kinds because the spacing rule treats debuffs next
    /// to damage differently.
    /// </summary>
    public void ShowBuff(SkillSubInfo subInfo, SubSkillType type, bool critical = false)                   // 버프 표기
    {
		HUDType t = subInfo.buff_type == SkillSubInfo.BuffType.BUFF ? HUDType.BUFF : HUDType.DEBUFF;
		mShowHudTime.Add(new HUDTimeData(t, Time.realtimeSinceStartup));
		StartCoroutine(ShowBuff_CR(subInfo, type, critical));
	}

	private IEnumerator ShowBuff_CR(SkillSubInfo subInfo, SubSkillType type, bool critical = false)
	{
		yield return StartCoroutine(DelayHud_CR());

		BattleHud_Item_Value item = GetValueObject();
		NGUITools.SetActive(item.gameObject, true);
		item.ShowBuff(subInfo, type, critical);

		usingList.Add(item);
		cachingList.Remove(item);
	}

	public void ShowDamage(DamageType type, int damage, float hp)                                           // 데미지 표기
	{
		mShowHudTime.Add(new HUDTimeData(HUDType.DAMAGE, Time.realtimeSinceStartup));
		StartCoroutine(ShowDamage_CR(type, damage, hp));
	}

	/// <summary>
	/// The hp value goes straight to barHP.value as a fraction. The main bar drops at once and the
	/// damage slide restarts, so the second bar trails down from wherever it currently is.
	/// </summary>
	private IEnumerator ShowDamage_CR(DamageType type, int damage, float hp)
	{
		isDamaged = true;
		saveHP = hp;
		barHP.value = hp;

		// Only one damage slide runs at a time; a new hit replaces the old one rather than
		// stacking.
		if (crDamage != null) StopCoroutine(crDamage);
		crDamage = StartCoroutine(Damage_CR());

		yield return StartCoroutine(DelayHud_CR());

		BattleHud_Item_Value item = GetValueObject();
		NGUITools.SetActive(item.gameObject, true);
		item.ShowDamage(type, damage);

		usingList.Add(item);
		cachingList.Remove(item);
	}

	/// <summary>
	/// With isShow false only the bars change: no popup is shown and no timing entry is logged.
	/// </summary>
	public void ShowHeal(int heal, float hp, bool isShow = true, string skillName = "")                     // 회복 표기
	{
		StartCoroutine(ShowHeal_CR(heal, hp, isShow, skillName));
	}

	private IEnumerator ShowHeal_CR(int heal, float hp, bool isShow, string skillName)
	{
		isHealed = true;
		saveHP = hp;
		barHP.value = hp;

		if (crHeal != null) StopCoroutine(crHeal);
		crHeal = StartCoroutine(Heal_CR());

		if (isShow)
		{
			mShowHudTime.Add(new HUDTimeData(HUDType.HEAL, Time.realtimeSinceStartup));
			yield return StartCoroutine(DelayHud_CR());

			BattleHud_Item_Value item = GetValueObject();
			NGUITools.SetActive(item.gameObject, true);
			// An empty or null name shows a plain heal number; otherwise the heal is shown with
			// the skill name.
			if (string.IsNullOrEmpty(skillName))
				item.ShowHeal(heal);
			else
				item.ShowHealName(heal, skillName);

			usingList.Add(item);
			cachingList.Remove(item);
		}
	}

	/// <summary>
	/// Skips the call when a popup with the same name was requested less than 0.1 s ago (by
	/// realTime) and its entry is still in the log.
	/// </summary>
	public void ShowSubEffectName(bool isBuff, string skillName)
	{
		HUDTimeData beInHud = mShowHudTime.Find(x => x.type == HUDType.PASSIVENAME && skillName.Equals(x.skillName) && Time.realtimeSinceStartup - x.realTime < 0.1f);
		if (beInHud != null) return;

		mShowHudTime.Add(new HUDTimeData(HUDType.PASSIVENAME, Time.realtimeSinceStartup, skillName));
		StartCoroutine(ShowSubEffectName_CR(isBuff, skillName));
	}

	private IEnumerator ShowSubEffectName_CR(bool isBuff, string skillName)
	{
		yield return StartCoroutine(DelayHud_CR());

		BattleHud_Item_Value item = GetValueObject();
		NGUITools.SetActive(item.gameObject, true);
		item.ShowSubEffectName(isBuff, skillName);

		usingList.Add(item);
		cachingList.Remove(item);
	}

	/// <summary>
	/// Unlike the other popups this logs no timing entry and skips DelayHud_CR, so it appears at
	/// once. If no name is given, the skill's own name is used.
	/// </summary>
	public void ShowSkillName(SkillInfo info, string skillName = "")
	{
		BattleHud_Item_Value item = GetValueObject();
		NGUITools.SetActive(item.gameObject, true);
		if (string.IsNullOrEmpty(skillName))
			skillName = info.GetSkillName;

		item.ShowSKillName(skillName, info.skill_icon);

		usingList.Add(item);
		cachingList.Remove(item);
	}

	public void ShowResistance()
	{
		mShowHudTime.Add(new HUDTimeData(HUDType.RESISTANCE, Time.realtimeSinceStartup));
		StartCoroutine(ShowResistance_CR());
	}

	private IEnumerator ShowResistance_CR()
	{
		yield return StartCoroutine(DelayHud_CR());

		BattleHud_Item_Value item = GetValueObject();
		NGUITools.SetActive(item.gameObject, true);
		item.ShowResistance();

		usingList.Add(item);
		cachingList.Remove(item);
	}

	//================================================================================================
	IEnumerator Damage_CR()                                                                         // 데미지 체력 감소 대기
	{
		yield return new WaitForSeconds(0.3f);

		while (isDamaged)
		{
			barHP_Second.value -= Time.deltaTime * 0.5f;
			if (barHP_Second.value <= saveHP)
			{
				barHP_Second.value = saveHP;
				isDamaged = false;
			}
			yield return null;
		}

		crDamage = null;
	}

	/// <summary>
	/// Same as Damage_CR in the other direction: raises the second bar by 0.5 per second until it
	/// reaches saveHP.
	/// </summary>
	IEnumerator Heal_CR()                                                                         // 회복 체력 증가 대기
	{
		yield return new WaitForSeconds(0.3f);

		while (isHealed)
		{
			barHP_Second.value += Time.deltaTime * 0.5f;
			if (barHP_Second.value >= saveHP)
			{
				barHP_Second.value = saveHP;
				isHealed = false;
			}

			yield return null;
		}

		crHeal = null;
	}

	/// <summary>
	/// Each anchor goes from world space to the battle camera's viewport, then back to world space
	/// through the UI camera, with z set to 0 so it stays on the UI plane.
	/// </summary>
	void Update()                                                                                   // 업데이트
	{
		if (linkCard == null) return;

		Camera cam = BattleManager.Instance.GetBattleCamera;

		// 연결된 카드 따라가기
		if (linkCard.IsBoss)
		{
			if (linkCard.GetHpPos != null)
			{
				v3Change3Dto2DPos = cam.WorldToViewportPoint(linkCard.GetHpPos.position);
				v3Change3Dto2DPos = UIManager.Instance.uiCamera.ViewportToWorldPoint(v3Change3Dto2DPos);
				v3Change3Dto2DPos.z = 0f;
				goDamageRoot.transform.position = v3Change3Dto2DPos;
			}
		}
		else
		{
			// For other cards the whole HUD follows the HP point unless locked, and popups follow
			// the action's effect point.
			if (IsLock == false && linkCard.GetHpPos != null)
			{
				v3Change3Dto2DPos = cam.WorldToViewportPoint(linkCard.GetHpPos.position);
				v3Change3Dto2DPos = UIManager.Instance.uiCamera.ViewportToWorldPoint(v3Change3Dto2DPos);
				v3Change3Dto2DPos.z = 0f;
				this.transform.position = v3Change3Dto2DPos;
			}

			if (linkCard.GetAction.GetEffectPos != null)
			{
				v3Change3Dto2DPos = cam.WorldToViewportPoint(linkCard.GetAction.GetEffectPos.position);
				v3Change3Dto2DPos = UIManager.Instance.uiCamera.ViewportToWorldPoint(v3Change3Dto2DPos);
				v3Change3Dto2DPos.z = 0f;
				goDamageRoot.transform.position = v3Change3Dto2DPos;
			}
		}

		// 시너지 화살표
		if (isSelectMode)
		{
			// A boss's arrow is anchored at its HP point; other cards use their own transform.
			Vector3 pos = linkCard.IsBoss ? linkCard.GetHpPos.position : linkCard.transform.position;
			v3ChangeArrow = cam.WorldToViewportPoint(pos);
			v3ChangeArrow = UIManager.Instance.uiCamera.ViewportToWorldPoint(v3ChangeArrow);
			v3ChangeArrow.z = 0f;
			tfSelectArrow.position = v3ChangeArrow;
		}
	}

	/// <summary>
	/// If exactly one side has eAlwaysBenefit, that decides the colour: attacker only gives green,
	/// target only gives red. Otherwise the armies decide: same army gives yellow; Foot beats
	/// Cannon, Cannon beats Horse, Horse beats Archer and Archer beats Foot (green, red the other
	/// way round). The two remaining pairs give yellow. Army values not listed leave the sprite
	/// unchanged.
	/// </summary>
	public void ShowSelectArrow(BattleCard attacker, BattleCard target)                                                             // 시너지 화살표
	{
		isSelectMode = true;

        // 무조건 이득 스킬 사용중일 경우 비교없이 이미지 설정
        bool isAttBenefit = attacker.HasSubEffect(SubSkillType.eAlwaysBenefit);
        bool isTarBenefit = target.HasSubEffect(SubSkillType.eAlwaysBenefit);
        if (isAttBenefit && !isTarBenefit)
        {
            spSelectArrow.spriteName = "icon_synastry_arrow_green";
        }
        else if (!isAttBenefit && isTarBenefit)
        {
            spSelectArrow.spriteName = "icon_synastry_arrow_red";
        }

        else
        {
            ArmyType attArmy = (ArmyType)attacker.GetUserCardInfo.GetCardInfo.army_index;  // 공격자 병과
            ArmyType tarArmy = (ArmyType)target.GetUserCardInfo.GetCardInfo.army_index;    // 방어자 병과
            if (attArmy == tarArmy)
            {
                spSelectArrow.spriteName = "icon_synastry_arrow_yellow";        // 같은 병과
            }
            else
            {
                if (attArmy == ArmyType.Foot)
                {
                    if (tarArmy == ArmyType.Archer)
                        spSelectArrow.spriteName = "icon_synastry_arrow_red";      // 보병 vs 궁병
                    else if (tarArmy == ArmyType.Horse)
                        spSelectArrow.spriteName = "icon_synastry_arrow_yellow";     // 보병 vs 기병 || 창병
                    else if (tarArmy == ArmyType.Cannon)
                        spSelectArrow.spriteName = "icon_synastry_arrow_green";    // 보병 vs 포병
                }
                else if (attArmy == ArmyType.Horse)
                {
                    if (tarArmy == ArmyType.Cannon)
                        spSelectArrow.spriteName = "icon_synastry_arrow_red";      // 기병 창병 vs 포병
                    else if (tarArmy == ArmyType.Foot)
                        spSelectArrow.spriteName = "icon_synastry_arrow_yellow";     // 기병 창병 vs 보병
                    else if (tarArmy == ArmyType.Archer)
                        spSelectArrow.spriteName = "icon_synastry_arrow_green";    // 기병 창병 vs 궁병
                }
                else if (attArmy == ArmyType.Archer)
                {
                    if (tarArmy == ArmyType.Horse)
                        spSelectArrow.spriteName = "icon_synastry_arrow_red";      // 궁병 vs 기병 창병
                    else if (tarArmy == ArmyType.Cannon)
                        spSelectArrow.spriteName = "icon_synastry_arrow_yellow";     // 궁병 vs 포병
                    else if (tarArmy == ArmyType.Foot)
                        spSelectArrow.spriteName = "icon_synastry_arrow_green";    // 궁병 vs 보병
                }
                else if (attArmy == ArmyType.Cannon)
                {
                    if (tarArmy == ArmyType.Foot)
                        spSelectArrow.spriteName = "icon_synastry_arrow_red";      // 포병 vs 보병
                    else if (tarArmy == ArmyType.Archer)
                        spSelectArrow.spriteName = "icon_synastry_arrow_yellow";     // 포병 vs 궁병
                    else if (tarArmy == ArmyType.Horse)
                        spSelectArrow.spriteName = "icon_synastry_arrow_green";    // 포병 vs 기병 창병
                }
            }
        }

		NGUITools.SetActive(tfSelectArrow.gameObject, true);
	}
	/// <summary>
	/// Neutral gray arrow, with no attacker or target comparison.
	/// </summary>
	public void ShowSelectArrow()
	{
		isSelectMode = true;
		spSelectArrow.spriteName = "icon_synastry_arrow_gray";
		NGUITools.SetActive(tfSelectArrow.gameObject, true);
	}

	public void HideSelectArrow()
	{
		isSelectMode = false;
		NGUITools.SetActive(tfSelectArrow.gameObject, false);
	}

	/// <summary>
	/// The target's image loads only when turning on with a target; turning off just hides the
	/// marker.
	/// </summary>
	public void LockInfTarget(bool isOn, BattleCard target = null)
	{
		NGUITools.SetActive(goTargetOn, isOn);
		if (isOn && target != null)
		{
			ImageManager.LoadHeroMiniImage(texTargetOn, target.GetUserCardInfo.CardIndex);
		}
	}
}
