/*
 * Per-character skill routines for the battle SkillManager. Each routine reads the shared fields
 * mCurrUnit (the caster), mTargets, mSkillInfo and mSkillLevel, plays a caster tween or bullet
 * through mEffect, and deals damage with BattleManager.Attack only inside the hit or bullet
 * callback, so numbers land when the visual arrives. Multi-hit routines first set mActionCount and
 * mTotalCount. Each hit callback then either passes control to a shared handler or increments
 * mCurrCount itself, and only the call that brings mCurrCount up to mTotalCount ends the skill or
 * chains a follow-up skill through PlaySkill. Coroutines space out volleys with WaitForSeconds, so
 * several hit callbacks from one volley can be pending at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
public partial class SkillManager : MonoSingleton<SkillManager>
{
	/// <summary>
	/// Waits a second, then fires one bullet per entry of mTargets after SelectRandomTarget(3). The
	/// loop runs over mTargets.Count while mTotalCount is fixed at 3, so the list size and the
	/// expected hit count have to agree for the cannon hit handler to see the last hit.
	/// </summary>
	private IEnumerator PATROCLUS_2_CR()
	{
		yield return new WaitForSeconds(1f);
		this.mActionCount = 3;
		this.mTotalCount = 3;
		this.SelectRandomTarget(3);
		int i = 0;
		while (i < this.mTargets.Count)
		{
			BattleCard target = this.mTargets[i];
			// Only non-boss targets get the 0.1 s LookTo turn and the 0.15 s pause, so a shot at a
			// boss follows directly after the previous 0.7 s gap.
			if (!target.IsBoss)
			{
				Hashtable look = new Hashtable();
				look.Add("looktarget", target.transform);
				look.Add("time", 0.1f);
				iTween.LookTo(this.mCurrUnit.GetAction.GetParentObj, look);
				yield return new WaitForSeconds(0.15f);
			}
			this.PlayShoot(ArmyType.None, null);
			this.mCurrUnit.GetAction.Tween_Punch(-2f, 0.5f);
			// The callback uses bulletTarget, the card PlayBullet reports, rather than the loop's
			// target, and applies damage and the hit effect only when the bullet lands.
			this.mEffect.PlayBullet(i, target, delegate(int shot, BattleCard bulletTarget)
			{
				MonoSingleton<BattleManager>.Instance.Attack(this.mCurrUnit, bulletTarget, this.mSkillInfo, this.mSkillLevel, 0, 0);
				this.mEffect.PlayHit(shot, bulletTarget, new Action(this.SkillCannonHitEnd));
			});
			// Staggers shots 0.7 s apart, so earlier bullets may still be in flight while later
			// ones are fired.
			yield return new WaitForSeconds(0.7f);
			i++;
		}
		yield break;
	}

	private void CASSANDRA_2()
	{
		this.mSubEffectOn.Clear();
		base.StartCoroutine(this.CASSANDRA_2_CR());
	}

	/// <summary>
	/// Two bullets, each visually aimed at mTargets[0]. Each bullet's callback damages every
	/// target, so the expected count is actions times targets. For example, three targets give
	/// mTotalCount 2 × 3 = 6.
	/// </summary>
	private IEnumerator CASSANDRA_2_CR()
	{
		this.mActionCount = 2;
		this.mTotalCount = this.mActionCount * this.mTargets.Count;
		int i = 0;
		while (i < this.mActionCount)
		{
			this.PlayShoot(ArmyType.None, null);
			this.mCurrUnit.GetAction.Tween_Punch(-2f, 0.5f);
			this.mEffect.PlayBullet(i, this.mTargets[0], delegate(int shot, BattleCard target)
			{
				// The reported target parameter is overwritten. One bullet arrival hits the whole
				// target list, and each hit gets its own crit-based sub-skill check.
				for (int k = 0; k < this.mTargets.Count; k++)
				{
					target = this.mTargets[k];
					bool isCritical = MonoSingleton<BattleManager>.Instance.Attack(this.mCurrUnit, target, this.mSkillInfo, this.mSkillLevel, 0, 0);
					this.SubSkillProcess(target, isCritical);
					this.mEffect.PlayHit(i, target, new Action(this.SkillCannonHitEnd));
				}
			});
			yield return new WaitForSeconds(1f);
			i++;
		}
		yield break;
	}

	/// <summary>
	/// Three cannon shots. criticalCount is a single local captured by every shot's callback, so it
	/// totals crits across the whole volley. That total is handed to DIOMEDES_1_END each time a hit
	/// effect finishes.
	/// </summary>
	private void DIOMEDES_1()
	{
		int criticalCount = 0;
		this.mSubEffectOn.Clear();
		base.StartCoroutine(this.ContinueFireCannon_CR(3, 1f, delegate(int shot, BattleCard target)
		{
			bool isCritical = MonoSingleton<BattleManager>.Instance.Attack(this.mCurrUnit, target, this.mSkillInfo, this.mSkillLevel, 0, 0);
			if (isCritical)
			{
				criticalCount++;
			}
			this.SubSkillProcess_One(0, target, isCritical);
			this.mEffect.PlayHit(shot, target, delegate
			{
				this.DIOMEDES_1_END(criticalCount, target);
			});
		}));
	}

	/// <summary>
	/// Called once per finished hit. Only the call that reaches mTotalCount acts: it checks the
	/// volley's crit total against subEffectInfo[1].value and, if the sub-effect was switched on,
	/// tops up the buff from subEffectInfo[0] on the last target hit.
	/// </summary>
	private void DIOMEDES_1_END(int criticalCount, BattleCard target)
	{
		this.mCurrCount++;
		if (this.mCurrCount >= this.mTotalCount)
		{
			int criticalLimit = this.mSkillInfo.subEffectInfo[1].value;
			// Both conditions are needed: a non-empty mSubEffectOn and enough crits. With a limit
			// of 2, a volley with two or three crits qualifies, but only if mSubEffectOn was
			// filled during the hits.
			if (this.mSubEffectOn.Count > 0 && criticalCount >= criticalLimit)
			{
				SkillInfo skillInfo = SkillTable.GetSkillInfo(1913);
				if (skillInfo != null)
				{
					this.mCurrUnit.HudItem.ShowSubEffectName(true, skillInfo.GetSkillName);
				}
				SkillSubInfo skillSubInfo = SkillSubTable.GetSkillSubInfo(this.mSkillInfo.subEffectInfo[0].link_index);
				SubSkillData skillBuffData = target.GetSkillBuffData(skillSubInfo.buff_type == SkillSubInfo.BuffType.BUFF, (SubSkillType)skillSubInfo.sub_type);
				// Extends the buff only up to the configured duration. With duration 3 and
				// remainTurn 1, buffTurn is 2 and the buff gains two turns. If remainTurn already
				// equals or exceeds the duration, nothing is added.
				int buffTurn = this.mSkillInfo.subEffectInfo[1].duration - skillBuffData.remainTurn;
				if (buffTurn > 0)
				{
					MonoSingleton<BattleManager>.Instance.IncreaseBuffTime(target, skillSubInfo.buff_type, skillSubInfo.sub_type, buffTurn);
				}
			}
			// Unity's Invoke finds the method by its string name after a 1 s delay, so renaming
			// SkillEnd would stop this call from ending the skill.
			base.Invoke("SkillEnd", 1f);
		}
	}

	/// <summary>
	/// Uses the special path only when the caster's CountingSkillList holds the id stored in
	/// SkillIndex[2]. Otherwise it falls back to BASE_ATTACK_FOOT and no follow-up skill is
	/// chained.
	/// </summary>
	private void ZANDARC_0()
	{
		int skillIndex = this.mCurrUnit.GetUserCardInfo.SkillIndex[2];
		if (this.mCurrUnit.CountingSkillList.ContainsKey(skillIndex))
		{
			SubSkillData subSkillData;
			// With a shadow-attack sub-skill, the best-rate value is stored under key 1 of
			// mShadowAttackList and the foot attack runs two continuous hits. Without one, it runs
			// a single SkillHit. Both paths finish in ZANDARC_0_END.
			if (this.mCurrUnit.GetSubSkillData_BestRate(SubSkillType.eShadowAttack, out subSkillData, true))
			{
				this.mShadowAttackList.Clear();
				this.mShadowAttackList.Add(1, subSkillData.value);
				this.mCurrUnit.GetAction.Tween_Attack_Foot(delegate
				{
					base.StartCoroutine(this.ContinueHit_CR(2, new Action(this.ZANDARC_0_END), false));
				});
			}
			else
			{
				this.mCurrUnit.GetAction.Tween_Attack_Foot(delegate
				{
					this.SkillHit(new Action(this.ZANDARC_0_END));
				});
			}
		}
		else
		{
			this.BASE_ATTACK_FOOT();
		}
	}

	/// <summary>
	/// Chains skill 2011 against the same targets. Its level slot is 2011 % 10 − 1 = 0, so the
	/// level comes from SkillLevel[0].
	/// </summary>
	private void ZANDARC_0_END()
	{
		int skillIndex = 2011;
		SkillInfo skillInfo = SkillTable.GetSkillInfo(skillIndex);
		int levelIndex = skillIndex % 10 - 1;
		int skillLevel = this.mCurrUnit.GetUserCardInfo.SkillLevel[levelIndex];
		this.PlaySkill(this.mCurrUnit, this.mTargets, skillInfo, skillLevel);
	}

	private void ZANDARC_1()
	{
		// Random.Range with int bounds excludes the upper bound, so this picks 5, 6 or 7 volleys.
		// That keeps every index below the seven entries of the timing arrays in ZANDARC_1_CR.
		// With 6 volleys and 2 targets, mTotalCount is 12.
		this.mActionCount = UnityEngine.Random.Range(5, 8);
		this.mTotalCount = this.mActionCount * this.mTargets.Count;
		this.mCurrUnit.GetAction.Tween_Attack_Foot(delegate
		{
			base.StartCoroutine(this.ZANDARC_1_CR());
		});
	}

	/// <summary>
	/// The per-volley tables make the first four volleys quick and light (0.25 s gap, 0.5 punch).
	/// Later volleys pause longer and punch harder, and the seventh entry is only reached when 7
	/// volleys were rolled.
	/// </summary>
	private IEnumerator ZANDARC_1_CR()
	{
		float[] delayTime = new float[]
		{
			0.25f,
			0.25f,
			0.25f,
			0.25f,
			0.8f,
			1.5f,
			1.5f
		};
		float[] punchPower = new float[]
		{
			0.5f,
			0.5f,
			0.5f,
			0.5f,
			0.5f,
			1f,
			2f
		};
		float[] punchTime = new float[]
		{
			0.2f,
			0.2f,
			0.2f,
			0.2f,
			0.2f,
			0.5f,
			0.8f
		};
		int i = 0;
		while (i < this.mActionCount)
		{
			this.PlayShoot(ArmyType.None, null);
			this.mCurrUnit.GetAction.Tween_Punch(punchPower[i], punchTime[i]);
			int k = 0;
			while (k < this.mTargets.Count)
			{
				BattleCard target = this.mTargets[k];
				MonoSingleton<BattleManager>.Instance.Attack(this.mCurrUnit, target, this.mSkillInfo, this.mSkillLevel, 0, 0);
				// Each target's hit callback starts its own ZANDARC_1_End_CR. Only the coroutine
				// whose increment reaches mTotalCount continues past the check.
				this.mEffect.PlayHit(i, target, delegate
				{
					base.StartCoroutine(this.ZANDARC_1_End_CR());
				});
				k++;
			}
			yield return new WaitForSeconds(delayTime[i]);
			i++;
		}
		yield break;
	}

	/// <summary>
	/// Counts one finished hit. The final one waits a further second before SkillEnd, so the last
	/// hit effect has time to show.
	/// </summary>
	private IEnumerator ZANDARC_1_End_CR()
	{
		this.mCurrCount++;
		if (this.mCurrCount >= this.mTotalCount)
		{
			yield return new WaitForSeconds(1f);
			this.SkillEnd();
		}
		yield break;
	}

	/// <summary>
	/// Two volleys over every target. Crits from all targets count together, so with two targets a
	/// single crit on each still meets the threshold in ZANDARC_2_CR.
	/// </summary>
	private void ZANDARC_2()
	{
		this.mSubEffectOn.Clear();
		this.mActionCount = 2;
		this.mTotalCount = this.mActionCount * this.mTargets.Count;
		this.mCurrUnit.GetAction.Tween_Attack_Foot(delegate
		{
			base.StartCoroutine(this.ZANDARC_2_CR());
		});
	}

	private IEnumerator ZANDARC_2_CR()
	{
		// criticalCount lives in the coroutine and is captured by each hit callback. The final
		// callback sees the total from both volleys.
		int criticalCount = 0;
		int i = 0;
		while (i < this.mActionCount)
		{
			this.PlayShoot(ArmyType.None, null);
			this.mCurrUnit.GetAction.Tween_Punch(1f, 0.45f);
			int k = 0;
			while (k < this.mTargets.Count)
			{
				BattleCard target = this.mTargets[k];
				bool isCritical = MonoSingleton<BattleManager>.Instance.Attack(this.mCurrUnit, target, this.mSkillInfo, this.mSkillLevel, 0, 0);
				if (isCritical)
				{
					criticalCount++;
				}
				this.SubSkillProcess_One(0, target, isCritical);
				this.mEffect.PlayHit(i, target, delegate
				{
					this.mCurrCount++;
					if (this.mCurrCount >= this.mTotalCount)
					{
						// If crits reach mActionCount (2 here), the follow-up skill is chained
						// instead of ending immediately. Fewer crits end the skill.
						if (criticalCount >= this.mActionCount)
						{
							base.StartCoroutine(this.ZANDARC_2_CONTINUE_CR());
						}
						else
						{
							this.SkillEnd();
						}
					}
				});
				k++;
			}
			yield return new WaitForSeconds(0.5f);
			i++;
		}
		yield break;
	}

	/// <summary>
	/// After a second, plays the skill whose index is stored as subEffectInfo[1].value, at the
	/// level held in slot index % 10 − 1. For example, an index ending in 3 reads SkillLevel[2]. If
	/// the table has no such skill, this ends the skill instead.
	/// </summary>
	private IEnumerator ZANDARC_2_CONTINUE_CR()
	{
		yield return new WaitForSeconds(1f);
		int index = this.mSkillInfo.subEffectInfo[1].value;
		SkillInfo skillInfo = SkillTable.GetSkillInfo(index);
		if (skillInfo != null)
		{
			int levelSlot = index % 10 - 1;
			int skillLevel = this.mCurrUnit.GetUserCardInfo.SkillLevel[levelSlot];
			this.PlaySkill(this.mCurrUnit, this.mTargets, skillInfo, skillLevel);
		}
		else
		{
			this.SkillEnd();
		}
		yield break;
	}

	/// <summary>
	/// Buffs the caster, applies sub-skill 0 to the caster with a crit-up effect, then after a 1 s
	/// pause fires three cannon shots.
	/// </summary>
	private void RISHUMONG_1()
	{
		MonoSingleton<BattleManager>.Instance.Buff(this.mCurrUnit, this.mSkillInfo);
		MonoSingleton<BattleManager>.Instance.CheckSubSkill(0, this.mSkillInfo, this.mSkillLevel, this.mCurrUnit, this.mCurrUnit, false, false);
		MonoSingleton<EffectManager>.Instance.GetSkillEffect("hit_skill_criup", "hit", this.mCurrUnit.GetAction.GetEffectPos, 1f);
		base.StartCoroutine(this.RISHUMONG_1_CR());
	}

	private IEnumerator RISHUMONG_1_CR()
	{
		int count = 3;
		yield return new WaitForSeconds(1f);
		// The callback ignores the target it is given and damages every entry in mTargets on each
		// of the three shots.
		base.StartCoroutine(this.ContinueFireCannon_CR(count, 1f, delegate(int shot, BattleCard target)
		{
			for (int i = 0; i < this.mTargets.Count; i++)
			{
				target = this.mTargets[i];
				MonoSingleton<BattleManager>.Instance.Attack(this.mCurrUnit, target, this.mSkillInfo, this.mSkillLevel, 0, 0);
				this.mEffect.PlayHit(shot, target, new Action(this.SkillCannonHitEnd));
			}
		}));
		yield break;
	}

	/// <summary>
	/// Like RISHUMONG_1, but sub-skill 0 and its effect go to every card on the caster's side, the
	/// caster included, chosen by matching IsEnemy.
	/// </summary>
	private void RISHUMONG_2()
	{
		MonoSingleton<BattleManager>.Instance.Buff(this.mCurrUnit, this.mSkillInfo);
		Dictionary<int, BattleCard>.ValueCollection.Enumerator enumerator = MonoSingleton<BattleManager>.Instance.GetCardList.Values.GetEnumerator();
		while (enumerator.MoveNext())
		{
			BattleCard card = enumerator.Current;
			if (card.IsEnemy == this.mCurrUnit.IsEnemy)
			{
				MonoSingleton<BattleManager>.Instance.CheckSubSkill(0, this.mSkillInfo, this.mSkillLevel, this.mCurrUnit, card, false, false);
				MonoSingleton<EffectManager>.Instance.GetSkillEffect("hit_skill_criup", "hit", card.GetAction.GetEffectPos, 1f);
			}
		}
		base.StartCoroutine(this.RISHUMONG_2_CR());
	}

	private IEnumerator RISHUMONG_2_CR()
	{
		int count = 3;
		yield return new WaitForSeconds(1f);
		base.StartCoroutine(this.ContinueFireCannon_CR(count, 1f, delegate(int shot, BattleCard target)
		{
			for (int i = 0; i < this.mTargets.Count; i++)
			{
				target = this.mTargets[i];
				// Only the last volley, shot == count - 1, grants the ignore-defence bonus before
				// the attack, so just that volley's damage uses it.
				if (shot == count - 1)
				{
					// Reached once per target on the last shot, so AddImmediatelySubData is called
					// again before each target's attack.
					int rate = this.mSkillInfo.GetSubRate(1, this.mSkillLevel);
					this.mCurrUnit.AddImmediatelySubData(SubSkillType.eIgnoreDefence, 0, rate);
				}
				MonoSingleton<BattleManager>.Instance.Attack(this.mCurrUnit, target, this.mSkillInfo, this.mSkillLevel, 0, 0);
				this.mEffect.PlayHit(shot, target, new Action(this.SkillCannonHitEnd));
			}
		}));
		yield break;
	}

	/// <summary>
	/// Horse-attack version of the shadow-attack pattern. It chains to DARAGONG_0_END after either
	/// two continuous hits or a single SkillHit.
	/// </summary>
	private void DARAGONG_0()
	{
		SubSkillData subSkillData;
		if (this.mCurrUnit.GetSubSkillData_BestRate(SubSkillType.eShadowAttack, out subSkillData, true))
		{
			this.mShadowAttackList.Clear();
			this.mShadowAttackList.Add(1, subSkillData.value);
			this.mCurrUnit.GetAction.Tween_Attack_Horse(delegate
			{
				base.StartCoroutine(this.ContinueHit_CR(2, new Action(this.DARAGONG_0_END), false));
			});
		}
		else
		{
			this.mCurrUnit.GetAction.Tween_Attack_Horse(delegate
			{
				this.SkillHit(new Action(this.DARAGONG_0_END));
			});
		}
	}

	/// <summary>
	/// Rolls the rate of skill 2033's first sub-effect. On success, every allied card is healed by
	/// that sub-effect's value under the skill's name. SkillEnd runs whether or not the roll
	/// succeeds.
	/// </summary>
	private void DARAGONG_0_END()
	{
		int skillIndex = 2033;
		SkillInfo skillInfo = SkillTable.GetSkillInfo(skillIndex);
		SkillInfo.SubEffectInfo subEffectInfo = skillInfo.subEffectInfo[0];
		if (Utility.Random(subEffectInfo.rate, 0, 100))
		{
			Dictionary<int, BattleCard>.ValueCollection.Enumerator enumerator = MonoSingleton<BattleManager>.Instance.GetCardList.Values.GetEnumerator();
			while (enumerator.MoveNext())
			{
				BattleCard card = enumerator.Current;
				if (card.IsEnemy == this.mCurrUnit.IsEnemy)
				{
					MonoSingleton<BattleManager>.Instance.SubType_Heal(card, subEffectInfo.value, skillInfo.GetSkillName, true);
					MonoSingleton<EffectManager>.Instance.GetSkillEffect("hit_skill_heal", "hit", card.GetAction.GetEffectPos, 1f);
				}
			}
		}
		this.SkillEnd();
	}

	/// <summary>
	/// Pure support: buffs, then applies sub-skill 0 to each target with no damage. The completion
	/// check relies on mTotalCount already matching the number of hit effects started here.
	/// </summary>
	private void DARAGONG_1()
	{
		MonoSingleton<BattleManager>.Instance.Buff(this.mCurrUnit, this.mSkillInfo);
		for (int i = 0; i < this.mTargets.Count; i++)
		{
			BattleCard target = this.mTargets[i];
			MonoSingleton<BattleManager>.Instance.CheckSubSkill(0, this.mSkillInfo, this.mSkillLevel, this.mCurrUnit, target, false, false);
			this.mEffect.PlayHit(0, target, delegate
			{
				this.mCurrCount++;
				if (this.mCurrCount >= this.mTotalCount)
				{
					// Sub-skill 1 and the attack-up effect go to the caster once, after all target
					// effects have finished.
					MonoSingleton<BattleManager>.Instance.CheckSubSkill(1, this.mSkillInfo, this.mSkillLevel, this.mCurrUnit, this.mCurrUnit, false, false);
					MonoSingleton<EffectManager>.Instance.GetSkillEffect("hit_skill_atkup", "hit", this.mCurrUnit.GetAction.GetEffectPos, 2f);
					this.SkillEnd();
				}
			});
		}
	}

	/// <summary>
	/// Three sequential single-target strikes on three randomly selected targets. mActionCount
	/// counts down from 3 and picks which target is next, so mTargets must hold at least three
	/// entries.
	/// </summary>
	private void LAIER_1()
	{
		this.mSubEffectOn.Clear();
		this.mActionCount = 3;
		this.mTotalCount = 3;
		this.SelectRandomTarget(3);
		base.StartCoroutine(this.LAIER_1_CR());
	}

	private IEnumerator LAIER_1_CR()
	{
		// Maps the countdown to a target slot: 3 → 0, 2 → 1, 1 → 2.
		int index = 3 - this.mActionCount;
		BattleCard target = this.mTargets[index];
		this.mHitTrans = target.GetAction.GetTargetTransform(this.mCurrUnit.Key);
		this.mCurrUnit.GetAction.SetTarget = this.mHitTrans;
		if (!target.IsBoss)
		{
			Hashtable look = new Hashtable();
			look.Add("looktarget", target.transform);
			look.Add("time", 0.2f);
			iTween.LookTo(this.mCurrUnit.GetAction.GetParentObj, look);
			yield return new WaitForSeconds(0.3f);
		}
		// Only the first strike uses the horse charge. The second and third use the foot attack.
		if (this.mActionCount == 3)
		{
			this.mCurrUnit.GetAction.Tween_Attack_Horse(new Action(this.LAIER_1_HIT));
		}
		else
		{
			this.mCurrUnit.GetAction.Tween_Attack_Foot(new Action(this.LAIER_1_HIT));
		}
		yield break;
	}

	/// <summary>
	/// Recomputes the same index as LAIER_1_CR. mActionCount must not change between the tween
	/// start and this callback.
	/// </summary>
	private void LAIER_1_HIT()
	{
		int index = 3 - this.mActionCount;
		BattleCard target = this.mTargets[index];
		this.PlayShoot(ArmyType.None, null);
		bool isCritical = MonoSingleton<BattleManager>.Instance.Attack(this.mCurrUnit, target, this.mSkillInfo, this.mSkillLevel, 0, 0);
		this.SubSkillProcess(target, isCritical);
		this.mEffect.PlayHit(0, target, delegate
		{
			this.mCurrCount++;
			if (this.mCurrCount >= this.mTotalCount)
			{
				this.SkillEnd();
			}
			else
			{
				// Unless this was the last strike, the caster plays a back reaction and then
				// LAIER_1_REACTION advances the countdown to the next target.
				this.mCurrUnit.GetAction.Foot_ReAction_Back(new Action(this.LAIER_1_REACTION), 0.5f);
			}
		});
	}

	/// <summary>
	/// Decrementing before restarting the coroutine is what moves the strike to the next target
	/// slot.
	/// </summary>
	private void LAIER_1_REACTION()
	{
		this.mActionCount--;
		base.StartCoroutine(this.LAIER_1_CR());
	}

	private void DENOA_2()
	{
		this.mSubEffectOn.Clear();
		this.mActionCount = 3;
		this.mTotalCount = this.mActionCount * this.mTargets.Count;
		this.mCurrUnit.GetAction.Tween_Attack_Horse(delegate
		{
			base.StartCoroutine(this.DENOA_2_CR());
		});
	}

	/// <summary>
	/// Three volleys over all targets, each hit handing off to SkillHitEnd. Both sub-skills 0 and 1
	/// are checked on every hit.
	/// </summary>
	private IEnumerator DENOA_2_CR()
	{
		int i = 0;
		while (i < this.mActionCount)
		{
			this.PlayShoot(ArmyType.None, null);
			this.mCurrUnit.GetAction.Tween_Punch(1f, 0.45f);
			int k = 0;
			while (k < this.mTargets.Count)
			{
				BattleCard target = this.mTargets[k];
				// On the last volley only, the critical bonus from sub-rate 2 is added before each
				// target's attack, so only that volley's damage can benefit.
				if (i == this.mActionCount - 1)
				{
					int rate = this.mSkillInfo.GetSubRate(2, this.mSkillLevel);
					this.mCurrUnit.AddImmediatelySubData(SubSkillType.eAddCritical, 0, rate);
				}
				bool isCritical = MonoSingleton<BattleManager>.Instance.Attack(this.mCurrUnit, target, this.mSkillInfo, this.mSkillLevel, 0, 0);
				this.SubSkillProcess_One(0, target, isCritical);
				this.SubSkillProcess_One(1, target, isCritical);
				this.mEffect.PlayHit(i, target, new Action(this.SkillHitEnd));
				k++;
			}
			yield return new WaitForSeconds(0.5f);
			i++;
		}
		yield break;
	}

	/// <summary>
	/// Single bullet at the first target. Sub-skill 1 is applied to the caster only when
	/// CheckSubSkill reports that sub-skill 0 took effect on the target.
	/// </summary>
	private void DORELEANG_1()
	{
		this.PlayShoot(ArmyType.None, null);
		this.mCurrUnit.GetAction.Tween_Punch(0.5f, 0.5f);
		this.mEffect.PlayBullet(0, this.mTargets[0], delegate(int shot, BattleCard target)
		{
			bool isCritical = MonoSingleton<BattleManager>.Instance.Attack(this.mCurrUnit, target, this.mSkillInfo, this.mSkillLevel, 0, 0);
			if (MonoSingleton<BattleManager>.Instance.CheckSubSkill(0, this.mSkillInfo, this.mSkillLevel, this.mCurrUnit, target, isCritical, true))
			{
				MonoSingleton<BattleManager>.Instance.CheckSubSkill(1, this.mSkillInfo, this.mSkillLevel, this.mCurrUnit, this.mCurrUnit, isCritical, false);
			}
			this.mEffect.PlayHit(shot, target, new Action(this.SkillHitEnd));
		});
	}

	/// <summary>
	/// Same shadow-attack or single-hit foot pattern as the others, finishing in ROLAND_0_END.
	/// </summary>
	private void ROLAND_0()
	{
		SubSkillData subSkillData;
		if (this.mCurrUnit.GetSubSkillData_BestRate(SubSkillType.eShadowAttack, out subSkillData, true))
		{
			this.mShadowAttackList.Clear();
			this.mShadowAttackList.Add(1, subSkillData.value);
			this.mCurrUnit.GetAction.Tween_Attack_Foot(delegate
			{
				base.StartCoroutine(this.ContinueHit_CR(2, new Action(this.ROLAND_0_END), false));
			});
		}
		else
		{
			this.mCurrUnit.GetAction.Tween_Attack_Foot(delegate
			{
				this.SkillHit(new Action(this.ROLAND_0_END));
			});
		}
	}

	/// <summary>
	/// Grants turn recovery only when the saved current turn belongs to this caster. It triggers if
	/// the target died or if the rate of skill 2213's third sub-effect is rolled, and the skill
	/// name is shown in either case.
	/// </summary>
	private void ROLAND_0_END()
	{
		if (MonoSingleton<BattleManager>.Instance.GetSaveCurrTurn != null)
		{
			if (MonoSingleton<BattleManager>.Instance.GetSaveCurrTurn.Key == this.mCurrUnit.Key)
			{
				SkillInfo skillInfo = SkillTable.GetSkillInfo(2213);
				SkillInfo.SubEffectInfo subEffectInfo = skillInfo.subEffectInfo[2];
				bool isTargetDie = this.IsTargetDie();
				if (isTargetDie || Utility.Random(subEffectInfo.rate, 0, 100))
				{
					this.mCurrUnit.HudItem.ShowSubEffectName(true, skillInfo.GetSkillName);
					MonoSingleton<BattleManager>.Instance.IsTurnRecovery = true;
				}
			}
		}
		this.SkillEnd();
	}

	/// <summary>
	/// One horse strike on the first target. isSubActive records whether sub-skill 0 took effect
	/// and decides, at the final hit, between the buff follow-up and ending the skill.
	/// </summary>
	private void ROLAND_1()
	{
		this.mCurrUnit.GetAction.Tween_Attack_Horse(delegate
		{
			this.PlayShoot(ArmyType.None, null);
			BattleCard target = this.mTargets[0];
			bool isCritical = MonoSingleton<BattleManager>.Instance.Attack(this.mCurrUnit, target, this.mSkillInfo, this.mSkillLevel, 0, 0);
			bool isSubActive = MonoSingleton<BattleManager>.Instance.CheckSubSkill(0, this.mSkillInfo, this.mSkillLevel, this.mCurrUnit, target, isCritical, true);
			this.mEffect.PlayHit(0, target, delegate
			{
				this.mCurrCount++;
				if (this.mCurrCount >= this.mTotalCount)
				{
					if (isSubActive)
					{
						base.StartCoroutine(this.ROLAND_1_CR());
					}
					else
					{
						this.SkillEnd();
					}
				}
			});
		});
	}

	/// <summary>
	/// Applies sub-skills 1 and 2 to the caster with the attack-up effect. After another second, it
	/// chains the card's base skill at level 1 against the same targets.
	/// </summary>
	private IEnumerator ROLAND_1_CR()
	{
		yield return new WaitForSeconds(0.5f);
		MonoSingleton<BattleManager>.Instance.CheckSubSkill(1, this.mSkillInfo, this.mSkillLevel, this.mCurrUnit, this.mCurrUnit, false, false);
		MonoSingleton<BattleManager>.Instance.CheckSubSkill(2, this.mSkillInfo, this.mSkillLevel, this.mCurrUnit, this.mCurrUnit, false, false);
		MonoSingleton<EffectManager>.Instance.GetSkillEffect("hit_skill_atkup", "hit", this.mCurrUnit.GetAction.GetEffectPos, 2f);
		yield return new WaitForSeconds(1f);
		SkillInfo baseSkill = SkillTable.GetSkillInfo(this.mCurrUnit.GetUserCardInfo.GetCardInfo.base_skill_index);
		this.PlaySkill(this.mCurrUnit, this.mTargets, baseSkill, 1);
		yield break;
	}

	/// <summary>
	/// Applies sub-skills 0 and 1 to each target without damage. After the last hit effect, the
	/// caster gets sub 2's value as a damage multiplier and sub 2's rate as a vampiric amount, both
	/// added with a 100 rate.
	/// </summary>
	private void ROLAND_2()
	{
		MonoSingleton<BattleManager>.Instance.Buff(this.mCurrUnit, this.mSkillInfo);
		for (int i = 0; i < this.mTargets.Count; i++)
		{
			BattleCard target = this.mTargets[i];
			MonoSingleton<BattleManager>.Instance.CheckSubSkill(0, this.mSkillInfo, this.mSkillLevel, this.mCurrUnit, target, false, false);
			MonoSingleton<BattleManager>.Instance.CheckSubSkill(1, this.mSkillInfo, this.mSkillLevel, this.mCurrUnit, target, false, false);
			this.mEffect.PlayHit(0, target, delegate
			{
				this.mCurrCount++;
				if (this.mCurrCount >= this.mTotalCount)
				{
					int subValue = this.mSkillInfo.GetSubValue(2, this.mSkillLevel);
					int subRate = this.mSkillInfo.GetSubRate(2, this.mSkillLevel);
					this.mCurrUnit.AddImmediatelySubData(SubSkillType.eMultiplyDamage, subValue, 100);
					this.mCurrUnit.AddImmediatelySubData(SubSkillType.eVampiric, subRate, 100);
					this.SkillEnd();
				}
			});
		}
	}

	/// <summary>
	/// Single bullet. If sub-skill 0 takes effect on the target, every allied card is healed by
	/// sub-value 1.
	/// </summary>
	private void BRADAMANTE_1()
	{
		this.PlayShoot(ArmyType.None, null);
		this.mCurrUnit.GetAction.Tween_Punch(0.5f, 0.5f);
		this.mEffect.PlayBullet(0, this.mTargets[0], delegate(int shot, BattleCard target)
		{
			bool isCritical = MonoSingleton<BattleManager>.Instance.Attack(this.mCurrUnit, target, this.mSkillInfo, this.mSkillLevel, 0, 0);
			if (MonoSingleton<BattleManager>.Instance.CheckSubSkill(0, this.mSkillInfo, this.mSkillLevel, this.mCurrUnit, target, isCritical, true))
			{
				Dictionary<int, BattleCard>.ValueCollection.Enumerator enumerator = MonoSingleton<BattleManager>.Instance.GetCardList.Values.GetEnumerator();
				while (enumerator.MoveNext())
				{
					BattleCard card = enumerator.Current;
					if (this.mCurrUnit.IsEnemy == card.IsEnemy)
					{
						int subValue = this.mSkillInfo.GetSubValue(1, this.mSkillLevel);
						MonoSingleton<BattleManager>.Instance.SubType_Heal(card, subValue, string.Empty, true);
						MonoSingleton<EffectManager>.Instance.GetSkillEffect("hit_skill_heal", "hit", card.GetAction.GetEffectPos, 2f);
					}
				}
			}
			this.mEffect.PlayHit(shot, target, new Action(this.SkillHitEnd));
		});
	}

	/// <summary>
	/// One foot strike that damages every target. Each target's hit effect reports to
	/// ASTOLFO_2_END.
	/// </summary>
	private void ASTOLFO_2()
	{
		this.mCurrUnit.GetAction.Tween_Attack_Foot(delegate
		{
			this.PlayShoot(ArmyType.None, null);
			for (int i = 0; i < this.mTargets.Count; i++)
			{
				BattleCard target = this.mTargets[i];
				bool isCritical = MonoSingleton<BattleManager>.Instance.Attack(this.mCurrUnit, target, this.mSkillInfo, this.mSkillLevel, 0, 0);
				MonoSingleton<BattleManager>.Instance.CheckSubSkill(0, this.mSkillInfo, this.mSkillLevel, this.mCurrUnit, target, isCritical, true);
				this.mEffect.PlayHit(0, target, new Action(this.ASTOLFO_2_END));
			}
		});
	}

	/// <summary>
	/// Returns until the last hit effect has finished. Then it applies sub-skill 1 to the caster
	/// and registers a passive for the sub type linked by the third sub-effect.
	/// </summary>
	private void ASTOLFO_2_END()
	{
		this.mCurrCount++;
		if (this.mCurrCount < this.mTotalCount)
		{
			return;
		}
		MonoSingleton<BattleManager>.Instance.CheckSubSkill(1, this.mSkillInfo, this.mSkillLevel, this.mCurrUnit, this.mCurrUnit, false, false);
		MonoSingleton<EffectManager>.Instance.GetSkillEffect("hit_skill_defup", "hit", this.mCurrUnit.GetAction.GetEffectPos, 2f);
		SkillInfo.SubEffectInfo subEffectInfo = this.mSkillInfo.subEffectInfo[2];
		SkillSubInfo skillSubInfo = SkillSubTable.GetSkillSubInfo(subEffectInfo.link_index);
		List<SubSkillData> list;
		// If the caster already holds a passive from this same skill index, the skill ends without
		// adding another, so repeated casts do not stack.
		if (this.mCurrUnit.GetActivePassiveList.TryGetValue((SubSkillType)skillSubInfo.sub_type, out list))
		{
			int i = 0;
			int count = list.Count;
			while (i < count)
			{
				SubSkillData entry = list[i];
				if (entry.skillInfo != null)
				{
					if (entry.skillInfo.index == this.mSkillInfo.index)
					{
						this.SkillEnd();
						return;
					}
				}
				i++;
			}
		}
		else
		{
			// Creates the list when the caster has no passives of this sub type yet, so the new
			// entry always has a list to go into.
			list = new List<SubSkillData>();
			this.mCurrUnit.GetActivePassiveList.Add((SubSkillType)skillSubInfo.sub_type, list);
		}
		// The passive is added to the list before its fields are set. It takes sub-value 2, the
		// caster's key and the sub-effect's duration in turns.
		SubSkillData passive = new SubSkillData();
		list.Add(passive);
		passive.skillInfo = this.mSkillInfo;
		passive.value += this.mSkillInfo.GetSubValue(2, this.mSkillLevel);
		passive.caster = this.mCurrUnit.Key;
		passive.remainTurn = subEffectInfo.duration;
		passive.subInfo = skillSubInfo;
		this.SkillEnd();
	}

	private void CHARLEMAGNE_1()
	{
		this.mSubEffectOn.Clear();
		base.StartCoroutine(this.CHARLEMAGNE_1_CR());
	}

	/// <summary>
	/// Five shots at targets from SelectRandomTarget(5). iMax is read once before the loop, so the
	/// shot count is fixed at the list size at that moment.
	/// </summary>
	private IEnumerator CHARLEMAGNE_1_CR()
	{
		this.mActionCount = 5;
		this.mTotalCount = 5;
		this.SelectRandomTarget(5);
		int i = 0;
		int iMax = this.mTargets.Count;
		while (i < iMax)
		{
			BattleCard target = this.mTargets[i];
			if (!target.IsBoss)
			{
				Hashtable look = new Hashtable();
				look.Add("looktarget", target.transform);
				look.Add("time", 0.1f);
				iTween.LookTo(this.mCurrUnit.GetAction.GetParentObj, look);
				yield return new WaitForSeconds(0.15f);
			}
			this.PlayShoot(ArmyType.None, null);
			this.mCurrUnit.GetAction.Tween_Punch(-2f, 0.5f);
			this.mEffect.PlayBullet(i, target, delegate(int shot, BattleCard bulletTarget)
			{
				bool isCritical = MonoSingleton<BattleManager>.Instance.Attack(this.mCurrUnit, bulletTarget, this.mSkillInfo, this.mSkillLevel, 0, 0);
				SkillSubInfo skillSubInfo = SkillSubTable.GetSkillSubInfo(this.mSkillInfo.subEffectInfo[0].link_index);
				SubSkillData skillBuffData = bulletTarget.GetSkillBuffData(skillSubInfo.buff_type == SkillSubInfo.BuffType.BUFF, (SubSkillType)skillSubInfo.sub_type);
				// A target without the buff from sub-effect 0 gets it through the normal sub-skill
				// roll. A target that already has it gets it extended instead.
				if (skillBuffData == null)
				{
					this.SubSkillProcess_One(0, bulletTarget, isCritical);
				}
				else
				{
					// Extends only up to subEffectInfo[1].duration. With duration 4 and 1 turn
					// left, 3 turns are added. With 4 or more turns left, nothing changes.
					int buffTurn = this.mSkillInfo.subEffectInfo[1].duration - skillBuffData.remainTurn;
					if (buffTurn > 0)
					{
						MonoSingleton<BattleManager>.Instance.IncreaseBuffTime(bulletTarget, skillSubInfo.buff_type, skillSubInfo.sub_type, buffTurn);
					}
				}
				this.mEffect.PlayHit(shot, target, new Action(this.SkillCannonHitEnd));
			});
			yield return new WaitForSeconds(0.7f);
			i++;
		}
		yield break;
	}

	/// <summary>
	/// Three continuous foot hits passing true to ContinueHit_CR, each finishing through
	/// SkillHitEnd.
	/// </summary>
	private void OLIVIER_1()
	{
		this.mSubEffectOn.Clear();
		this.mCurrUnit.GetAction.Tween_Attack_Foot(delegate
		{
			base.StartCoroutine(this.ContinueHit_CR(3, new Action(this.SkillHitEnd), true));
		});
	}

	/// <summary>
	/// Applies sub-skill 1 to every card on the caster's side, then sub-skill 0 to the caster, and
	/// uses a hit effect on the caster to reach SkillHitEnd.
	/// </summary>
	private void OLIVIER_2()
	{
		MonoSingleton<BattleManager>.Instance.Buff(this.mCurrUnit, this.mSkillInfo);
		Dictionary<int, BattleCard>.ValueCollection.Enumerator enumerator = MonoSingleton<BattleManager>.Instance.GetCardList.Values.GetEnumerator();
		while (enumerator.MoveNext())
		{
			BattleCard card = enumerator.Current;
			if (card.IsEnemy == this.mCurrUnit.IsEnemy)
			{
				MonoSingleton<BattleManager>.Instance.CheckSubSkill(1, this.mSkillInfo, this.mSkillLevel, this.mCurrUnit, card, false, false);
			}
		}
		MonoSingleton<BattleManager>.Instance.CheckSubSkill(0, this.mSkillInfo, this.mSkillLevel, this.mCurrUnit, this.mCurrUnit, false, false);
		this.mEffect.PlayHit(0, this.mCurrUnit, new Action(this.SkillHitEnd));
	}

	private void MONTAUBAN_1()
	{
		this.mCurrUnit.GetAction.Tween_Attack_Horse(delegate
		{
			base.StartCoroutine(this.MONTAUBAN_1_CR());
		});
	}

	/// <summary>
	/// Two volleys over all targets. The first volley skips the punch because it follows the horse
	/// attack tween that started this coroutine.
	/// </summary>
	private IEnumerator MONTAUBAN_1_CR()
	{
		this.mActionCount = 2;
		this.mTotalCount = this.mActionCount * this.mTargets.Count;
		int i = 0;
		while (i < this.mActionCount)
		{
			this.PlayShoot(ArmyType.None, null);
			if (i > 0)
			{
				this.mCurrUnit.GetAction.Tween_Punch(1f, 0.45f);
			}
			int k = 0;
			while (k < this.mTargets.Count)
			{
				BattleCard target = this.mTargets[k];
				MonoSingleton<BattleManager>.Instance.Attack(this.mCurrUnit, target, this.mSkillInfo, this.mSkillLevel, 0, 0);
				this.mEffect.PlayHit(i, target, delegate
				{
					this.mCurrCount++;
					if (this.mCurrCount >= this.mTotalCount)
					{
						// After the final hit, the caster gets sub-skill 0 with a defence-up
						// effect only if the sub-rate 0 roll succeeds. SkillEnd runs either way.
						int subRate = this.mSkillInfo.GetSubRate(0, this.mSkillLevel);
						if (Utility.Random(subRate, 0, 100))
						{
							MonoSingleton<BattleManager>.Instance.CheckSubSkill(0, this.mSkillInfo, this.mSkillLevel, this.mCurrUnit, this.mCurrUnit, false, false);
							MonoSingleton<EffectManager>.Instance.GetSkillEffect("hit_skill_defup", "hit", this.mCurrUnit.GetAction.GetEffectPos, 1f);
						}
						this.SkillEnd();
					}
				});
				k++;
			}
			yield return new WaitForSeconds(0.5f);
			i++;
		}
		yield break;
	}

	/// <summary>
	/// Two continuous horse-attack hits passing true to ContinueHit_CR, finishing through
	/// SkillHitEnd.
	/// </summary>
	private void OGIER_1()
	{
		this.mSubEffectOn.Clear();
		this.mCurrUnit.GetAction.Tween_Attack_Horse(delegate
		{
			base.StartCoroutine(this.ContinueHit_CR(2, new Action(this.SkillHitEnd), true));
		});
	}
}
