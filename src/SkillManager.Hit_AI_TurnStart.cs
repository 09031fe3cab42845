/*
 * Part of SkillManager that runs the shot and hit timing of active skills, picks targets and rolls
 * sub-effects, answers the AI's questions about whether a skill is worth casting, and runs passive
 * effects at turn start. The shot coroutines set mActionCount and mTotalCount, then fire bullets
 * or hits through mEffect. The hit callbacks raise mCurrCount, and SkillEnd runs once it reaches
 * mTotalCount. Sub-effect rolls are recorded in mSubEffectOn so that each slot lands at most once
 * per target. The turn-start dispatcher and each passive coroutine defined below lower
 * BattleManager.WaitPassiveCount by one when they finish.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public partial class SkillManager : MonoSingleton<SkillManager>
{
	void SkillHitEnd()
	{
		// Counts finished hits against the total set by the launching coroutine. For example, 3
		// shots at 2 targets give mTotalCount 6, so SkillEnd runs on the sixth hit.
		mCurrCount++;
		if (mCurrCount >= mTotalCount)
			SkillEnd();
	}

	void SkillCannonHitEnd()
	{
		mCurrCount++;
		// Same counting as SkillHitEnd, but SkillEnd is started by name through Invoke one second
		// later, so renaming SkillEnd breaks this call without a compile error.
		if (mCurrCount >= mTotalCount)
			Invoke("SkillEnd", 1f);
	}

	void SelectRandomTarget(int count)
	{
		// Works on a copy so hidden cards can be dropped from the pool while mTargets is rebuilt.
		// Picks are made with replacement, so one card can appear several times.
		List<BattleCard> tempList = new List<BattleCard>(mTargets);
		tempList.RemoveAll(x => x.HasSubEffect(SubSkillType.eHide));
		mTargets.Clear();
		// The loop length comes from mActionCount, which both callers set to count just before
		// calling.
		for (int i = 0; i < mActionCount; ++i)
		{
			// The integer Random.Range excludes its upper bound, so index falls in 0..Count-1.
			int index = Random.Range(0, tempList.Count);
			BattleCard target = tempList[index];
			mTargets.Add(target);
		}
	}

	/// <summary>
	/// Applies damage at once, with no bullet flight: every round hits every target, so mTotalCount
	/// is rounds times targets.
	/// </summary>
	IEnumerator ContinueHit_CR(int count, System.Action callback, bool isManualSubCheck = false)
	{
		mActionCount = count;
		mTotalCount = mActionCount * mTargets.Count;
		for (int i = 0; i < mActionCount; ++i)
		{
			PlayShoot(ArmyType.None);

			// The recoil punch is skipped on the first round and played from the second round on.
			if (i > 0)
				mCurrUnit.GetAction.Tween_Punch(1f, 0.45f);

			for (int index = 0; index < mTargets.Count; ++index)
			{
				BattleCard target = mTargets[index];
				int shadow = 0;
				// mShadowAttackList is keyed by round index. TryGetValue leaves shadow at 0 when
				// the round has no entry.
				mShadowAttackList.TryGetValue(i, out shadow);
				// In manual mode, Attack gets no option flags and the sub-effects are rolled here
				// through SubSkillProcess. Otherwise, the two BattleManager flags ORed together
				// let Attack check and apply them itself.
				int option = isManualSubCheck ? 0 : BattleManager.CHECK_SUBEFFECT | BattleManager.ADD_IMMEDIATELY_EFFECT;
				bool isCritical = MonoSingleton<BattleManager>.Instance.Attack(mCurrUnit, target, mSkillInfo, mSkillLevel, shadow, option);
				if (isManualSubCheck)
					SubSkillProcess(target, isCritical);
				mEffect.PlayHit(i, target, callback);
			}

			// Half a second between rounds.
			yield return new WaitForSeconds(0.5f);
		}
	}

	/// <summary>
	/// Fires one bullet per round, aimed at mTargets[0]. A given callback replaces the default
	/// landing handler, and the default is the multi-target or single-target cannon handler
	/// depending on how many targets exist.
	/// </summary>
	IEnumerator ContinueFireCannon_CR(int count, float delay = 0.7f, System.Action<int, BattleCard> callback = null)
	{
		mActionCount = count;
		mTotalCount = mActionCount * mTargets.Count;
		for (int i = 0; i < mActionCount; ++i)
		{
			PlayShoot(ArmyType.None);
			mCurrUnit.GetAction.Tween_Punch(-2f, 0.5f);

			if (mTargets.Count > 1)
				mEffect.PlayBullet(i, mTargets[0], (callback != null) ? callback : SkillCannonMultyHit);
			else
				mEffect.PlayBullet(i, mTargets[0], (callback != null) ? callback : SkillCannonSingleHit);

			yield return new WaitForSeconds(delay);
		}
	}

	/// <summary>
	/// Fires one bullet per round at mTargets[0], a quarter second apart.
	/// </summary>
	IEnumerator ContinueFireBow_CR(int count, bool isSubSkillCheck = false)
	{
		mActionCount = count;
		mTotalCount = mActionCount * mTargets.Count;
		for (int i = 0; i < mActionCount; ++i)
		{
			PlayShoot(ArmyType.None);
			mCurrUnit.GetAction.Tween_Punch(1f, 0.2f);

			if (isSubSkillCheck)
			{
				// With sub-skill checking, the landing callback does the attack with the shot
				// index, rolls the sub-effects, and then counts the hit through SkillHitEnd.
				mEffect.PlayBullet(i, mTargets[0], (shot, target) =>
				{
					int shadow = 0;
					mShadowAttackList.TryGetValue(shot, out shadow);
					bool isCritical = MonoSingleton<BattleManager>.Instance.Attack(mCurrUnit, target, mSkillInfo, mSkillLevel, shadow, 0);
					SubSkillProcess(target, isCritical);
					mEffect.PlayHit(shot, target, SkillHitEnd);
				});
			}
			else
				mEffect.PlayBullet(i, mTargets[0], SkillBulletHit);

			yield return new WaitForSeconds(0.25f);
		}
	}

	/// <summary>
	/// Each shot has exactly one target, so the total equals count. SelectRandomTarget replaces
	/// mTargets with count picks, and the loop walks those picks.
	/// </summary>
	IEnumerator ContinueFireBow_Random_CR(int count, bool isSubSkillCheck = false)
	{
		mActionCount = count;
		mTotalCount = count;

		SelectRandomTarget(count);

		for (int i = 0; i < mTargets.Count; ++i)
		{
			BattleCard target = mTargets[i];
			// Bosses are neither turned toward nor waited on. Other targets get a 0.1s turn and a
			// 0.15s pause before the shot.
			if (target.IsBoss == false)
			{
				Hashtable look = new Hashtable();
				look.Add("looktarget", target.transform);
				look.Add("time", 0.1f);
				iTween.LookTo(mCurrUnit.GetAction.GetParentObj, look);
				yield return new WaitForSeconds(0.15f);
			}

			PlayShoot(ArmyType.None);
			mCurrUnit.GetAction.Tween_Punch(1f, 0.2f);

			if (isSubSkillCheck)
			{
				// The attack uses the loop's captured target, not the card passed in by the
				// bullet.
				mEffect.PlayBullet(i, target, (shot, bulletTarget) =>
				{
					int shadow = 0;
					mShadowAttackList.TryGetValue(shot, out shadow);
					bool isCritical = MonoSingleton<BattleManager>.Instance.Attack(mCurrUnit, target, mSkillInfo, mSkillLevel, shadow, 0);
					SubSkillProcess(target, isCritical);
					mEffect.PlayHit(shot, target, SkillHitEnd);
				});
			}
			else
				mEffect.PlayBullet(i, target, SkillBulletHit);

			yield return new WaitForSeconds(0.25f);
		}
	}

	/// <summary>
	/// Cannon version of the random volley: one single-hit bullet per pick, 0.7s apart.
	/// </summary>
	IEnumerator ContinueFireCannon_Random_CR(int count)
	{
		mActionCount = count;
		mTotalCount = count;

		SelectRandomTarget(count);

		for (int i = 0; i < mTargets.Count; ++i)
		{
			BattleCard target = mTargets[i];
			if (target.IsBoss == false)
			{
				Hashtable look = new Hashtable();
				look.Add("looktarget", target.transform);
				look.Add("time", 0.1f);
				iTween.LookTo(mCurrUnit.GetAction.GetParentObj, look);
				yield return new WaitForSeconds(0.15f);
			}

			PlayShoot(ArmyType.None);
			mEffect.PlayBullet(i, target, SkillCannonSingleHit);
			mCurrUnit.GetAction.Tween_Punch(-2f, 0.5f);
			yield return new WaitForSeconds(0.7f);
		}
	}

	/// <summary>
	/// With a single target this hands off to ContinueFireBow_CR, which sets the counters itself.
	/// </summary>
	IEnumerator MultyFireBow_CR(int count)
	{
		if (mTargets.Count == 1)
			StartCoroutine(ContinueFireBow_CR(count));
		else
		{
			mActionCount = count;
			mTotalCount = mActionCount * mTargets.Count;
			bool isSortUp = true;
			for (int shoot = 0; shoot < mActionCount; ++shoot)
			{
				// Sorting mutates mTargets, and the direction flips each volley so the sweep goes
				// back and forth. For example, Orders 1,2,3 are shot in order 1,2,3, then 3,2,1,
				// then 1,2,3.
				mTargets.Sort((x, y) =>
				{
					return (isSortUp) ? x.Order.CompareTo(y.Order) : y.Order.CompareTo(x.Order);
				});
				isSortUp = !isSortUp;

				for (int i = 0; i < mTargets.Count; ++i)
				{
					BattleCard target = mTargets[i];
					if (target.IsBoss == false)
					{
						Hashtable look = new Hashtable();
						look.Add("looktarget", target.transform);
						look.Add("time", 0.1f);
						iTween.LookTo(mCurrUnit.GetAction.GetParentObj, look);
						yield return new WaitForSeconds(0.1f);
					}

					PlayShoot(ArmyType.None);
					mEffect.PlayBullet(shoot, target, SkillBulletHit);
					mCurrUnit.GetAction.Tween_Punch(1f, 0.1f);
					yield return new WaitForSeconds(0.1f);
				}
				yield return new WaitForSeconds(0.5f);
			}
		}
	}

	/// <summary>
	/// Every round sends one bullet to every target at the same moment, with a single shoot
	/// animation and punch.
	/// </summary>
	IEnumerator MultyFireBow_OneShoot_CR(int count)
	{
		mActionCount = count;
		mTotalCount = mActionCount * mTargets.Count;
		for (int shoot = 0; shoot < mActionCount; ++shoot)
		{
			PlayShoot(ArmyType.None);
			mCurrUnit.GetAction.Tween_Punch(1f, 0.1f);
			for (int i = 0; i < mTargets.Count; ++i)
				mEffect.PlayBullet(shoot, mTargets[i], SkillBulletHit);
			yield return new WaitForSeconds(0.5f);
		}
	}

	/// <summary>
	/// Cannon counterpart of MultyFireBow_CR. A single target goes to ContinueFireCannon_CR with a
	/// 0.7s delay, and more targets get the alternating sweep with 0.3s between bullets.
	/// </summary>
	IEnumerator MultyFireCannon_CR(int count, System.Action<int, BattleCard> callback = null)
	{
		if (mTargets.Count == 1)
			StartCoroutine(ContinueFireCannon_CR(count, 0.7f, callback));
		else
		{
			mActionCount = count;
			mTotalCount = mActionCount * mTargets.Count;
			bool isSortUp = true;
			for (int shoot = 0; shoot < mActionCount; ++shoot)
			{
				mTargets.Sort((x, y) =>
				{
					return (isSortUp) ? x.Order.CompareTo(y.Order) : y.Order.CompareTo(x.Order);
				});
				isSortUp = !isSortUp;

				for (int i = 0; i < mTargets.Count; ++i)
				{
					BattleCard target = mTargets[i];
					if (target.IsBoss == false)
					{
						Hashtable look = new Hashtable();
						look.Add("looktarget", target.transform);
						look.Add("time", 0.1f);
						iTween.LookTo(mCurrUnit.GetAction.GetParentObj, look);
						yield return new WaitForSeconds(0.1f);
					}

					PlayShoot(ArmyType.None);
					mCurrUnit.GetAction.Tween_Punch(-2f, 0.3f);
					if (mTargets.Count > 1)
						mEffect.PlayBullet(i, target, (callback != null) ? callback : SkillCannonMultyHit);
					else
						mEffect.PlayBullet(i, target, (callback != null) ? callback : SkillCannonSingleHit);
					yield return new WaitForSeconds(0.3f);
				}
				yield return new WaitForSeconds(0.5f);
			}
		}
	}

	/// <summary>
	/// Fires at all targets together each round. With sub-skill checking and no callback, each
	/// landing attacks, rolls sub-effects and ends through SkillCannonHitEnd, so SkillEnd comes one
	/// second after the last hit.
	/// </summary>
	IEnumerator MultyFireCannon_OneShoot_CR(int count, bool isSubSkillCheck = false, System.Action<int, BattleCard> callback = null)
	{
		mActionCount = count;
		mTotalCount = mActionCount * mTargets.Count;
		for (int shoot = 0; shoot < mActionCount; ++shoot)
		{
			PlayShoot(ArmyType.None);
			mCurrUnit.GetAction.Tween_Punch(2f, 0.3f);
			for (int i = 0; i < mTargets.Count; ++i)
			{
				if (isSubSkillCheck)
				{
					if (callback != null)
						mEffect.PlayBullet(shoot, mTargets[i], callback);
					else
					{
						mEffect.PlayBullet(shoot, mTargets[i], (shot, target) =>
						{
							int shadow = 0;
							mShadowAttackList.TryGetValue(shot, out shadow);
							bool isCritical = MonoSingleton<BattleManager>.Instance.Attack(mCurrUnit, target, mSkillInfo, mSkillLevel, shadow, 0);
							SubSkillProcess(target, isCritical);
							mEffect.PlayHit(shot, target, SkillCannonHitEnd);
						});
					}
				}
				else
					mEffect.PlayBullet(shoot, mTargets[i], (callback != null) ? callback : SkillCannonSingleHit);
			}
			yield return new WaitForSeconds(0.5f);
		}
	}

	/// <summary>
	/// Tries sub-effect slots 0, 1 and 2 for one target. The key is target.Key*10+slot, so Key 7,
	/// slot 2 gives 72. A slot already in mSubEffectOn is not rolled again on later hits of the
	/// same skill.
	/// </summary>
	void SubSkillProcess(BattleCard target, bool isCritical)
	{
		for (int i = 0; i < 3; ++i)
		{
			int key = target.Key * 10 + i;
			if (mSubEffectOn.Contains(key) == false)
			{
				if (MonoSingleton<BattleManager>.Instance.CheckSubSkill(i, mSkillInfo, mSkillLevel, mCurrUnit, target, isCritical))
					mSubEffectOn.Add(key);
			}
		}
	}

	/// <summary>
	/// Single-slot form of SubSkillProcess. It returns true only when this call newly lands the
	/// effect, and false if the slot was already on or the check failed.
	/// </summary>
	bool SubSkillProcess_One(int slot, BattleCard target, bool isCritical)
	{
		int key = target.Key * 10 + slot;
		if (mSubEffectOn.Contains(key) == false)
		{
			if (MonoSingleton<BattleManager>.Instance.CheckSubSkill(slot, mSkillInfo, mSkillLevel, mCurrUnit, target, isCritical))
			{
				mSubEffectOn.Add(key);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns true if any non-null target has HP at or below zero. An exception is a card that is
	/// not yet immortal but holds an eImmotal sub-skill, which is treated as surviving. An empty
	/// target list gives false.
	/// </summary>
	bool IsTargetDie()
	{
		List<BattleCard> die = new List<BattleCard>();
		if (mTargets.Count == 0)
			return false;

		die.Clear();
		for (int i = 0; i < mTargets.Count; ++i)
		{
			BattleCard target = mTargets[i];
			if (target == null)
				continue;

			if (target.HP <= 0)
			{
				if (target.IsImmotal == false)
				{
					SubSkillData immotalData = target.GetSubSkillData_BestValue(SubSkillType.eImmotal);
					if (immotalData != null)
						continue;
				}
				die.Add(target);
			}
		}
		return (die.Count > 0);
	}

	/// <summary>
	/// Maps the skill's AI type to a condition check. REVIVE, HEAL, CURE and BERSERKER use ai_value
	/// as their threshold. Any type not listed falls back to the buff check over slots 0, 1 and 2.
	/// </summary>
	public bool CheckSkillCondition(BattleCard unit, SkillInfo skillInfo)
	{
		switch (skillInfo.ai_type)
		{
			case SkillInfo.AIType.REVIVE:
				return Condition_Revive(unit, skillInfo.ai_value);

			case SkillInfo.AIType.HEAL:
				return Condition_Heal(unit, skillInfo.ai_value);

			case SkillInfo.AIType.CURE:
				return Condition_Cure(unit, skillInfo.target_type, skillInfo.ai_value);

			case SkillInfo.AIType.BERSERKER:
				return Condition_Berserker(unit, skillInfo.ai_value);

			case SkillInfo.AIType.HARDCODING:
				return Condition_HardCoding(unit, skillInfo);

			case SkillInfo.AIType.All_ACTIVE:
				return true;

			default:
				return Condition_HasBuff(unit, skillInfo, 0, 1, 2);
        }
	}

	/// <summary>
	/// Says whether casting would add something new. Skills aimed at non-enemies count as buffs.
	/// Enemy-aimed skills whose first coefficient type is 0 count as debuffs. Any other skill is
	/// always allowed.
	/// </summary>
	bool Condition_HasBuff(BattleCard unit, SkillInfo skillInfo, params int[] param)
	{
		bool isBuff = (skillInfo.target_type != SkillInfo.TargetType.ENEMY);
		bool isDebuff = (skillInfo.target_type == SkillInfo.TargetType.ENEMY && skillInfo.coefficientInfo[0].coefficient_type == 0);
		if (isBuff == false && isDebuff == false)
			return true;

		foreach (BattleCard target in MonoSingleton<BattleManager>.Instance.GetCardList.Values)
		{
			// Buffs look at the caster's side and debuffs at the other side. A SELF skill looks
			// only at the caster.
			if (isBuff && target.IsEnemy != unit.IsEnemy)
				continue;
			else if (isDebuff && target.IsEnemy == unit.IsEnemy)
				continue;

			if (skillInfo.target_type == SkillInfo.TargetType.SELF && target.Key != unit.Key)
				continue;

			bool hasBuff = false;
			for (int i = 0; i < param.Length; ++i)
			{
				int index = param[i];
				// Each param is a slot index into subEffectInfo, so the skill data must have that
				// many entries.
				SkillSubInfo subInfo = SkillSubTable.GetSkillSubInfo(skillInfo.subEffectInfo[index].link_index);
				if (subInfo == null)
					continue;

				if (isBuff && subInfo.buff_type != SkillSubInfo.BuffType.BUFF)
					continue;
				else if (isDebuff && subInfo.buff_type != SkillSubInfo.BuffType.DEBUFF)
					continue;

				// hasBuff is reset for each card. A card whose listed slots are all null or of the
				// wrong buff type stays false, which makes the skill usable.
				hasBuff = target.HasBuff(isBuff, (SubSkillType)subInfo.sub_type);
				if (hasBuff == true)
					break;
			}
			// True as soon as one candidate lacks every listed effect. The result is false only
			// when every candidate already carries one of them, or when no candidate exists.
			if (hasBuff == false)
				return true;
		}
		return false;
	}

	/// <summary>
	/// Revival is allowed when the caster's side has at least value dead cards.
	/// </summary>
	bool Condition_Revive(BattleCard unit, int value)
	{
		if (unit.IsEnemy)
			return (MonoSingleton<BattleManager>.Instance.GetDeathEnemyList.Count >= value);
		else
			return (MonoSingleton<BattleManager>.Instance.GetDeathAllyList.Count >= value);
	}

	bool Condition_Heal(BattleCard unit, int value)
	{
		foreach (BattleCard targetUnit in MonoSingleton<BattleManager>.Instance.GetCardList.Values)
		{
			if (targetUnit.IsEnemy != unit.IsEnemy || targetUnit.HP <= 0)
				continue;

			// HP as a percentage. For example, 30 of 120 HP gives 25, which passes when value is
			// 25 or more. Dead cards are skipped above.
			float hp = (float)targetUnit.HP / (float)targetUnit.Max_HP * 100f;
			if (hp <= value)
				return true;
		}
		return false;
	}

	/// <summary>
	/// Finds any card in the target group with at least value debuffs. SELF means the caster only,
	/// PARTY the caster's side, PARTY_ONLY that side without the caster, and ENEMY the other side.
	/// Any other type considers every card.
	/// </summary>
	bool Condition_Cure(BattleCard unit, SkillInfo.TargetType targetType, int value)
	{
		foreach (BattleCard targetUnit in MonoSingleton<BattleManager>.Instance.GetCardList.Values)
		{
			if (targetType == SkillInfo.TargetType.SELF && targetUnit.Key != unit.Key)
				continue;

			if (targetType == SkillInfo.TargetType.PARTY)
			{
				if (targetUnit.IsEnemy != unit.IsEnemy)
					continue;
			}
			else if (targetType == SkillInfo.TargetType.PARTY_ONLY)
			{
				if (targetUnit.IsEnemy != unit.IsEnemy || targetUnit.Key == unit.Key)
					continue;
			}
			else if (targetType == SkillInfo.TargetType.ENEMY)
			{
				if (targetUnit.IsEnemy == unit.IsEnemy)
					continue;
			}

			if (targetUnit.GetSkillDebuffList.Count >= value)
				return true;
		}
		return false;
	}

	bool Condition_Berserker(BattleCard unit, int value)
	{
		// The caster's own HP percentage against value, using the same formula as Condition_Heal.
		float hp = (float)unit.HP / (float)unit.Max_HP * 100f;
		if (hp <= value)
			return true;
		return false;
	}

	bool Condition_HardCoding(BattleCard unit, SkillInfo skillInfo)
	{
		// A positive original_index takes priority, so a derived skill entry uses its base skill's
		// rule. IDs without a case are always allowed.
		SkillID id = (SkillID)((skillInfo.original_index > 0) ? skillInfo.original_index : skillInfo.index);
		switch (id)
		{
			case SkillID.PYEONGKANG_2:		return Condition_HasBuff(unit, skillInfo, 0);
			case SkillID.GENSAI_1:			return Condition_HasBuff(unit, skillInfo, 0);
			case SkillID.BUCKINGHAM_2:		return Condition_HasBuff(unit, skillInfo, 2);
			case SkillID.OLYMPIAS_2:		return AI_OLYMPIAS_2(unit);
			case SkillID.BANDIT_BOSS_2:		return Condition_HasBuff(unit, skillInfo, 0);

			default:						return true;
		}
	}

	/// <summary>
	/// True when HasBuff reports false for some card on the caster's side, the caster included.
	/// </summary>
	bool AI_OLYMPIAS_2(BattleCard unit)
	{
		foreach (BattleCard target in MonoSingleton<BattleManager>.Instance.GetCardList.Values)
		{
			if (target.IsEnemy != unit.IsEnemy)
				continue;

			if (target.HasBuff(true, SubSkillType.eAtk, SubSkillType.eDef, SubSkillType.eAttackSpeed) == false)
				return true;
		}
		return false;
	}

	/// <summary>
	/// Scoring check for the caster alone, unlike Condition_HasBuff, which scans the board. It uses
	/// the same ID resolution and slot choices per skill.
	/// </summary>
	public bool CheckAIPoint_Buff(BattleCard unit, SkillInfo skillInfo)
	{
		SkillID id = (SkillID)((skillInfo.original_index > 0) ? skillInfo.original_index : skillInfo.index);
		switch (id)
		{
			case SkillID.GENSAI_1:		return AIPoint_HasBuff(unit, skillInfo, 0);
			case SkillID.BUCKINGHAM_2:	return AIPoint_HasBuff(unit, skillInfo, 2);
			case SkillID.OLYMPIAS_2:	return AIPoint_OLYMPIAS_2(unit);
			case SkillID.BANDIT_BOSS_2:	return AIPoint_HasBuff(unit, skillInfo, 0);

			default:					return AIPoint_HasBuff(unit, skillInfo, 0, 1, 2);
        }
	}

	/// <summary>
	/// Inverse of Condition_HasBuff for the caster: it returns true when the caster already carries
	/// a matching buff or debuff from the listed slots. It returns false when the skill is neither
	/// a buff nor a debuff.
	/// </summary>
	bool AIPoint_HasBuff(BattleCard unit, SkillInfo skillInfo, params int[] param)
	{
		bool isBuff = (skillInfo.target_type != SkillInfo.TargetType.ENEMY);
		bool isDebuff = (skillInfo.target_type == SkillInfo.TargetType.ENEMY && skillInfo.coefficientInfo[0].coefficient_type == 0);
		if (isBuff == false && isDebuff == false)
			return false;

		for (int i = 0; i < param.Length; ++i)
		{
			int index = param[i];
			SkillSubInfo subInfo = SkillSubTable.GetSkillSubInfo(skillInfo.subEffectInfo[index].link_index);
			if (subInfo == null)
				continue;

			if (isBuff && subInfo.buff_type != SkillSubInfo.BuffType.BUFF)
				continue;
			else if (isDebuff && subInfo.buff_type != SkillSubInfo.BuffType.DEBUFF)
				continue;

			if (unit.HasBuff(isBuff, (SubSkillType)subInfo.sub_type))
				return true;
		}
		return false;
	}

	bool AIPoint_OLYMPIAS_2(BattleCard unit)
	{
		return (unit.HasBuff(true, SubSkillType.eAtk, SubSkillType.eDef, SubSkillType.eAttackSpeed));
	}

	/// <summary>
	/// Only ELIZABETH_1 adds points, and only when the caster has eSleep on the debuff side, since
	/// HasBuff is called with false.
	/// </summary>
	public bool CheckAIPoint_AddPoint(BattleCard unit, SkillInfo skillInfo)
	{
		SkillID id = (SkillID)((skillInfo.original_index > 0) ? skillInfo.original_index : skillInfo.index);
		switch (id)
		{
			case SkillID.ELIZABETH_1:	return ELIZABETH_1_AddPoint(unit);

			default:					return false;
		}
	}

	bool ELIZABETH_1_AddPoint(BattleCard unit)
	{
		return unit.HasBuff(false, SubSkillType.eSleep);
	}

	/// <summary>
	/// Starts the passive coroutine for the resolved skill ID. Each one lowers WaitPassiveCount
	/// when done. Unhandled IDs lower it at once, so the count BattleManager waits on still drops.
	/// </summary>
	public void PassiveTurnStart(BattleCard unit, SubSkillData data)
	{
		SkillID id = (SkillID)((data.skillInfo.original_index > 0) ? data.skillInfo.original_index : data.skillInfo.index);
		switch (id)
		{
			case SkillID.SONKWON_3:			StartCoroutine(SONKWON_3(unit, data));		break;
			case SkillID.NOJISIM_3:			StartCoroutine(NOJISIM_3(unit, data));		break;
			case SkillID.YEONCHEONG_3:		StartCoroutine(YEONCHEONG_3(unit, data));	break;
			case SkillID.KENCHOGO_3:		StartCoroutine(KENCHOGO_3(unit, data));		break;
			case SkillID.PYEONGKANG_3:		StartCoroutine(PYEONGKANG_3(unit, data));	break;

			case SkillID.LANCELOT_3:		StartCoroutine(LANCELOT_3(unit, data));		break;
			case SkillID.GAWEIN_3:			StartCoroutine(GAWEIN_3(unit, data));		break;
			case SkillID.CRATOS_3:			StartCoroutine(CRATOS_3(unit, data));		break;
			case SkillID.HELENE_3:			StartCoroutine(HELENE_3(unit, data));		break;
			case SkillID.ASTOLFO_3:			StartCoroutine(ASTOLFO_3(unit, data));		break;

			default:
				MonoSingleton<BattleManager>.Instance.WaitPassiveCount--;
				break;
		}
	}

	IEnumerator SONKWON_3(BattleCard unit, SubSkillData data)
	{
		if (unit.HP < unit.Max_HP)
		{
			// The heal only happens when Utility.Random passes for data.rate over a 0 to 100
			// range, and only if the caster is wounded.
			if (Utility.Random(data.rate, 0, 100))
			{
				MonoSingleton<BattleManager>.Instance.SubType_Heal(unit, data.value, data.skillInfo.GetSkillName);
				MonoSingleton<EffectManager>.Instance.GetSkillEffect("hit_skill_heal", "hit", unit.GetAction.GetEffectPos);
				yield return new WaitForSeconds(1f);
			}
		}

		MonoSingleton<BattleManager>.Instance.WaitPassiveCount--;
	}

	/// <summary>
	/// Stacks data.value onto this skill's entry in the caster's eAtk passive list each turn, with
	/// data.rate acting as a cap. For example, value 5 and rate 20 give 5, 10, 15, 20 and then
	/// stop. The last step can overshoot, as when value 18 plus 5 becomes 23.
	/// </summary>
	IEnumerator NOJISIM_3(BattleCard unit, SubSkillData data)
	{
		SubSkillData findData = null;
		List<SubSkillData> list;
		bool isCheck = true;
		if (unit.GetActivePassiveList.TryGetValue(SubSkillType.eAtk, out list))
		{
			int index = 0;
			int iMax = list.Count;
			for (; index < iMax; index++)
			{
				SubSkillData haveData = list[index];
				if (haveData.skillInfo != null && haveData.skillInfo.index == data.skillInfo.index)
				{
					findData = haveData;
					if (haveData.value >= data.rate)
						isCheck = false;
					break;
				}
			}
		}
		else
		{
			// The new list is registered on the card so later turns find the same entry.
			list = new List<SubSkillData>();
			unit.GetActivePassiveList.Add(SubSkillType.eAtk, list);
		}

		if (isCheck)
		{
			if (findData == null)
			{
				findData = new SubSkillData();
				list.Add(findData);
			}

			findData.skillInfo = data.skillInfo;
			findData.value += data.value;
			findData.caster = unit.Key;
			findData.ShowSubEffectName();
			MonoSingleton<EffectManager>.Instance.GetSkillEffect("hit_skill_atkup", "hit", unit.GetAction.GetEffectPos, 2f);
			yield return new WaitForSeconds(1f);
		}
		MonoSingleton<BattleManager>.Instance.WaitPassiveCount--;
	}

	/// <summary>
	/// Heals the caster by data.value every turn it is below max HP. There is no chance roll,
	/// unlike SONKWON_3.
	/// </summary>
	IEnumerator YEONCHEONG_3(BattleCard unit, SubSkillData data)
	{
		if (unit.HP < unit.Max_HP)
		{
			MonoSingleton<BattleManager>.Instance.SubType_Heal(unit, data.value, data.skillInfo.GetSkillName);
			MonoSingleton<EffectManager>.Instance.GetSkillEffect("hit_skill_heal", "hit", unit.GetAction.GetEffectPos);
			yield return new WaitForSeconds(1f);
		}

		MonoSingleton<BattleManager>.Instance.WaitPassiveCount--;
	}

	/// <summary>
	/// Heals wounded allies other than the caster, lowest HP ratio first, up to data.remainTurn of
	/// them. For example, ratios 0.3, 0.8 and 0.5 with remainTurn 2 heal the 0.3 and 0.5 cards.
	/// </summary>
	IEnumerator KENCHOGO_3(BattleCard unit, SubSkillData data)
	{
		List<BattleCard> healTargetList = new List<BattleCard>();
		foreach (BattleCard target in MonoSingleton<BattleManager>.Instance.GetCardList.Values)
		{
			if (target.Key == unit.Key)
				continue;

			if (target.IsEnemy != unit.IsEnemy)
				continue;

			// TargetAIPoint is overwritten as scratch space for the HP ratio used in the sort
			// below.
			target.TargetAIPoint = (double)target.HP / (double)target.Max_HP;
			if (target.TargetAIPoint < 1.0)
				healTargetList.Add(target);
		}

		if (healTargetList.Count > 0)
		{
			healTargetList.Sort((x, y) =>
			{
				return x.TargetAIPoint.CompareTo(y.TargetAIPoint);
			});
			data.ShowSubEffectName();

			int index = 0;
			int indexMax = healTargetList.Count;
			for (; index < indexMax; ++index)
			{
				if (index >= data.remainTurn) break;

				BattleCard target = healTargetList[index];
				MonoSingleton<BattleManager>.Instance.SubType_Heal(target, data.value);
				MonoSingleton<EffectManager>.Instance.GetSkillEffect("hit_skill_heal", "hit", target.GetAction.GetEffectPos);
			}
			yield return new WaitForSeconds(1f);
		}
		MonoSingleton<BattleManager>.Instance.WaitPassiveCount--;
	}

	/// <summary>
	/// Picks one random card on the caster's side, the caster included, among those with any
	/// debuff, and calls DeleteAllSubSkill(false) on it. Nothing happens when no card is debuffed.
	/// </summary>
	IEnumerator PYEONGKANG_3(BattleCard unit, SubSkillData data)
	{
		List<BattleCard> randomList = null;
		foreach (BattleCard target in MonoSingleton<BattleManager>.Instance.GetCardList.Values)
		{
			if (target.IsEnemy != unit.IsEnemy)
				continue;

			if (target.GetSkillDebuffList.Count > 0)
			{
				if (randomList == null)
					randomList = new List<BattleCard>();
				randomList.Add(target);
			}
		}

		if (randomList != null)
		{
			int rand = Random.Range(0, randomList.Count);
			BattleCard selectTarget = randomList[rand];
			selectTarget.DeleteAllSubSkill(false);
			data.ShowSubEffectName();
			MonoSingleton<EffectManager>.Instance.GetSkillEffect("hit_skill_cure", "hit", selectTarget.GetAction.GetEffectPos);
			yield return new WaitForSeconds(1f);
		}
		MonoSingleton<BattleManager>.Instance.WaitPassiveCount--;
	}

	/// <summary>
	/// Removes up to data.rate randomly chosen debuff types from the caster, then heals it by
	/// data.value. For example, 3 debuffs with rate 2 leave one debuff.
	/// </summary>
	IEnumerator LANCELOT_3(BattleCard unit, SubSkillData data)
	{
		if (unit.GetSkillDebuffList.Count > 0)
		{
			List<SubSkillType> debuffList = new List<SubSkillType>(unit.GetSkillDebuffList.Keys);
			int index = 0;
			int iMax = data.rate;
			for (; index < iMax && debuffList.Count > 0; ++index)
			{
				int rand = Random.Range(0, debuffList.Count);
				SubSkillType type = debuffList[rand];
				debuffList.RemoveAt(rand);
				unit.GetSkillDebuffList.Remove(type);
			}
			// Debuffs were removed straight from the dictionary, so the HUD and the state flags
			// are refreshed afterwards.
			unit.HudItem.Update_SubSkill();
			unit.Check_SubState();
			MonoSingleton<BattleManager>.Instance.SubType_Heal(unit, data.value, data.skillInfo.GetSkillName);
			MonoSingleton<EffectManager>.Instance.GetSkillEffect("hit_skill_cure", "hit", unit.GetAction.GetEffectPos, 2f);
			yield return new WaitForSeconds(.5f);
		}
		MonoSingleton<BattleManager>.Instance.WaitPassiveCount--;
	}

	/// <summary>
	/// Uses remainTurn on this skill's eAtk passive entry as a turn counter. value is reset to 0
	/// every turn and set to data.value only when the counter is a multiple of 3, so turns 1 and 2
	/// give no bonus and turn 3 does.
	/// </summary>
	IEnumerator GAWEIN_3(BattleCard unit, SubSkillData data)
	{
		SubSkillData findData = null;
		List<SubSkillData> list;
		if (unit.GetActivePassiveList.TryGetValue(SubSkillType.eAtk, out list))
		{
			int index = 0;
			int iMax = list.Count;
			for (; index < iMax; index++)
			{
				SubSkillData haveData = list[index];
				if (haveData.skillInfo != null && haveData.skillInfo.index == data.skillInfo.index)
				{
					findData = haveData;
					break;
				}
			}
		}
		else
		{
			list = new List<SubSkillData>();
			unit.GetActivePassiveList.Add(SubSkillType.eAtk, list);
		}

		if (findData == null)
		{
			findData = new SubSkillData();
			list.Add(findData);
		}

		findData.skillInfo = data.skillInfo;
		findData.value = 0;
		findData.caster = unit.Key;
		findData.remainTurn++;
		if (findData.remainTurn % 3 == 0)
		{
			findData.value += data.value;
			findData.ShowSubEffectName();
			MonoSingleton<EffectManager>.Instance.GetSkillEffect("hit_skill_atkup", "hit", unit.GetAction.GetEffectPos, 2f);
			yield return new WaitForSeconds(1f);
		}
		MonoSingleton<BattleManager>.Instance.WaitPassiveCount--;
	}
}
