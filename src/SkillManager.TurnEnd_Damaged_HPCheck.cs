/*
 * Resolves character-specific passive skills at several battle hooks: the end of a turn, taking
 * damage, a change in HP, stat calculation, and a coordinated follow-up attack. Each public entry
 * point picks the skill id from original_index when it is positive and from index otherwise, then
 * switches to one handler per skill. Every turn-end path lowers BattleManager.WaitPassiveCount
 * exactly once; coroutine handlers do it after their optional one-second pause, and synchronous
 * ones do it directly. The ZANDARC_3 handlers share state on the card: the HP check arms a
 * countdown in CountingSkillList and adds an attack entry to GetActivePassiveList, the stat hook
 * gives no bonus while that countdown exists, and the turn-end hook counts it down and removes
 * both. The coordinated attack reads the class fields mCurrUnit, mSkillInfo and mTargets, and
 * writes mHitTrans.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class SkillManager : MonoSingleton<SkillManager>
{
	/// <summary>
	/// Increments data.remainTurn on every call and uses it as a turn counter, so the skill acts on
	/// calls 3, 6, 9 and so on. On those calls it looks for the living same-side card other than
	/// unit with the lowest HP ratio, charges unit part of its own HP, and heals that card.
	/// </summary>
	private IEnumerator CRATOS_3(BattleCard unit, SubSkillData data)
	{
		data.remainTurn++;
		if (data.remainTurn % 3 == 0)
		{
			BattleCard healTarget = null;
			// The search starts at a ratio of 1 and needs a strictly lower value, so allies at
			// full HP are never chosen. If every ally is full or dead, healTarget stays null and
			// nothing is charged or healed.
			float bestHP = 1f;
			// The card dictionary's values are walked by hand, and the finally block disposes the
			// enumerator even if the loop throws.
			IEnumerator enumerator = MonoSingleton<BattleManager>.Instance.GetCardList.Values.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					BattleCard ally = (BattleCard)enumerator.Current;
					if (ally.Key == unit.Key)
					{
						continue;
					}
					if (ally.IsEnemy != unit.IsEnemy || ally.HP <= 0)
					{
						continue;
					}
					// Example: an ally at 300 of 1000 HP gives 0.3 and replaces a previous best of
					// 0.5.
					float currHp = (float)ally.HP / (float)ally.Max_HP;
					if (currHp < bestHP)
					{
						healTarget = ally;
						bestHP = currHp;
					}
				}
			}
			finally
			{
				IDisposable disposable;
				if ((disposable = (enumerator as IDisposable)) != null)
				{
					disposable.Dispose();
				}
			}
			if (healTarget != null)
			{
				// The cost is data.rate percent of unit's current HP, truncated to an int. With
				// 800 HP and a rate of 10 this is 80. A small HP can truncate to 0, which skips
				// the damage call but still heals.
				int damage = (int)((double)unit.HP * data.rate * 0.01);
				if (damage > 0)
				{
					unit.DamageProcess(DamageType.eNormal, damage, true, true);
				}
				data.ShowSubEffectName();
				// The heal amount is data.value, independent of the HP unit paid.
				MonoSingleton<BattleManager>.Instance.SubType_Heal(healTarget, data.value, string.Empty, true);
				MonoSingleton<EffectManager>.Instance.GetSkillEffect("hit_skill_heal", "hit", healTarget.GetAction.GetEffectPos, 1f);
				yield return new WaitForSeconds(1f);
			}
		}
		// This runs whether or not the skill triggered, so the pending-passive count is lowered
		// once per call.
		MonoSingleton<BattleManager>.Instance.WaitPassiveCount--;
	}

	/// <summary>
	/// After a successful Utility.Random roll with data.rate, this gives every card on unit's side,
	/// unit included, a critical-rate buff for data.remainTurn turns with strength data.value.
	/// There is no HP check, so every card on that side is included. It then pauses once for one
	/// second before lowering the counter.
	/// </summary>
	private IEnumerator HELENE_3(BattleCard unit, SubSkillData data)
	{
		if (Utility.Random(data.rate, 0, 100))
		{
			data.ShowSubEffectName();
			IEnumerator enumerator = MonoSingleton<BattleManager>.Instance.GetCardList.Values.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					BattleCard ally = (BattleCard)enumerator.Current;
					if (ally.IsEnemy == unit.IsEnemy)
					{
						SkillSubInfo subInfo = SkillSubTable.GetSkillSubInfo(SubSkillType.eCriticalRate, SkillSubInfo.BuffType.BUFF);
						ally.SubSkillProcess(unit.Key, subInfo, data.remainTurn, data.value, false, 100, true);
						MonoSingleton<EffectManager>.Instance.GetSkillEffect("hit_skill_criup", "hit", ally.GetAction.GetEffectPos, 2f);
					}
				}
			}
			finally
			{
				IDisposable disposable;
				if ((disposable = (enumerator as IDisposable)) != null)
				{
					disposable.Dispose();
				}
			}
			yield return new WaitForSeconds(1f);
		}
		MonoSingleton<BattleManager>.Instance.WaitPassiveCount--;
	}

	/// <summary>
	/// After a successful roll, this removes all of unit's sub skills if unit carries any debuff.
	/// Otherwise it grants one random self-buff.
	/// </summary>
	private IEnumerator ASTOLFO_3(BattleCard unit, SubSkillData data)
	{
		if (Utility.Random(data.rate, 0, 100))
		{
			data.ShowSubEffectName();
			if (unit.GetSkillDebuffList.Count > 0)
			{
				unit.DeleteAllSubSkill(false);
			}
			else
			{
				// These three arrays are parallel: one random index selects the buff type, its
				// value and its effect together. For example, index 2 gives critical rate 30 with
				// the criup effect, and the shield entry takes its strength from data.value.
				SubSkillType[] subType = new SubSkillType[]
				{
					SubSkillType.eAtk,
					SubSkillType.eDef,
					SubSkillType.eCriticalRate,
					SubSkillType.eShield
				};
				int[] value = new int[]
				{
					50,
					50,
					30,
					data.value
				};
				string[] effectName = new string[]
				{
					"hit_skill_atkup",
					"hit_skill_defup",
					"hit_skill_criup",
					"hit_skill_guard"
				};
				// The int overload of Random.Range excludes the upper bound, so rand is 0 to 3.
				int rand = UnityEngine.Random.Range(0, subType.Length);
				SkillSubInfo subInfo = SkillSubTable.GetSkillSubInfo(subType[rand], SkillSubInfo.BuffType.BUFF);
				unit.SubSkillProcess(unit.Key, subInfo, data.remainTurn, value[rand], false, 100, true);
				MonoSingleton<EffectManager>.Instance.GetSkillEffect(effectName[rand], "hit", unit.GetAction.GetEffectPos, 2f);
			}
			yield return new WaitForSeconds(1f);
		}
		MonoSingleton<BattleManager>.Instance.WaitPassiveCount--;
	}

	/// <summary>
	/// Dispatches turn-end passives. Unlisted ids lower WaitPassiveCount here, so every call lowers
	/// it once. HIDEYOSHI_3, ZANDARC_3 and TOMAS_3 run synchronously; the others run as coroutines.
	/// </summary>
	public void PassiveTurnEnd(BattleCard unit, SubSkillData data)
	{
		// Example: with original_index 0 and index 512, the id is 512. With original_index 300,
		// the id is 300 regardless of index.
		SkillID skill_id = (SkillID)((data.skillInfo.original_index <= 0) ? data.skillInfo.index : data.skillInfo.original_index);
		switch (skill_id)
		{
		case SkillID.YEONGAESOMUN_3:
			base.StartCoroutine(this.YEONGAESOMUN_3(unit, data));
			break;
		case SkillID.HONGKILDONG_3:
			base.StartCoroutine(this.HONGKILDONG_3(unit, data));
			break;
		case SkillID.HIDEYOSHI_3:
			this.HIDEYOSHI_3(unit, data);
			break;
		case SkillID.HECTOR_3:
			base.StartCoroutine(this.HECTOR_3(unit, data));
			break;
		case SkillID.ZANDARC_3:
			this.ZANDARC_3_TurnEnd(unit, data);
			break;
		case SkillID.TOMAS_3:
			this.TOMAS_3_TurnEnd(unit, data);
			break;
		case SkillID.ABYSS_RAW_3:
			base.StartCoroutine(this.ABYSS_RAW_3(unit, data));
			break;
		default:
			MonoSingleton<BattleManager>.Instance.WaitPassiveCount--;
			break;
		}
	}

	/// <summary>
	/// Acts only when unit.IsCritical is set. It tries an attack buff first, then a critical-damage
	/// buff. The second call shows the skill name only if the first did not apply, so the name
	/// appears at most once. The effect and pause happen if either buff applied.
	/// </summary>
	private IEnumerator YEONGAESOMUN_3(BattleCard unit, SubSkillData data)
	{
		if (unit.IsCritical)
		{
			bool isAdd_Atk = this.YEONGAESOMUN_ADD_BUFF(unit, data, SubSkillType.eAtk, true);
			bool isAdd_Crt = this.YEONGAESOMUN_ADD_BUFF(unit, data, SubSkillType.eCriticalDamage, !isAdd_Atk);
			if (isAdd_Atk || isAdd_Crt)
			{
				MonoSingleton<EffectManager>.Instance.GetSkillEffect("hit_skill_atkup", "hit", unit.GetAction.GetEffectPos, 2f);
				yield return new WaitForSeconds(1f);
			}
		}
		MonoSingleton<BattleManager>.Instance.WaitPassiveCount--;
	}

	/// <summary>
	/// Writes the buff directly into unit's buff data instead of going through SubSkillProcess. If
	/// the table has no entry for type, it changes nothing and still returns true.
	/// </summary>
	private bool YEONGAESOMUN_ADD_BUFF(BattleCard unit, SubSkillData data, SubSkillType type, bool isShowSubEffectName = true)
	{
		bool result = true;
		SkillSubInfo skillSubInfo = SkillSubTable.GetSkillSubInfo(type, SkillSubInfo.BuffType.BUFF);
		if (skillSubInfo != null)
		{
			int remainTurn = data.remainTurn;
			SubSkillData skillBuffData = unit.GetSkillBuffData(true, type);
			if (skillBuffData != null)
			{
				// An existing buff with at least as many turns left blocks the refresh. For
				// example, an existing 3 turns against a new 2 is refused, while a new 4
				// overwrites the entry. The value is replaced, not added.
				if (remainTurn <= skillBuffData.remainTurn)
				{
					unit.HudItem.ShowBuff(skillSubInfo, type, false);
					result = false;
				}
			}
			else
			{
				// With no existing entry, an empty one is registered first and then filled in by
				// the block below.
				skillBuffData = new SubSkillData();
				unit.AddSkillBuffData(true, type, skillBuffData);
			}
			if (result)
			{
				skillBuffData.caster = unit.Key;
				skillBuffData.subInfo = skillSubInfo;
				skillBuffData.remainTurn = remainTurn;
				skillBuffData.value = data.value;
				if (isShowSubEffectName)
				{
					data.ShowSubEffectName();
				}
				unit.HudItem.ShowBuff(skillSubInfo, type, false);
				unit.HudItem.Update_SubSkill();
			}
		}
		return result;
	}

	/// <summary>
	/// Uses the same refresh-or-refuse rule as YEONGAESOMUN_ADD_BUFF, written inline for attack
	/// speed. It plays the effect and waits only when the buff was written.
	/// </summary>
	private IEnumerator HONGKILDONG_3(BattleCard unit, SubSkillData data)
	{
		if (unit.IsCritical)
		{
			bool isAdd = true;
			SkillSubInfo subInfo = SkillSubTable.GetSkillSubInfo(SubSkillType.eAttackSpeed, SkillSubInfo.BuffType.BUFF);
			if (subInfo != null)
			{
				int turn = data.remainTurn;
				SubSkillData haveData = unit.GetSkillBuffData(true, SubSkillType.eAttackSpeed);
				if (haveData != null)
				{
					if (turn <= haveData.remainTurn)
					{
						unit.HudItem.ShowBuff(subInfo, SubSkillType.eAttackSpeed, false);
						isAdd = false;
					}
				}
				else
				{
					haveData = new SubSkillData();
					unit.AddSkillBuffData(true, SubSkillType.eAttackSpeed, haveData);
				}
				if (isAdd)
				{
					haveData.caster = unit.Key;
					haveData.subInfo = subInfo;
					haveData.remainTurn = turn;
					haveData.value = data.value;
					data.ShowSubEffectName();
					unit.HudItem.ShowBuff(subInfo, SubSkillType.eAttackSpeed, false);
					unit.HudItem.Update_SubSkill();
					MonoSingleton<EffectManager>.Instance.GetSkillEffect("hit_skill_atkspdup", "hit", unit.GetAction.GetEffectPos, 2f);
					yield return new WaitForSeconds(1f);
				}
			}
		}
		MonoSingleton<BattleManager>.Instance.WaitPassiveCount--;
	}

	/// <summary>
	/// Being synchronous, it lowers the counter at once, before any early return. It acts only when
	/// unit owns the saved current turn and IsTargetDie reports true; it then flags IsTurnRecovery
	/// on BattleManager.
	/// </summary>
	private void HIDEYOSHI_3(BattleCard unit, SubSkillData data)
	{
		MonoSingleton<BattleManager>.Instance.WaitPassiveCount--;
		if (MonoSingleton<BattleManager>.Instance.GetSaveCurrTurn == null || MonoSingleton<BattleManager>.Instance.GetSaveCurrTurn.Key != unit.Key)
		{
			return;
		}
		if (this.IsTargetDie())
		{
			data.ShowSubEffectName();
			MonoSingleton<BattleManager>.Instance.IsTurnRecovery = true;
		}
	}

	private IEnumerator HECTOR_3(BattleCard unit, SubSkillData data)
	{
		// The int overload of Random.Range gives 1 to 4. A value of 1 does nothing; 2 buffs unit's
		// attack; 3 lowers a random enemy's attack; 4 stuns a random enemy.
		int rand = UnityEngine.Random.Range(1, 5);
		if (rand > 1)
		{
			data.ShowSubEffectName();
			if (rand == 2)
			{
				SkillSubInfo subInfo = SkillSubTable.GetSkillSubInfo(SubSkillType.eAtk, SkillSubInfo.BuffType.BUFF);
				// Unlike the other self-buffs here, data.rate is passed in the position where the
				// other calls pass 100.
				unit.SubSkillProcess(unit.Key, subInfo, data.remainTurn, data.value, false, data.rate, true);
				MonoSingleton<EffectManager>.Instance.GetSkillEffect("hit_skill_atkup", "hit", unit.GetAction.GetEffectPos, 2f);
				yield return new WaitForSeconds(1f);
			}
			else if (rand > 2)
			{
				// Only living cards on the opposite side are candidates. With none, no effect or
				// pause happens.
				List<BattleCard> enemyList = new List<BattleCard>();
				IEnumerator enumerator = MonoSingleton<BattleManager>.Instance.GetCardList.Values.GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						BattleCard enemy = (BattleCard)enumerator.Current;
						if (enemy.IsEnemy != unit.IsEnemy)
						{
							if (enemy.HP > 0)
							{
								enemyList.Add(enemy);
							}
						}
					}
				}
				finally
				{
					IDisposable disposable;
					if ((disposable = (enumerator as IDisposable)) != null)
					{
						disposable.Dispose();
					}
				}
				if (enemyList.Count > 0)
				{
					int arrRand = UnityEngine.Random.Range(0, enemyList.Count);
					BattleCard selectEnemy = enemyList[arrRand];
					// Both outcomes use the DEBUFF table, so eAtk here becomes an attack-down
					// debuff when rand is 3, and any other value reaching this point (4) becomes a
					// stun.
					SubSkillType subType = (rand != 3) ? SubSkillType.eSturn : SubSkillType.eAtk;
					// The debuff is applied only on SUCCESS, but the effect and the one-second
					// pause follow either way.
					if (MonoSingleton<BattleManager>.Instance.IsActiveHitSubSkill(true, data.rate, (int)subType, unit, selectEnemy) == SubEffectHitType.SUCCESS)
					{
						SkillSubInfo subInfo2 = SkillSubTable.GetSkillSubInfo(subType, SkillSubInfo.BuffType.DEBUFF);
						selectEnemy.SubSkillProcess(unit.Key, subInfo2, data.remainTurn, data.value, false, data.rate, true);
					}
					MonoSingleton<EffectManager>.Instance.GetSkillEffect((rand != 3) ? "hit_skill_sturn" : "hit_skill_atkdown", "hit", selectEnemy.GetAction.GetEffectPos, 2f);
					yield return new WaitForSeconds(1f);
				}
			}
		}
		MonoSingleton<BattleManager>.Instance.WaitPassiveCount--;
	}

	/// <summary>
	/// Counts down the entry that ZANDARC_3_HPCheck stored under this skill index. When the count
	/// reaches 1, eff_compress2 is swapped for eff_compress. When it reaches 0, the effect stops,
	/// this skill's entries are removed from the eAtk active passive list (the key too if the list
	/// empties), and the counter is deleted. Example: armed with 3, turn ends give 2, then 1
	/// (effect swap), then 0 (cleanup). Without an entry, it only lowers WaitPassiveCount.
	/// </summary>
	private void ZANDARC_3_TurnEnd(BattleCard unit, SubSkillData data)
	{
		int count = 0;
		if (unit.CountingSkillList.TryGetValue(data.skillInfo.index, out count))
		{
			count--;
			unit.CountingSkillList[data.skillInfo.index] = count;
			if (count == 0)
			{
				unit.GetAction.StopEffect(EffectID.eff_compress);
				List<SubSkillData> skillList;
				if (unit.GetActivePassiveList.TryGetValue(SubSkillType.eAtk, out skillList))
				{
					skillList.RemoveAll((SubSkillData x) => x.skillInfo.index == data.skillInfo.index);
					if (skillList.Count == 0)
					{
						unit.GetActivePassiveList.Remove(SubSkillType.eAtk);
					}
				}
				unit.CountingSkillList.Remove(data.skillInfo.index);
			}
			else if (count == 1)
			{
				unit.GetAction.StopEffect(EffectID.eff_compress2);
				unit.GetAction.PlayEffect(EffectID.eff_compress);
			}
		}
		MonoSingleton<BattleManager>.Instance.WaitPassiveCount--;
	}

	/// <summary>
	/// Lowers the counter first so every early return still counts. It acts only for the unit
	/// owning the saved turn whose first target in mTargets is on the other side.
	/// </summary>
	private void TOMAS_3_TurnEnd(BattleCard unit, SubSkillData data)
	{
		MonoSingleton<BattleManager>.Instance.WaitPassiveCount--;
		if (MonoSingleton<BattleManager>.Instance.GetSaveCurrTurn == null || MonoSingleton<BattleManager>.Instance.GetSaveCurrTurn.Key != unit.Key)
		{
			return;
		}
		if (this.mTargets.Count == 0)
		{
			return;
		}
		BattleCard target = this.mTargets[0];
		if (target.IsEnemy == unit.IsEnemy)
		{
			return;
		}
		// With no lock yet, it always flags IsTurnRecovery. A living target becomes LookTarget
		// with a fresh SubSkillData carrying skill info 2433 and a HUD lock; a dead target goes to
		// TOMAS_3_LookTargetDeath instead.
		if (unit.LookTarget == null)
		{
			MonoSingleton<BattleManager>.Instance.IsTurnRecovery = true;
			if (target.HP > 0)
			{
				unit.LookTarget = target;
				unit.LookSubData = new SubSkillData();
				unit.LookSubData.skillInfo = SkillTable.GetSkillInfo(2433);
				unit.HudItem.LockInfTarget(true, target);
				data.ShowSubEffectName();
			}
			else
			{
				this.TOMAS_3_LookTargetDeath(unit, null);
			}
		}
		else if (target.HP <= 0)
		{
			// With a lock already set, it is cleared when mTargets[0] is dead. That target need
			// not be the locked card.
			unit.LookTarget = null;
		}
	}

	/// <summary>
	/// Uses the same every-third-call counter as CRATOS_3 and grants two different random
	/// self-buffs. Unlike the other coroutines, it pauses one second on every call, triggered or
	/// not.
	/// </summary>
	private IEnumerator ABYSS_RAW_3(BattleCard unit, SubSkillData data)
	{
		data.remainTurn++;
		if (data.remainTurn % 3 == 0)
		{
			data.ShowSubEffectName();
			List<SubSkillType> buffList = new List<SubSkillType>
			{
				SubSkillType.eAtk,
				SubSkillType.eDef,
				SubSkillType.eCriticalRateDown,
				SubSkillType.eCriticalRate,
				SubSkillType.eCriticalDamage
			};
			int i = 0;
			while (i < 2)
			{
				int rand = UnityEngine.Random.Range(0, buffList.Count);
				SubSkillType type = buffList[rand];
				// Attack and defense get 50 and the other types get 30. For example, picking eDef
				// then eCriticalDamage gives 50 then 30.
				int value = (type != SubSkillType.eAtk && type != SubSkillType.eDef) ? 30 : 50;
				SkillSubInfo subInfo = SkillSubTable.GetSkillSubInfo(type, SkillSubInfo.BuffType.BUFF);
				// data.value is passed in the turn-count position, where the other handlers pass
				// data.remainTurn.
				unit.SubSkillProcess(unit.Key, subInfo, data.value, value, false, 100, true);
				// Only the first pick plays an effect; every type other than attack or defense
				// uses the criup effect.
				if (i == 0)
				{
					string effectName = string.Empty;
					switch (type)
					{
					case SubSkillType.eAtk:
						effectName = "hit_skill_atkup";
						break;
					case SubSkillType.eDef:
						effectName = "hit_skill_defup";
						break;
					default:
						effectName = "hit_skill_criup";
						break;
					}
					MonoSingleton<EffectManager>.Instance.GetSkillEffect(effectName, "hit", unit.GetAction.GetEffectPos, 1f);
				}
				// Removing the pick means the second draw, over 4 entries instead of 5, cannot
				// repeat it.
				buffList.RemoveAt(rand);
				i++;
			}
		}
		yield return new WaitForSeconds(1f);
		MonoSingleton<BattleManager>.Instance.WaitPassiveCount--;
	}

	/// <summary>
	/// Dispatches on-damaged passives. This path has no default branch and does not touch
	/// WaitPassiveCount, so unlisted ids do nothing.
	/// </summary>
	public void PassiveDamaged(BattleCard attacker, BattleCard target, SubSkillData data)
	{
		SkillID skill_id = (SkillID)((data.skillInfo.original_index <= 0) ? data.skillInfo.index : data.skillInfo.original_index);
		switch (skill_id)
		{
		case SkillID.JOJO_2:
			this.JOJO_2_DAMAGED(attacker, target, data);
			break;
		case SkillID.PHILIPPOS_3:
			this.PHILIPPOS_3(target, data);
			break;
		case SkillID.DALTANYANG_2:
			this.DALTANYANG_3(attacker, target, data);
			break;
		}
	}

	/// <summary>
	/// Stacks an attack passive on the damaged card. It finds this skill's entry in the eAtk active
	/// list, and remainTurn serves as the stack count. Each hit adds data.value until value reaches
	/// data.rate. Example with value 5 and rate 20: the value goes 5, 10, 15, 20 over four hits,
	/// and later hits leave it at 20 while still showing "x4".
	/// </summary>
	private void PHILIPPOS_3(BattleCard target, SubSkillData data)
	{
		SubSkillData skillData = null;
		bool isAdd = true;
		List<SubSkillData> initList;
		if (target.GetActivePassiveList.TryGetValue(SubSkillType.eAtk, out initList))
		{
			int i = 0;
			int length = initList.Count;
			while (i < length)
			{
				SubSkillData initData = initList[i];
				// Entries without skillInfo are skipped. The loop stops at the first match, so
				// only one entry per skill index is ever updated.
				if (initData.skillInfo != null)
				{
					if (initData.skillInfo.index == data.skillInfo.index)
					{
						skillData = initData;
						if (initData.value >= data.rate)
						{
							isAdd = false;
						}
						break;
					}
				}
				i++;
			}
		}
		else
		{
			initList = new List<SubSkillData>();
			target.GetActivePassiveList.Add(SubSkillType.eAtk, initList);
		}
		if (isAdd)
		{
			// A null here means no matching entry existed, either because the list is new or
			// because no entry matched, so a new entry starts from value 0 and count 0.
			if (skillData == null)
			{
				skillData = new SubSkillData();
				initList.Add(skillData);
			}
			skillData.skillInfo = data.skillInfo;
			skillData.value += data.value;
			skillData.remainTurn++;
			skillData.caster = target.Key;
		}
		// The name, count and effect are shown even when the cap prevented an increase.
		string subName = string.Format("{0}x{1}", skillData.skillInfo.GetSkillName, skillData.remainTurn);
		target.HudItem.ShowSubEffectName(true, subName);
		MonoSingleton<EffectManager>.Instance.GetSkillEffect("hit_skill_atkup", "hit", target.GetAction.GetEffectPos, 2f);
	}

	/// <summary>
	/// When the attacker carries a curse, the damaged card gains an attack-speed buff from its own
	/// skill data, cast by itself with 100 in the chance position.
	/// </summary>
	private void DALTANYANG_3(BattleCard attacker, BattleCard target, SubSkillData data)
	{
		if (!attacker.HasSubEffect(new SubSkillType[]
		{
			SubSkillType.eCurse
		}))
		{
			return;
		}
		SkillSubInfo info = SkillSubTable.GetSkillSubInfo(SubSkillType.eAttackSpeed, SkillSubInfo.BuffType.BUFF);
		if (info == null)
		{
			return;
		}
		target.SubSkillProcess(target.Key, info, data.remainTurn, data.value, false, 100, true);
		MonoSingleton<EffectManager>.Instance.GetSkillEffect("hit_skill_atkspdup", "hit", target.GetAction.GetEffectPos, 2f);
		target.HudItem.ShowSubEffectName(true, data.skillInfo.GetSkillName);
	}

	/// <summary>
	/// Works only while the target's skill slot 1 has cooldown above 0. It then rolls a hit check
	/// with data.rate from target against attacker and, on SUCCESS, puts a taunt debuff cast by
	/// target on the attacker.
	/// </summary>
	private void JOJO_2_DAMAGED(BattleCard attacker, BattleCard target, SubSkillData data)
	{
		if (target.SkillCoolDown[1] <= 0)
		{
			return;
		}
		if (MonoSingleton<BattleManager>.Instance.IsActiveHitSubSkill(true, data.rate, (int)SubSkillType.eTaunt, target, attacker) == SubEffectHitType.SUCCESS)
		{
			SkillSubInfo info = SkillSubTable.GetSkillSubInfo(SubSkillType.eTaunt, SkillSubInfo.BuffType.DEBUFF);
			attacker.SubSkillProcess(target.Key, info, data.remainTurn, data.value, false, data.rate, true);
			MonoSingleton<EffectManager>.Instance.GetSkillEffect("hit_skill_taunt", "hit", attacker.GetAction.GetEffectPos, 2f);
		}
	}

	/// <summary>
	/// Dispatches HP-change passives and passes along the damage dealt and the HP before it;
	/// unlisted ids do nothing.
	/// </summary>
	public void PassiveHPCheck(BattleCard unit, SubSkillData data, int damage, int prevHP)
	{
		SkillID skillId = (SkillID)((data.skillInfo.original_index <= 0) ? data.skillInfo.index : data.skillInfo.original_index);
		switch (skillId)
		{
		case SkillID.MUSASI_3:
			this.MUSASI_3(unit, data, damage, prevHP);
			break;
		case SkillID.ZANDARC_3:
			this.ZANDARC_3_HPCheck(unit, data);
			break;
		case SkillID.BRADAMANTE_3:
			this.BRADAMANTE_3(unit, data);
			break;
		}
	}

	/// <summary>
	/// Lets a card survive a lethal hit at most data.remainTurn times, counted in
	/// ActivePassiveCount. It needs HP above 0 before the hit, HP at or below 0 after it, and
	/// damage of at least data.rate percent of Max_HP. Example: Max_HP 2000 and rate 30 require
	/// damage of at least 600.
	/// </summary>
	private void MUSASI_3(BattleCard unit, SubSkillData data, int damage, int prevHP)
	{
		if (unit.ActivePassiveCount >= data.remainTurn)
		{
			return;
		}
		if (prevHP <= 0)
		{
			return;
		}
		if (unit.HP > 0)
		{
			return;
		}
		double calcValue = (double)unit.Max_HP * data.rate * 0.01;
		if ((double)damage < calcValue)
		{
			return;
		}
		// For skill index 913, HP is set to 100 and then healed by data.value percent of the
		// damage. For example, damage 800 with value 50 heals 400. Other indexes leave exactly 1
		// HP.
		if (data.skillInfo.index == 913)
		{
			unit.HP = 100;
			double calcHp = (double)damage * data.value * 0.01;
			MonoSingleton<BattleManager>.Instance.SubType_Heal(unit, (int)calcHp, data.skillInfo.GetSkillName, false);
			MonoSingleton<EffectManager>.Instance.GetSkillEffect("hit_skill_heal", "hit", unit.GetAction.GetEffectPos, 1f);
		}
		else
		{
			unit.HP = 1;
		}
		unit.ActivePassiveCount++;
	}

	/// <summary>
	/// Arms the ZANDARC_3 countdown once, when HP falls to data.rate percent or lower; a positive
	/// ActivePassiveCount blocks it, and nothing in these methods lowers that count again. At 0 HP
	/// or less it continues only when IsImmotal is false and the card holds eImmotal sub skill
	/// data.
	/// </summary>
	private void ZANDARC_3_HPCheck(BattleCard unit, SubSkillData data)
	{
		if (unit.ActivePassiveCount > 0)
		{
			return;
		}
		// Example: 250 of 1000 HP gives 25, which arms the countdown with a rate of 30.
		double rate = (double)unit.HP / (double)unit.Max_HP * 100.0;
		if (rate <= data.rate)
		{
			if (unit.HP <= 0)
			{
				if (unit.IsImmotal)
				{
					return;
				}
				SubSkillData subData = unit.GetSubSkillData_BestValue(SubSkillType.eImmotal, false);
				if (subData == null)
				{
					return;
				}
			}
			// Only skill index 2013 adds a heal of 100 when arming.
			if (data.skillInfo.index == 2013)
			{
				MonoSingleton<BattleManager>.Instance.SubType_Heal(unit, 100, data.skillInfo.GetSkillName, true);
				MonoSingleton<EffectManager>.Instance.GetSkillEffect("hit_skill_heal", "hit", unit.GetAction.GetEffectPos, 1f);
			}
			unit.GetAction.PlayEffect(EffectID.eff_compress2);
			unit.ActivePassiveCount = 1;
			// Dictionary.Add needs this index to be absent. The countdown length is
			// data.remainTurn, which ZANDARC_3_TurnEnd later reduces.
			unit.CountingSkillList.Add(data.skillInfo.index, data.remainTurn);
			List<SubSkillData> addList;
			if (!unit.GetActivePassiveList.TryGetValue(SubSkillType.eAtk, out addList))
			{
				addList = new List<SubSkillData>();
				unit.GetActivePassiveList.Add(SubSkillType.eAtk, addList);
			}
			// The armed attack bonus lives here as an active passive with data.value, and
			// ZANDARC_3_TurnEnd removes it by skill index.
			SubSkillData addData = new SubSkillData();
			addData.skillInfo = data.skillInfo;
			addData.value = data.value;
			addData.caster = unit.Key;
			addList.Add(addData);
		}
	}

	/// <summary>
	/// When unit falls to 0 HP or less, the card in data.caster gives up data.value percent of its
	/// own current HP to revive unit at exactly that HP. This happens only if the donor's HP ratio
	/// is at least data.remainTurn percent. Example: donor 600/1000 (0.6) against remainTurn 50
	/// (0.5) passes; value 30 moves 180 HP, and unit ends at 180.
	/// </summary>
	private void BRADAMANTE_3(BattleCard unit, SubSkillData data)
	{
		if (unit.HP > 0)
		{
			return;
		}
		BattleCard caster;
		if (!MonoSingleton<BattleManager>.Instance.GetCardList.TryGetValue(data.caster, out caster))
		{
			return;
		}
		double per = (double)caster.HP / (double)caster.Max_HP;
		double active = (double)data.remainTurn * 0.01;
		if (per < active)
		{
			return;
		}
		int calcHp = (int)((double)caster.HP * data.value * 0.01);
		// The donor's HP is lowered directly and only shown as damage on the HUD, without going
		// through DamageProcess.
		caster.HP -= calcHp;
		float booHpPer = (float)caster.HP / (float)caster.Max_HP;
		caster.HudItem.ShowDamage(DamageType.eNormal, calcHp, booHpPer);
		unit.HP = calcHp;
		float healHpPer = (float)unit.HP / (float)unit.Max_HP;
		unit.HudItem.ShowHeal(calcHp, healHpPer, true, string.Empty);
		data.ShowSubEffectName();
	}

	/// <summary>
	/// Returns a SubSkillData whose value is the stat bonus, or null when the skill gives none or
	/// the id is not listed.
	/// </summary>
	public SubSkillData PassiveStat(BattleCard unit, SubSkillData data)
	{
		SkillID skillId = (SkillID)((data.skillInfo.original_index <= 0) ? data.skillInfo.index : data.skillInfo.original_index);
		switch (skillId)
		{
		case SkillID.SANGHYANG_3:
			return this.SANGHYANG_3(unit, data);
		case SkillID.LEESEONGGYE_3:
			return this.LEESEONGGYE_3(unit, data);
		case SkillID.SAMYEONG_2:
			return this.SAMYEONG_2(unit, data);
		case SkillID.CHRUHIME_3:
			return this.CHRUHIME_3(unit, data);
		case SkillID.SHINGEN_3:
			return this.SHINGEN_3(unit, data);
		case SkillID.VORTE_3:
			return this.VORTE_3(unit, data);
		case SkillID.BORCHU_3:
			return this.BORCHU_3(unit, data);
		case SkillID.ZANDARC_3:
			return this.ZANDARC_3(unit, data);
		default:
			return null;
		}
	}

	/// <summary>
	/// Uses int arithmetic in which the division truncates before the multiply: a buff of 25 with
	/// value 10 and rate 5 gives 2*5 = 10, while a buff of 9 gives 0. The result is capped at 30,
	/// and data.value must be nonzero.
	/// </summary>
	private SubSkillData SANGHYANG_3(BattleCard unit, SubSkillData data)
	{
		int buffValue = unit.GetSubSkillData(SubSkillType.eAttackSpeed, true).value;
		if (buffValue > 0)
		{
			int per = buffValue / data.value * data.rate;
			if (per > 30)
			{
				per = 30;
			}
			SubSkillData statData = new SubSkillData();
			statData.value += per;
			return statData;
		}
		return null;
	}

	/// <summary>
	/// Uses the same formula on the attack buff, capped at 50.
	/// </summary>
	private SubSkillData LEESEONGGYE_3(BattleCard unit, SubSkillData data)
	{
		int buffValue = unit.GetSubSkillData(SubSkillType.eAtk, true).value;
		if (buffValue > 0)
		{
			int per = buffValue / data.value * data.rate;
			if (per > 50)
			{
				per = 50;
			}
			SubSkillData statData = new SubSkillData();
			statData.value += per;
			return statData;
		}
		return null;
	}

	/// <summary>
	/// Uses the same formula on the defense buff, capped at 30.
	/// </summary>
	private SubSkillData SAMYEONG_2(BattleCard unit, SubSkillData data)
	{
		int buffValue = unit.GetSubSkillData(SubSkillType.eDef, true).value;
		if (buffValue > 0)
		{
			int per = buffValue / data.value * data.rate;
			if (per > 30)
			{
				per = 30;
			}
			SubSkillData statData = new SubSkillData();
			statData.value += per;
			return statData;
		}
		return null;
	}

	/// <summary>
	/// The bonus is the percent of HP missing, capped at 50. For example, 300/1000 HP gives 70,
	/// which is capped to 50. At full HP it returns an object with value 0, not null.
	/// </summary>
	private SubSkillData CHRUHIME_3(BattleCard unit, SubSkillData data)
	{
		float rPer = 1f - (float)unit.HP / (float)unit.Max_HP;
		int per = (int)(rPer * 100f);
		if (per > 50)
		{
			per = 50;
		}
		SubSkillData statData = new SubSkillData();
		statData.value += per;
		return statData;
	}

	private SubSkillData SHINGEN_3(BattleCard unit, SubSkillData data)
	{
		// Branches on data.remainTurn being exactly 86 or 2. For 86 it applies the truncating
		// formula to the card's total defense, with no cap.
		if (data.remainTurn == 86)
		{
			int def = unit.GetTotalStatValue(SubSkillType.eDef);
			int per = def / data.value * data.rate;
			SubSkillData statData = new SubSkillData();
			statData.value += per;
			return statData;
		}
		// For 2 it checks the three skill slots: any active skill with cooldown 0 returns null.
		// The bonus data.value is given only if at least one active skill exists and all active
		// skills are cooling down.
		if (data.remainTurn == 2)
		{
			bool isTarget = false;
			for (int i = 0; i < 3; i++)
			{
				SkillInfo skillData = SkillTable.GetSkillInfo(unit.GetUserCardInfo.SkillIndex[i]);
				if (skillData == null)
				{
					continue;
				}
				if (skillData.skill_type != SkillInfo.SkillType.ACTIVE)
				{
					continue;
				}
				if (unit.SkillCoolDown[i] > 0)
				{
					isTarget = true;
				}
				else
				{
					return null;
				}
			}
			if (isTarget)
			{
				SubSkillData buffData = new SubSkillData();
				buffData.value += data.value;
				return buffData;
			}
		}
		return null;
	}

	/// <summary>
	/// Scales with card level without a cap. Example: level 45, value 10 and rate 2 give 4*2 = 8.
	/// </summary>
	private SubSkillData VORTE_3(BattleCard unit, SubSkillData data)
	{
		int per = unit.GetUserCardInfo.Level / data.value * data.rate;
		SubSkillData statData = new SubSkillData();
		statData.value += per;
		return statData;
	}

	/// <summary>
	/// Uses the same formula on the attack-speed buff, capped at 20.
	/// </summary>
	private SubSkillData BORCHU_3(BattleCard unit, SubSkillData data)
	{
		int buffValue = unit.GetSubSkillData(SubSkillType.eAttackSpeed, true).value;
		if (buffValue > 0)
		{
			int per = buffValue / data.value * data.rate;
			if (per > 20)
			{
				per = 20;
			}
			SubSkillData statData = new SubSkillData();
			statData.value += per;
			return statData;
		}
		return null;
	}

	/// <summary>
	/// Gives data.value while HP is at or above data.rate percent and no countdown is registered.
	/// Once armed, the bonus comes from the active passive list instead. Example: rate 30 at 50% HP
	/// yields the bonus.
	/// </summary>
	private SubSkillData ZANDARC_3(BattleCard unit, SubSkillData data)
	{
		if (unit.CountingSkillList.ContainsKey(data.skillInfo.index))
		{
			return null;
		}
		double rate = (double)unit.HP / (double)unit.Max_HP * 100.0;
		if (rate >= (double)data.rate)
		{
			SubSkillData statData = new SubSkillData();
			statData.value += data.value;
			return statData;
		}
		return null;
	}

	/// <summary>
	/// Runs only for the unit owning the saved turn. It checks each passive-exception entry on that
	/// unit: value 5 applies to any skill, and value 4 applies only when mSkillInfo.index is below
	/// 10. On a successful roll, the entry's caster joins the attack against mTargets[0].
	/// </summary>
	private void COORDINATED_ATTACK_PASSIVE()
	{
		if (MonoSingleton<BattleManager>.Instance.GetSaveCurrTurn == null || MonoSingleton<BattleManager>.Instance.GetSaveCurrTurn.Key != this.mCurrUnit.Key)
		{
			return;
		}
		List<SubSkillData> passList;
		if (this.mCurrUnit.GetPassiveExceptionList.TryGetValue(SubSkillType.ePassive_Exception, out passList))
		{
			for (int i = 0; i < passList.Count; i++)
			{
				SubSkillData data = passList[i];
				if ((data.subInfo.value == 4 && this.mSkillInfo.index < 10) || data.subInfo.value == 5)
				{
					if (Utility.Random(data.rate, 0, 100))
					{
						BattleCard caster;
						if (MonoSingleton<BattleManager>.Instance.GetCardList.TryGetValue(data.caster, out caster))
						{
							if (caster.HasSubEffect(new SubSkillType[]
							{
								SubSkillType.eSturn,
								SubSkillType.eSleep,
								SubSkillType.eSturn,
								SubSkillType.eMuddle
							}))
							{
								// This return leaves the whole method, so entries after a disabled
								// caster are not checked.
								return;
							}
							MonoSingleton<BattleManager>.Instance.IsCoordinatedAttack = true;
							MonoSingleton<BattleManager>.Instance.CoordinatedAttackUnitList.Add(caster);
							this.mHitTrans = this.mTargets[0].GetAction.GetTargetTransform(caster.Key);
							caster.GetAction.SetTarget = this.mHitTrans;
							caster.GetAction.Tween_Look_Target();
							data.ShowSubEffectName();
							SkillInfo skillInfo = SkillTable.GetSkillInfo(caster.GetUserCardInfo.GetCardInfo.base_skill_index);
							GameObject effObj = MonoSingleton<EffectManager>.Instance.GetSkillEffect(skillInfo.effect_name, caster.GetAction.GetEffectPos);
							SkillEffect effect = effObj.GetComponent<SkillEffect>();
							ArmyType armyType = (ArmyType)caster.GetUserCardInfo.GetCardInfo.army_index;
							int actionCount = 1;
							int shadowAttackValue = 0;
							SubSkillData subData;
							// With a shadow-attack effect, the caster attacks twice, and its value
							// is passed on to the final hit.
							if (caster.GetSubSkillData_BestRate(SubSkillType.eShadowAttack, out subData, true))
							{
								actionCount = 2;
								shadowAttackValue = subData.value;
							}
							// Only Horse and Cannon armies start an attack coroutine. A Horse
							// starts it from the callback of its attack tween, and a Cannon starts
							// it at once.
							caster.HudItem.IsLock = true;
							if (armyType == ArmyType.Horse)
							{
								caster.GetAction.Tween_Attack_Horse(delegate
								{
									base.StartCoroutine(this.Coordinated_Passive_CR(caster, this.mTargets[0], skillInfo, effect, actionCount, armyType, shadowAttackValue));
								});
							}
							else if (armyType == ArmyType.Cannon)
							{
								base.StartCoroutine(this.Coordinated_Cannon_Passive_CR(caster, this.mTargets[0], skillInfo, effect, actionCount, armyType, shadowAttackValue));
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Waits half a second, then fires attackCount hits half a second apart.
	/// </summary>
	private IEnumerator Coordinated_Passive_CR(BattleCard caster, BattleCard target, SkillInfo skillInfo, SkillEffect effect, int attackCount, ArmyType armyType, int value)
	{
		yield return new WaitForSeconds(0.5f);
		for (int i = 0; i < attackCount; i++)
		{
			this.PlayShoot(armyType, caster);
			this.Coordinated_Attack(caster, target, skillInfo, effect, attackCount, i, value);
			yield return new WaitForSeconds(0.5f);
		}
	}

	/// <summary>
	/// Follow-up hits (currCount above 0) add a punch tween. Only the last hit turns the caster off
	/// from its hit callback and carries the extra value. Example: with 2 attacks, hit 0 passes 0
	/// and hit 1 passes the value.
	/// </summary>
	private void Coordinated_Attack(BattleCard caster, BattleCard target, SkillInfo skillInfo, SkillEffect effect, int attackCount, int currCount, int value)
	{
		if (currCount > 0)
		{
			caster.GetAction.Tween_Punch(1f, 0.45f);
		}
		effect.PlayHit(0, target, delegate
		{
			if (currCount == attackCount - 1)
			{
				caster.Tween(BattleTweenType.eTurnOff);
			}
		});
		int v = (currCount != attackCount - 1) ? 0 : value;
		MonoSingleton<BattleManager>.Instance.Attack(caster, target, skillInfo, 1, v, 0);
	}

	/// <summary>
	/// The cannon variant adds a recoil punch after each shot and spaces shots 0.7 seconds apart.
	/// </summary>
	private IEnumerator Coordinated_Cannon_Passive_CR(BattleCard caster, BattleCard target, SkillInfo skillInfo, SkillEffect effect, int attackCount, ArmyType armyType, int value)
	{
		yield return new WaitForSeconds(0.5f);
		for (int i = 0; i < attackCount; i++)
		{
			this.PlayShoot(armyType, caster);
			this.Coordinated_Cannon_Attack(caster, target, skillInfo, effect, attackCount, i, value);
			caster.GetAction.Tween_Punch(-3f, 1.5f);
			yield return new WaitForSeconds(0.7f);
		}
	}
}
