using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class SkillManager : MonoSingleton<SkillManager>
{
	#region PlaySkill / SkillEnd
	/// <summary>
	/// Starts one action of a card: keeps the caster, a copy of the targets, the skill and its
	/// level, takes the skill's effect object, and after the casting (skills only, not basic
	/// attacks) hands over to SkillAction. The action ends in SkillEnd.
	/// </summary>
	public void PlaySkill(BattleCard unit, List<BattleCard> targets, SkillInfo skillInfo, int skillLevel)
	{
		// The previous action is over by now, so its effect object can go.
		if (mEffect != null)
			Destroy(mEffect.gameObject);

		mCurrUnit = unit;
		mTargets = new List<BattleCard>(targets);
		mSkillInfo = skillInfo;
		mSkillLevel = skillLevel;

		// One hit per target unless the skill routine sets its own counts.
		mCurrCount = 0;
		mActionCount = 1;
		mTotalCount = mTargets.Count;
		mShadowAttackList.Clear();
		mSubEffectOn.Clear();

		if (mTargets.Count > 0)
		{
			mHitTrans = mTargets[0].GetAction.GetTargetTransform(mCurrUnit.Key);
			mCurrUnit.GetAction.SetTarget = mHitTrans;
		}

		GameObject effObj = MonoSingleton<EffectManager>.Instance.GetSkillEffect(mSkillInfo.effect_name, mCurrUnit.GetAction.GetEffectPos);
		mEffect = effObj.GetComponent<SkillEffect>();

		StartCoroutine(PlaySkill_CR());
	}

	private IEnumerator PlaySkill_CR()
	{
		// Indices below 10 are basic attacks: no name and no casting.
		if (mSkillInfo.index >= 10)
		{
			mCurrUnit.HudItem.ShowSkillName(mSkillInfo, string.Empty);
			mEffect.PlayCasting(1f, GetCastingEffectName());
			yield return new WaitForSeconds(1f);
		}

		SkillAction();
	}

	/// <summary>
	/// Ends the action: a coordinated attack of an ally may follow, then the caster turns back,
	/// which ends its turn (BattleCard.EndTurnProcess).
	/// </summary>
	private void SkillEnd()
	{
		COORDINATED_ATTACK_PASSIVE();
		mCurrUnit.Tween(BattleTweenType.eTurnOff);
	}

	/// <summary>
	/// Casting effect by the caster's army type, e.g. "casting_foot".
	/// </summary>
	private string GetCastingEffectName()
	{
		ArmyType type = (ArmyType)mCurrUnit.GetUserCardInfo.GetCardInfo.army_index;
		return string.Format("casting_{0}", type.ToString().ToLower());
	}

	/// <summary>
	/// Shot sound of the army type; None takes the type of the unit (the caster by default).
	/// </summary>
	private void PlayShoot(ArmyType type = ArmyType.None, BattleCard unit = null)
	{
		if (unit == null)
			unit = mCurrUnit;
		if (unit.IsBoss)
			return;

		if (type == ArmyType.None)
			type = (ArmyType)unit.GetUserCardInfo.GetCardInfo.army_index;

		switch (type)
		{
			case ArmyType.Foot:
				MonoSingleton<SoundManager>.Instance.PlaySound(SoundID.eff_battle_ready_infantry);
				break;
			case ArmyType.Horse:
				MonoSingleton<SoundManager>.Instance.PlaySound(SoundID.eff_battle_ready_cavalry);
				break;
			case ArmyType.Archer:
				MonoSingleton<SoundManager>.Instance.PlaySound(SoundID.eff_battle_ready_archer);
				break;
			case ArmyType.Cannon:
				MonoSingleton<SoundManager>.Instance.PlaySound(SoundID.eff_battle_ready_artillery);
				break;
		}
	}
	#endregion

	#region Basic hits
	/// <summary>
	/// Melee hit once the foot or horse tween reaches the target: every target is struck, with its
	/// sub-effects rolled, and each hit reports to SkillHitEnd.
	/// </summary>
	private void SkillHit()
	{
		SkillHit(SkillHitEnd);
	}
	/// <summary>
	/// The same strike, each hit reporting to callback.
	/// </summary>
	private void SkillHit(System.Action callback)
	{
		PlayShoot(ArmyType.None);
		for (int i = 0; i < mTargets.Count; i++)
		{
			BattleCard target = mTargets[i];
			MonoSingleton<BattleManager>.Instance.Attack(mCurrUnit, target, mSkillInfo, mSkillLevel, 0, BattleManager.CHECK_SUBEFFECT | BattleManager.ADD_IMMEDIATELY_EFFECT);
			mEffect.PlayHit(0, target, callback);
		}
	}

	/// <summary>
	/// An arrow reaches its target: one hit, the shadow value of its shot number added.
	/// </summary>
	private void SkillBulletHit(int shot, BattleCard target)
	{
		int shadow = 0;
		mShadowAttackList.TryGetValue(shot, out shadow);
		MonoSingleton<BattleManager>.Instance.Attack(mCurrUnit, target, mSkillInfo, mSkillLevel, shadow, BattleManager.CHECK_SUBEFFECT | BattleManager.ADD_IMMEDIATELY_EFFECT);
		mEffect.PlayHit(shot, target, SkillHitEnd);
	}

	/// <summary>
	/// A shell lands on a single target.
	/// </summary>
	private void SkillCannonSingleHit(int shot, BattleCard target)
	{
		int shadow = 0;
		mShadowAttackList.TryGetValue(shot, out shadow);
		MonoSingleton<BattleManager>.Instance.Attack(mCurrUnit, target, mSkillInfo, mSkillLevel, shadow, BattleManager.CHECK_SUBEFFECT | BattleManager.ADD_IMMEDIATELY_EFFECT);
		mEffect.PlayHit(shot, target, SkillCannonHitEnd);
	}

	/// <summary>
	/// A shell aimed at the first target bursts over all of them: every target takes the hit.
	/// </summary>
	private void SkillCannonMultyHit(int shot, BattleCard first)
	{
		int shadow = 0;
		mShadowAttackList.TryGetValue(shot, out shadow);
		for (int i = 0; i < mTargets.Count; i++)
		{
			BattleCard target = mTargets[i];
			MonoSingleton<BattleManager>.Instance.Attack(mCurrUnit, target, mSkillInfo, mSkillLevel, shadow, BattleManager.CHECK_SUBEFFECT | BattleManager.ADD_IMMEDIATELY_EFFECT);
			mEffect.PlayHit(shot, target, SkillCannonHitEnd);
		}
	}
	#endregion

	#region ELIZABETH 0
	/// <summary>
	/// Basic attack: one arrow whose hit rolls the basic attack's sub-effects by hand.
	/// </summary>
	private void ELIZABETH_0()
	{
		StartCoroutine(ContinueFireBow_CR(1, true));
	}
	#endregion

	#region ELIZABETH 1
	/// <summary>
	/// Arrows at every target; a sleeping target takes sub-effect 1 (the AI prefers this skill
	/// when sleep is about), the others roll sub-effect 0.
	/// </summary>
	private void ELIZABETH_1()
	{
		PlayShoot(ArmyType.None);
		mCurrUnit.GetAction.Tween_Punch(1f, 0.2f);
		for (int i = 0; i < mTargets.Count; i++)
		{
			mEffect.PlayBullet(0, mTargets[i], (shot, target) =>
			{
				bool isSleep = target.HasBuff(false, SubSkillType.eSleep);
				bool isCritical = MonoSingleton<BattleManager>.Instance.Attack(mCurrUnit, target, mSkillInfo, mSkillLevel, 0, BattleManager.ADD_IMMEDIATELY_EFFECT);
				SubSkillProcess_One(isSleep ? 1 : 0, target, isCritical);
				mEffect.PlayHit(shot, target, SkillHitEnd);
			});
		}
	}
	#endregion

	#region ELIZABETH 2
	/// <summary>
	/// Party skill: sub-effect 0 on every target, sub-effect 1 on the caster once the last hit
	/// effect is done.
	/// </summary>
	private void ELIZABETH_2()
	{
		MonoSingleton<BattleManager>.Instance.Buff(mCurrUnit, mSkillInfo);
		for (int i = 0; i < mTargets.Count; i++)
		{
			BattleCard target = mTargets[i];
			MonoSingleton<BattleManager>.Instance.CheckSubSkill(0, mSkillInfo, mSkillLevel, mCurrUnit, target, false);
			mEffect.PlayHit(0, target, () =>
			{
				if (++mCurrCount >= mTotalCount)
				{
					MonoSingleton<BattleManager>.Instance.CheckSubSkill(1, mSkillInfo, mSkillLevel, mCurrUnit, mCurrUnit, false);
					MonoSingleton<EffectManager>.Instance.GetSkillEffect("hit_skill_cc_immune", "hit", mCurrUnit.GetAction.GetEffectPos, 2f);
					SkillEnd();
				}
			});
		}
	}
	#endregion

	#region GANELON 1
	/// <summary>
	/// Two sword strikes; the sub-effects are rolled once per target.
	/// </summary>
	private void GANELON_1()
	{
		mCurrUnit.GetAction.Tween_Attack_Foot(() =>
		{
			StartCoroutine(ContinueHit_CR(2, SkillHitEnd, true));
		});
	}
	#endregion

	#region GANELON 2
	/// <summary>
	/// Debuff on every target (sub-effect 0); sub-effect 1 goes to a target that already carried
	/// a debuff before the cast.
	/// </summary>
	private void GANELON_2()
	{
		for (int i = 0; i < mTargets.Count; i++)
		{
			BattleCard target = mTargets[i];
			bool isDebuffed = target.GetSkillDebuffList.Count > 0;
			MonoSingleton<BattleManager>.Instance.CheckSubSkill(0, mSkillInfo, mSkillLevel, mCurrUnit, target, false);
			if (isDebuffed)
				MonoSingleton<BattleManager>.Instance.CheckSubSkill(1, mSkillInfo, mSkillLevel, mCurrUnit, target, false);
			mEffect.PlayHit(0, target, SkillHitEnd);
		}
	}
	#endregion

	#region TURPIN 1
	/// <summary>
	/// Heal: the party is healed by sub-effect 0, and the most wounded card also gets sub-effect 1.
	/// </summary>
	private void TURPIN_1()
	{
		MonoSingleton<BattleManager>.Instance.Buff(mCurrUnit, mSkillInfo);
		float minHPRate = 1f;
		BattleCard minTarget = null;
		for (int i = 0; i < mTargets.Count; i++)
		{
			BattleCard target = mTargets[i];
			float hpRate = (float)target.HP / target.Max_HP;
			if (hpRate < minHPRate)
			{
				minHPRate = hpRate;
				minTarget = target;
			}
			MonoSingleton<BattleManager>.Instance.CheckSubSkill(0, mSkillInfo, mSkillLevel, mCurrUnit, target, false);
			mEffect.PlayHit(0, target, SkillHitEnd);
		}
		if (minTarget != null)
		{
			MonoSingleton<BattleManager>.Instance.CheckSubSkill(1, mSkillInfo, mSkillLevel, mCurrUnit, minTarget, false);
			MonoSingleton<EffectManager>.Instance.GetSkillEffect("hit_skill_heal", "hit", minTarget.GetAction.GetEffectPos, 1f);
		}
	}
	#endregion

	#region MARGARET 2
	/// <summary>
	/// Three cannon volleys on every target, each hit rolling the sub-effects by hand.
	/// </summary>
	private void MARGARET_2()
	{
		StartCoroutine(MultyFireCannon_OneShoot_CR(3, true));
	}
	#endregion

	#region TOMAS 1
	/// <summary>
	/// Horse charge with two hits; a critical on the first target raises the caster's speed
	/// (sub-effect 0) after the last hit.
	/// </summary>
	private void TOMAS_1()
	{
		mCurrUnit.GetAction.Tween_Attack_Horse(() =>
		{
			StartCoroutine(ContinueHit_CR(2, () =>
			{
				if (++mCurrCount >= mTotalCount)
				{
					if (mCurrUnit.IsCritical)
					{
						MonoSingleton<BattleManager>.Instance.CheckSubSkill(0, mSkillInfo, mSkillLevel, mCurrUnit, mCurrUnit, false);
						MonoSingleton<EffectManager>.Instance.GetSkillEffect("hit_skill_atkspdup", "hit", mCurrUnit.GetAction.GetEffectPos, 1f);
					}
					SkillEnd();
				}
			}));
		});
	}
	#endregion

	#region TOMAS 2
	/// <summary>
	/// Three charges at random enemies, as GONGSONSEUNG_2 strikes them one after another.
	/// </summary>
	private void TOMAS_2()
	{
		mActionCount = 3;
		mTotalCount = 3;
		SelectRandomTarget(3);
		mCurrUnit.GetAction.Tween_Attack_Horse(TOMAS_2_HIT);
	}
	private void TOMAS_2_HIT()
	{
		BattleCard target = mTargets[3 - mActionCount];
		PlayShoot(ArmyType.None);
		bool isCritical = MonoSingleton<BattleManager>.Instance.Attack(mCurrUnit, target, mSkillInfo, mSkillLevel, 0, 0);
		SubSkillProcess(target, isCritical);
		mEffect.PlayHit(0, target, () =>
		{
			if (++mCurrCount >= mTotalCount)
				SkillEnd();
			else
				mCurrUnit.GetAction.Horse_ReAction(TOMAS_2_REACTION);
		});
	}
	private void TOMAS_2_REACTION()
	{
		mActionCount--;
		mHitTrans = mTargets[3 - mActionCount].GetAction.GetTargetTransform(mCurrUnit.Key);
		mCurrUnit.GetAction.SetTarget = mHitTrans;
		TOMAS_2_HIT();
	}
	#endregion

	#region WILLIAM 1
	/// <summary>
	/// Two arrows at the target, each hit rolling the sub-effects by hand.
	/// </summary>
	private void WILLIAM_1()
	{
		mSubEffectOn.Clear();
		StartCoroutine(ContinueFireBow_CR(2, true));
	}
	#endregion

	#region BEAUFORT 1
	/// <summary>
	/// Foot strike on every target; the caster's defence rises (sub-effect 0) after the last hit.
	/// </summary>
	private void BEAUFORT_1()
	{
		mCurrUnit.GetAction.Tween_Attack_Foot(() =>
		{
			PlayShoot(ArmyType.None);
			for (int i = 0; i < mTargets.Count; i++)
			{
				BattleCard target = mTargets[i];
				MonoSingleton<BattleManager>.Instance.Attack(mCurrUnit, target, mSkillInfo, mSkillLevel, 0, 0);
				mEffect.PlayHit(0, target, () =>
				{
					if (++mCurrCount >= mTotalCount)
					{
						MonoSingleton<BattleManager>.Instance.CheckSubSkill(0, mSkillInfo, mSkillLevel, mCurrUnit, mCurrUnit, false);
						MonoSingleton<EffectManager>.Instance.GetSkillEffect("hit_skill_defup", "hit", mCurrUnit.GetAction.GetEffectPos, 2f);
						SkillEnd();
					}
				});
			}
		});
	}
	#endregion

	#region SOMERSET 1
	/// <summary>
	/// Two volleys of arrows over every target, sub-effect 0 rolled once per target.
	/// </summary>
	private void SOMERSET_1()
	{
		mSubEffectOn.Clear();
		StartCoroutine(SOMERSET_1_CR());
	}
	private IEnumerator SOMERSET_1_CR()
	{
		mActionCount = 2;
		mTotalCount = mActionCount * mTargets.Count;
		for (int j = 0; j < mActionCount; j++)
		{
			PlayShoot(ArmyType.None);
			mCurrUnit.GetAction.Tween_Punch(1f, 0.1f);
			for (int i = 0; i < mTargets.Count; i++)
			{
				mEffect.PlayBullet(j, mTargets[i], (shot, target) =>
				{
					bool isCritical = MonoSingleton<BattleManager>.Instance.Attack(mCurrUnit, target, mSkillInfo, mSkillLevel, 0, BattleManager.ADD_IMMEDIATELY_EFFECT);
					SubSkillProcess_One(0, target, isCritical);
					mEffect.PlayHit(shot, target, SkillHitEnd);
				});
			}
			yield return new WaitForSeconds(0.5f);
		}
	}
	#endregion

	#region YORK 1
	/// <summary>
	/// One heavy shell on the target; on a critical the sub-effect 0 debuff lands for sure.
	/// </summary>
	private void YORK_1()
	{
		PlayShoot(ArmyType.None);
		mCurrUnit.GetAction.Tween_Punch(-3f, 1.5f);
		mEffect.PlayBullet(0, mTargets[0], (shot, target) =>
		{
			bool isCritical = MonoSingleton<BattleManager>.Instance.Attack(mCurrUnit, target, mSkillInfo, mSkillLevel, 0, BattleManager.ADD_IMMEDIATELY_EFFECT);
			if (isCritical)
			{
				SkillSubInfo subInfo = SkillSubTable.GetSkillSubInfo(mSkillInfo.subEffectInfo[0].link_index);
				if (subInfo != null)
					target.SubSkillProcess(mCurrUnit.Key, subInfo, mSkillInfo.subEffectInfo[0].duration, mSkillInfo.GetSubValue(0, mSkillLevel), true);
			}
			else
				SubSkillProcess_One(0, target, false);
			mEffect.PlayHit(shot, target, SkillCannonHitEnd);
		});
	}
	#endregion

	#region YORK 2
	/// <summary>
	/// Two volleys of shells bursting over every target.
	/// </summary>
	private void YORK_2()
	{
		StartCoroutine(MultyFireCannon_CR(2));
	}
	#endregion

	#region CLIFFORD 2
	/// <summary>
	/// Three strikes; each hit on a target that carries a debuff also rolls sub-effect 0.
	/// </summary>
	private void CLIFFORD_2()
	{
		mSubEffectOn.Clear();
		mCurrUnit.GetAction.Tween_Attack_Foot(() =>
		{
			StartCoroutine(CLIFFORD_2_CR());
		});
	}
	private IEnumerator CLIFFORD_2_CR()
	{
		mActionCount = 3;
		mTotalCount = mActionCount * mTargets.Count;
		for (int i = 0; i < mActionCount; i++)
		{
			PlayShoot(ArmyType.None);
			if (i > 0)
				mCurrUnit.GetAction.Tween_Punch(1f, 0.45f);
			for (int t = 0; t < mTargets.Count; t++)
			{
				BattleCard target = mTargets[t];
				bool isCritical = MonoSingleton<BattleManager>.Instance.Attack(mCurrUnit, target, mSkillInfo, mSkillLevel, 0, BattleManager.ADD_IMMEDIATELY_EFFECT);
				if (target.GetSkillDebuffList.Count > 0)
					SubSkillProcess_One(0, target, isCritical);
				mEffect.PlayHit(i, target, SkillHitEnd);
			}
			yield return new WaitForSeconds(0.5f);
		}
	}
	#endregion

	#region FEDERAL FORCES SOLDIER 1
	/// <summary>
	/// Soldier's volley: one shot at every target with the sub-effects checked by the attack.
	/// </summary>
	private void FEDERAL_FORCES_SOLDIER_1()
	{
		StartCoroutine(MultyFireBow_OneShoot_CR(1));
	}
	#endregion

	#region BANDIT 1
	/// <summary>
	/// Bandit's double slash.
	/// </summary>
	private void BANDIT_1()
	{
		mCurrUnit.GetAction.Tween_Attack_Foot(() =>
		{
			StartCoroutine(ContinueHit_CR(2, SkillHitEnd, false));
		});
	}
	#endregion

	#region BANDIT BOSS 2
	/// <summary>
	/// Bandit boss's rally: sub-effect 0 on every card of its side (the AI casts it while the buff
	/// is missing).
	/// </summary>
	private void BANDIT_BOSS_2()
	{
		MonoSingleton<BattleManager>.Instance.Buff(mCurrUnit, mSkillInfo);
		for (int i = 0; i < mTargets.Count; i++)
		{
			BattleCard target = mTargets[i];
			MonoSingleton<BattleManager>.Instance.CheckSubSkill(0, mSkillInfo, mSkillLevel, mCurrUnit, target, false);
			MonoSingleton<EffectManager>.Instance.GetSkillEffect("hit_skill_atkup", "hit", target.GetAction.GetEffectPos, 2f);
			mEffect.PlayHit(0, target, SkillHitEnd);
		}
	}
	#endregion

	#region DIPLOMAT 2
	/// <summary>
	/// Diplomat: heals the party (sub-effect 0) and removes debuffs (sub-effect 1).
	/// </summary>
	private void DIPLOMAT_2()
	{
		MonoSingleton<BattleManager>.Instance.Buff(mCurrUnit, mSkillInfo);
		for (int i = 0; i < mTargets.Count; i++)
		{
			BattleCard target = mTargets[i];
			MonoSingleton<BattleManager>.Instance.CheckSubSkill(0, mSkillInfo, mSkillLevel, mCurrUnit, target, false);
			MonoSingleton<BattleManager>.Instance.CheckSubSkill(1, mSkillInfo, mSkillLevel, mCurrUnit, target, false);
			MonoSingleton<EffectManager>.Instance.GetSkillEffect("hit_skill_cure", "hit", target.GetAction.GetEffectPos, 2f);
			mEffect.PlayHit(0, target, SkillHitEnd);
		}
	}
	#endregion

	#region IMPERIAL OFFICER 1
	/// <summary>
	/// Officer's shot; the sub-effect 0 rate is raised by sub value 1 against a stunned target.
	/// </summary>
	private void IMPERIAL_OFFICER_1()
	{
		PlayShoot(ArmyType.None);
		mCurrUnit.GetAction.Tween_Punch(0.5f, 0.5f);
		mEffect.PlayBullet(0, mTargets[0], (shot, target) =>
		{
			bool isCritical = MonoSingleton<BattleManager>.Instance.Attack(mCurrUnit, target, mSkillInfo, mSkillLevel, 0, BattleManager.ADD_IMMEDIATELY_EFFECT);
			int rate = mSkillInfo.GetSubRate(0, mSkillLevel);
			if (target.HasBuff(false, SubSkillType.eSturn))
				rate += mSkillInfo.GetSubValue(1, mSkillLevel);
			SkillSubInfo subInfo = SkillSubTable.GetSkillSubInfo(mSkillInfo.subEffectInfo[0].link_index);
			if (subInfo != null && MonoSingleton<BattleManager>.Instance.IsActiveHitSubSkill(true, rate, subInfo.sub_type, mCurrUnit, target) == SubEffectHitType.SUCCESS)
				target.SubSkillProcess(mCurrUnit.Key, subInfo, mSkillInfo.subEffectInfo[0].duration, mSkillInfo.GetSubValue(0, mSkillLevel), isCritical);
			mEffect.PlayHit(shot, target, SkillHitEnd);
		});
	}
	#endregion

	#region RED BIRD 2
	/// <summary>
	/// Fire rain: six shots at random enemies, each rolling the sub-effects by hand.
	/// </summary>
	private void RED_BIRD_2()
	{
		mSubEffectOn.Clear();
		StartCoroutine(ContinueFireBow_Random_CR(6, true));
	}
	#endregion

	#region BLACK TORTOISE 2
	/// <summary>
	/// Shell of the tortoise: sub-effect 0 on itself, sub-effect 1 on every target.
	/// </summary>
	private void BLACK_TORTOISE_2()
	{
		MonoSingleton<BattleManager>.Instance.Buff(mCurrUnit, mSkillInfo);
		MonoSingleton<BattleManager>.Instance.CheckSubSkill(0, mSkillInfo, mSkillLevel, mCurrUnit, mCurrUnit, false);
		MonoSingleton<EffectManager>.Instance.GetSkillEffect("hit_skill_defup", "hit", mCurrUnit.GetAction.GetEffectPos, 2f);
		for (int i = 0; i < mTargets.Count; i++)
		{
			BattleCard target = mTargets[i];
			MonoSingleton<BattleManager>.Instance.CheckSubSkill(1, mSkillInfo, mSkillLevel, mCurrUnit, target, false);
			mEffect.PlayHit(0, target, SkillHitEnd);
		}
	}
	#endregion

	#region ABYSS RAW 1
	/// <summary>
	/// Two claws at the target, the attack rolling the sub-effects.
	/// </summary>
	private void ABYSS_RAW_1()
	{
		mCurrUnit.GetAction.Tween_Attack_Foot(() =>
		{
			StartCoroutine(ContinueHit_CR(2, SkillHitEnd, false));
		});
	}
	#endregion

	#region ABYSS RAW 2
	/// <summary>
	/// Four shells at random enemies.
	/// </summary>
	private void ABYSS_RAW_2()
	{
		StartCoroutine(ContinueFireCannon_Random_CR(4));
	}
	#endregion
}
