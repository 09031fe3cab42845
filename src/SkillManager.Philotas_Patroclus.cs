/*
 * Runs the per-hero skill routines of SkillManager. Each routine reads the caster, targets, skill
 * info and level from shared fields (mCurrUnit, mTargets, mSkillInfo, mSkillLevel). It applies
 * buffs, attacks, heals and sub skills through BattleManager, then plays hit effects whose
 * callbacks carry the skill to its end. Routines that count hits themselves raise mCurrCount and
 * act only once it reaches mTotalCount; multi-swing routines set mActionCount and mTotalCount
 * before any hit can land. Coroutines space out repeated shots with fixed waits, and some routines
 * chain into a linked skill through PlaySkill, reading its level from the caster's SkillLevel slot
 * given by the index's last digit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 스킬매니저
/// </summary>
public partial class SkillManager : MonoSingleton<SkillManager>
{
    #region PHILOTAS

    /// <summary>
    /// Buffs the caster and applies sub skills 0 and 1 to every target. It then grants sub skill 2
    /// to as many randomly chosen, distinct cards on the caster's side as there were targets on
    /// which sub skill 0 reported success.
    /// </summary>
    void PHILOTAS_1()
    {
        // Counts only targets where CheckSubSkill for sub skill 0 returned true; it caps the
        // number of allies picked below.
        int checkCount = 0;

        MonoSingleton<BattleManager>.Instance.Buff(mCurrUnit, mSkillInfo);
        for (int i = 0, iMax = mTargets.Count; i < iMax; i++)
        {
            BattleCard target = mTargets[i];

            if (MonoSingleton<BattleManager>.Instance.CheckSubSkill(0, mSkillInfo, mSkillLevel, mCurrUnit, target))
            {
                checkCount += 1;
            }

            // Sub skill 1 is applied to every target whatever sub skill 0 returned.
            MonoSingleton<BattleManager>.Instance.CheckSubSkill(1, mSkillInfo, mSkillLevel, mCurrUnit, target);

            mEffect.PlayHit(0, target, SkillHitEnd);
        }

        // Pool of every card on the caster's side, the caster included, as candidates for sub
        // skill 2.
        List<BattleCard> targets = new List<BattleCard>();
        var iter = MonoSingleton<BattleManager>.Instance.GetCardList.Values.GetEnumerator();
        while (iter.MoveNext())
        {
            BattleCard unit = iter.Current;
            if (unit.IsEnemy != mCurrUnit.IsEnemy) { continue; }

            targets.Add(unit);
        }

        // Stops at checkCount or when the pool is empty. For example, 3 targets with 2 successes
        // give sub skill 2 to 2 different allies, even when the pool holds 5.
        for (int i = 0; i < checkCount && targets.Count > 0; i++)
        {
            int index = Random.Range(0, targets.Count);
            BattleCard target = targets[index];

            MonoSingleton<BattleManager>.Instance.CheckSubSkill(2, mSkillInfo, mSkillLevel, mCurrUnit, target);
            var subSkillEffect = EffectManager.Instance.GetSkillEffect("hit_skill_atkup", "hit",
                                                                                    target.GetAction.GetEffectPos, 2.0f);
            // Removing the picked card keeps the same ally from being chosen twice.
            targets.RemoveAt(index);
        }

    }

    /// <summary>
    /// Fires one bullet whose callback attacks every target. Each attack gains extra damage scaled
    /// by how many opposing cards are currently blinded.
    /// </summary>
    void PHILOTAS_2()
    {
        int checkCount = 0;
        // checkCount is taken before the bullet flies, so the lambda uses the blind count from
        // cast time.
        var iter = MonoSingleton<BattleManager>.Instance.GetCardList.Values.GetEnumerator();
        while (iter.MoveNext())
        {
            BattleCard enemy = iter.Current;
            if (enemy.IsEnemy == mCurrUnit.IsEnemy) { continue; }

            if (enemy.HasSubEffect(SubSkillType.eBlindness))
            {
                checkCount++;
            }
        }

        // checkCount selects addValues[checkCount - 1]: 1 blinded card adds 30, 3 add 100.
        int[] addValues = new[] { 30, 50, 100, 150, 200 };

        PlayShoot(ArmyType.None);
        // The callback overwrites its target argument with each entry of mTargets, so this single
        // bullet resolves against all targets rather than only mTargets[0].
        mEffect.PlayBullet(0, mTargets[0], (shot, target) =>
        {
            for (int j = 0, jMax = mTargets.Count; j < jMax; j++)
            {
                target = mTargets[j];
                if (checkCount > 0)
                {
                    // The eAddDamage data is added right before each Attack, once per target, with
                    // a rate of 100.
                    mCurrUnit.AddImmediatelySubData(SubSkillType.eAddDamage, addValues[checkCount - 1], 100);
                }
                MonoSingleton<BattleManager>.Instance.Attack(mCurrUnit, target, mSkillInfo, mSkillLevel);

                mEffect.PlayHit(shot, target, SkillCannonHitEnd);
            }
        });

        mCurrUnit.GetAction.Tween_Punch(-3.0f);
    }


    /// <summary>
    /// Buffs the caster and applies sub skill 0 only once, against the first target. Sub skill 1
    /// and the hit effect then go to every target.
    /// </summary>
    void CRATOS_2()
    {
        MonoSingleton<BattleManager>.Instance.Buff(mCurrUnit, mSkillInfo);
        MonoSingleton<BattleManager>.Instance.CheckSubSkill(0, mSkillInfo, mSkillLevel, mCurrUnit, mTargets[0]);

        for (int i = 0, iMax = mTargets.Count; i < iMax; i++)
        {
            BattleCard target = mTargets[i];

            MonoSingleton<BattleManager>.Instance.CheckSubSkill(1, mSkillInfo, mSkillLevel, mCurrUnit, target);

            mEffect.PlayHit(0, target, SkillHitEnd);
        }
    }


    /// <summary>
    /// Buffs the caster and applies sub skills 0 and 1 to every target. Each hit's completion
    /// starts PHILIPPOS_1_CR, which handles the linked-skill counter.
    /// </summary>
    void PHILIPPOS_1()
    {
        MonoSingleton<BattleManager>.Instance.Buff(mCurrUnit, mSkillInfo);
        for (int i = 0, iMax = mTargets.Count; i < iMax; i++)
        {
            BattleCard target = mTargets[i];

            MonoSingleton<BattleManager>.Instance.CheckSubSkill(0, mSkillInfo, mSkillLevel, mCurrUnit, target);
            MonoSingleton<BattleManager>.Instance.CheckSubSkill(1, mSkillInfo, mSkillLevel, mCurrUnit, target);

            // One coroutine starts per hit; the counter inside lets only the last one do any work.
            mEffect.PlayHit(0, target, () => {
                StartCoroutine(PHILIPPOS_1_CR());
            });
        }
    }

    /// <summary>
    /// Runs after every hit, but only the one that brings mCurrCount to mTotalCount continues.
    /// After a 1 second wait it bumps the use counter the caster keeps for the linked skill, stored
    /// in subEffectInfo[2].value. On the third use it resets the counter and casts that skill on
    /// all opposing cards.
    /// </summary>
    IEnumerator PHILIPPOS_1_CR()
    {
        mCurrCount++;
        if (mCurrCount >= mTotalCount)
        {
            yield return new WaitForSeconds(1.0f);

            int linkIndex = mSkillInfo.subEffectInfo[2].value;
            int useCount = 0;

            // On the first use the entry is created with 0, so useCount starts from 0 and becomes
            // 1 below.
            if (mCurrUnit.CountingSkillList.TryGetValue(linkIndex, out useCount) == false)
            {
                mCurrUnit.CountingSkillList.Add(linkIndex, 0);
            }

            useCount++;

            // For example, a stored count of 2 becomes 3 here and triggers the linked skill; a
            // count of 1 becomes 2 and is stored back.
            if (useCount == 3)
            {
                // The entry is removed so counting restarts from zero after the linked skill
                // fires.
                mCurrUnit.CountingSkillList.Remove(linkIndex);

                SkillInfo skillInfo = SkillTable.GetSkillInfo(linkIndex);
                if (skillInfo != null)
                {
                    // The last digit of the index picks the level slot: an index ending in 3 reads
                    // SkillLevel[2].
                    int levelSlot = linkIndex % 10 - 1;
                    int skillLevel = mCurrUnit.GetUserCardInfo.SkillLevel[levelSlot];

                    // mTargets is reused, so it is emptied before being refilled with every card
                    // on the opposing side.
                    mTargets.Clear();
                    var iter = MonoSingleton<BattleManager>.Instance.GetCardList.Values.GetEnumerator();
                    while (iter.MoveNext())
                    {
                        BattleCard unit = iter.Current;
                        if (unit.IsEnemy == mCurrUnit.IsEnemy) { continue; }
                        mTargets.Add(unit);
                    }

                    // The linked skill takes over here, and SkillEnd is not called on this path.
                    PlaySkill(mCurrUnit, mTargets, skillInfo, skillLevel);
                }
                else
                {
                    SkillEnd();
                }
            }
            else
            {
                mCurrUnit.CountingSkillList[linkIndex] = useCount;
                SkillEnd();
            }
        }
    }
    #endregion


    #region KING_ARTHUR

    /// <summary>
    /// Moves the caster in on foot and hits the first target. After the final hit it returns to
    /// place and runs KINGARTHUR_1_REACTION_CR to check for a kill.
    /// </summary>
    void KINGARTHUR_1()
    {
        mCurrUnit.GetAction.Tween_Attack_Foot(() => {
            PlayShoot(ArmyType.None);

            mCurrUnit.GetAction.Tween_Punch(1.0f, 0.45f);
            BattleCard target = mTargets[0];

            MonoSingleton<BattleManager>.Instance.Attack(mCurrUnit, target, mSkillInfo, mSkillLevel);

            mEffect.PlayHit(0, target, () => {
                // Only the hit that reaches mTotalCount starts the return tween, so the reaction
                // runs once.
                mCurrCount++;
                if (mCurrCount >= mTotalCount)
                {
                    mCurrUnit.GetAction.Tween_Return(() => {
                        StartCoroutine(KINGARTHUR_1_REACTION_CR());
                    });
                }
            });
        });
    }

    /// <summary>
    /// Compares the opposing side's head count before and after Check_DeathUnit. If the caster is
    /// alive and at least one opponent died, it chains into the skill named by
    /// subEffectInfo[0].value against all opposing cards. Any other outcome ends the skill.
    /// </summary>
    IEnumerator KINGARTHUR_1_REACTION_CR()
    {
        // The opposing side for an enemy caster is the ally count, and the enemy count otherwise.
        int enemyCount = mCurrUnit.IsEnemy ? MonoSingleton<BattleManager>.Instance.GetAllyCount :
                                               MonoSingleton<BattleManager>.Instance.GetEnemyCount;

        // Waiting for Check_DeathUnit to finish lets the second count reflect removed units.
        yield return StartCoroutine(MonoSingleton<BattleManager>.Instance.Check_DeathUnit());

        int enemyCount_After = mCurrUnit.IsEnemy ? MonoSingleton<BattleManager>.Instance.GetAllyCount :
                                                     MonoSingleton<BattleManager>.Instance.GetEnemyCount;


        if (mCurrUnit.HP > 0 && enemyCount > enemyCount_After)
        {
            List<BattleCard> hideUnit = new List<BattleCard>();
            mTargets.Clear();

            var iter = MonoSingleton<BattleManager>.Instance.GetCardList.Values.GetEnumerator();
            while (iter.MoveNext())
            {
                BattleCard unit = iter.Current;
                if (unit.IsEnemy == mCurrUnit.IsEnemy) { continue; }

                // Hidden units are held back so they can only be appended after visible ones.
                if (unit.HasSubEffect(SubSkillType.eHide))
                {
                    hideUnit.Add(unit);
                    continue;
                }
                mTargets.Add(unit);
            }

            // If only hidden units remain, no follow-up is cast and the skill ends.
            if (mTargets.Count > 0)
            {
                mTargets.AddRange(hideUnit);
                int index = mSkillInfo.subEffectInfo[0].value;

                SkillInfo skillInfo = SkillTable.GetSkillInfo(mSkillInfo.subEffectInfo[0].value);
                if (skillInfo != null)
                {
                    // The level slot comes from the index's last digit, as in PHILIPPOS_1_CR.
                    int levelSlot = index % 10 - 1;
                    int skillLevel = mCurrUnit.GetUserCardInfo.SkillLevel[levelSlot];
                    PlaySkill(mCurrUnit, mTargets, skillInfo, skillLevel);
                }
                else
                {
                    SkillEnd();
                }
            }
            else
            {
                SkillEnd();
            }
        }
        else
        {
            SkillEnd();
        }
    }
    #endregion


    #region LANCELOT

    /// <summary>
    /// Charges on horseback and attacks the first target. If sub skill 1 triggers on that hit, it
    /// sets up extra follow-up strikes through LANCELOT_1_CR.
    /// </summary>
    void LANCELOT_1()
    {
        mCurrUnit.GetAction.Tween_Attack_Horse(() => {
            PlayShoot(ArmyType.None);

            BattleCard target = mTargets[0];

            bool isExecuteAttack = MonoSingleton<BattleManager>.Instance.Attack(
                                                   mCurrUnit, target, mSkillInfo, mSkillLevel);

            // The extra arguments pass the attack result and true to CheckSubSkill, so the sub
            // skill check can depend on whether the attack executed.
            if (MonoSingleton<BattleManager>.Instance.CheckSubSkill(1,
                                                                    mSkillInfo, 
                                                                    mSkillLevel,
                                                                    mCurrUnit, 
                                                                    target,
                                                                    isExecuteAttack,
                                                                    true))
            {
                // The count covers the first hit plus duration follow-ups: duration 2 gives 3,
                // with 2 extra strikes from the coroutine (i = 1 and 2). mTotalCount is set to
                // match.
                mActionCount = mSkillInfo.subEffectInfo[0].duration + 1;
                mTotalCount = mActionCount;
                StartCoroutine(LANCELOT_1_CR());
            }

            mEffect.PlayHit(0, target, SkillHitEnd);
        });
    }

    /// <summary>
    /// Delivers the follow-up strikes 0.5 seconds apart against the original first target. Each
    /// strike uses the card's base skill at level 1, with sub value 0 of the current skill passed
    /// as the extra attack argument.
    /// </summary>
    IEnumerator LANCELOT_1_CR()
    {
        BattleCard target = mTargets[0];
        for (int i = 1; i < mActionCount; i++)
        {
            yield return new WaitForSeconds(0.5f);

            PlayShoot(ArmyType.None);
            mCurrUnit.GetAction.Tween_Punch(2.0f, 0.45f);

            int shadow = mSkillInfo.GetSubValue(0, mSkillLevel);
            var skillInfo = SkillTable.GetSkillInfo(mCurrUnit.GetUserCardInfo.GetCardInfo.base_skill_index);
            MonoSingleton<BattleManager>.Instance.Attack(mCurrUnit, target, skillInfo, 1, shadow);

            mEffect.PlayHit(1, target, SkillHitEnd);
        }
    }
    #endregion


    #region GINEBIEO

    /// <summary>
    /// Fires one bullet per target callback. Each attack uses the ADD_IMMEDIATELY_EFFECT option,
    /// and the target's eMuddle sub skill is removed after its hit plays.
    /// </summary>
    void GINEBIEO_1()
    {
        PlayShoot(ArmyType.None);
        mCurrUnit.GetAction.Tween_Punch(-3.0f);
        mEffect.PlayBullet(0, mTargets[0], (shot, target) =>
        {
            MonoSingleton<BattleManager>.Instance.Attack(mCurrUnit, target, mSkillInfo, mSkillLevel, 0, BattleManager.ADD_IMMEDIATELY_EFFECT);
            mEffect.PlayHit(shot, target, () =>
            {
                // The muddle removal happens after the hit effect finishes, not when the attack
                // lands.
                target.DeleteSubSkill(false, SubSkillType.eMuddle);
                mCurrCount++;
                if (mCurrCount >= mTotalCount)
                {
                    // Invoke finds the method by name, so renaming SkillEnd would silently break
                    // this delayed call.
                    Invoke("SkillEnd", 1.0f);
                }
            });
        });
    }

    /// <summary>
    /// Clears mSubEffectOn before the coroutine starts the five shots.
    /// </summary>
    void GINEBIEO_2()
    {
        mSubEffectOn.Clear();
        StartCoroutine(GINEBIEO_2_CR());
    }

    /// <summary>
    /// Picks up to 5 random targets and fires one bullet at each, 0.7 seconds apart. Every hit
    /// attacks and runs sub skill 0 for that target. When the last counted hit finishes, it grants
    /// sub skill 1 to the caster and ends the skill 1 second later.
    /// </summary>
    IEnumerator GINEBIEO_2_CR()
    {
        mActionCount = 5;
        mTotalCount = 5;
        // mActionCount and mTotalCount are fixed at 5 before targeting, matching the number
        // requested from SelectRandomTarget.
        SelectRandomTarget(5);

        for (int i = 0, iMax = mTargets.Count; i < iMax; i++)
        {
            BattleCard target = mTargets[i];

            // Bosses are skipped for turning; other targets get a 0.1 second look tween plus a
            // short wait before firing.
            if (!target.IsBoss)
            {
                Hashtable look = new Hashtable();
                look.Add("looktarget", target.transform);
                look.Add("time", 0.1f);

                iTween.LookTo(mCurrUnit.GetAction.GetParentObj, look);
                yield return new WaitForSeconds(0.15f);
            }


            PlayShoot(ArmyType.None);
            mCurrUnit.GetAction.Tween_Punch(-2.0f, 0.5f);
            // The bullet index i selects the shot, and the callback's bulletTarget is the unit
            // actually attacked.
            mEffect.PlayBullet(i, target, (shot, bulletTarget) => {
                bool isExecuteAttack = MonoSingleton<BattleManager>.Instance.Attack(mCurrUnit, bulletTarget, mSkillInfo, mSkillLevel);

                SubSkillProcess_One(0, bulletTarget, isExecuteAttack);
                mEffect.PlayHit(shot, bulletTarget, () => {
                    mCurrCount++;
                    if (mCurrCount >= mTotalCount)
                    {
                        // Sub skill 1 targets the caster itself, shown with the defence-up effect.
                        MonoSingleton<BattleManager>.Instance.CheckSubSkill(1, mSkillInfo, mSkillLevel, mCurrUnit, mCurrUnit);

                        EffectManager.Instance.GetSkillEffect("hit_skill_defup", "hit", mCurrUnit.GetAction.GetEffectPos, 2.0f);

                        Invoke("SkillEnd", 1.0f);
                    }
                });
            });

            yield return new WaitForSeconds(0.7f);
        }
    }

    #endregion


    #region TRISTAN

    /// <summary>
    /// Starts TRISTAN_1_CR, which fires a random volley at the first target.
    /// </summary>
    void TRISTAN_1()
    {
        StartCoroutine(TRISTAN_1_CR());
    }

    IEnumerator TRISTAN_1_CR()
    {
        // Random.Range with ints excludes the maximum, so the volley has 3, 4 or 5 shots.
        int actionCount = Random.Range(3, 6);
        mActionCount = actionCount;
        // Expected hit count is shots times target count, e.g. 4 shots with 1 target gives 4.
        mTotalCount =  mActionCount * mTargets.Count;

        for (int i = 0; i < mActionCount; i++)
        {
            PlayShoot(ArmyType.None);

            mCurrUnit.GetAction.Tween_Punch(1.0f, 0.2f);

            // Copies the loop index so each callback keeps its own shot number instead of the
            // shared loop variable.
            int shot = i;
            mEffect.PlayBullet(i, mTargets[0], (bulletShot, target) =>
            {
                // Only the fifth shot (index 4) adds eMultiplyDamage, so this bonus applies only
                // when the roll produced 5 shots.
                if (shot == 4)
                {
                    int value = mSkillInfo.GetSubValue(0, mSkillLevel);
                    int rate = mSkillInfo.GetSubRate(0, mSkillLevel);
                    mCurrUnit.AddImmediatelySubData(SubSkillType.eMultiplyDamage, value, rate);
                }
                MonoSingleton<BattleManager>.Instance.Attack(mCurrUnit, target, mSkillInfo, mSkillLevel);
                mEffect.PlayHit(shot, target, SkillHitEnd);
            });

            yield return new WaitForSeconds(0.25f);
        }
    }

    /// <summary>
    /// Fires one bullet. When the caster's total attack speed exceeds the target's by at least sub
    /// value 0, that attack ignores defence at sub rate 0.
    /// </summary>
    void TRISTAN_2()
    {
        PlayShoot(ArmyType.None);
        mCurrUnit.GetAction.Tween_Punch(0.5f, 0.5f);

        mEffect.PlayBullet(0, mTargets[0], (shot, bulletTarget) =>
        {
            int atkSpd = mCurrUnit.GetTotalStatValue(SubSkillType.eAttackSpeed);
            int bulletUnitAtkSpd = bulletTarget.GetTotalStatValue(SubSkillType.eAttackSpeed);
            int subValue = mSkillInfo.GetSubValue(0, mSkillLevel);

            // For example, caster 120 and target 90 with sub value 20 gives a gap of 30 ≥ 20, so
            // eIgnoreDefence is added.
            if ((atkSpd - bulletUnitAtkSpd) >= subValue)
            {
                int subRate = mSkillInfo.GetSubRate(0, mSkillLevel);
                mCurrUnit.AddImmediatelySubData(SubSkillType.eIgnoreDefence, 0, subRate);
            }
            
            MonoSingleton<BattleManager>.Instance.Attack(mCurrUnit, bulletTarget, mSkillInfo, mSkillLevel);
            mEffect.PlayHit(shot, bulletTarget, SkillHitEnd);
        });
    }

    #endregion


    #region ISOLDE

    /// <summary>
    /// Buffs the caster, applies sub skill 0 to every target and heals each by sub value 1. The
    /// heal is scaled for targets whose army matches subEffectInfo[2].duration.
    /// </summary>
    void ISOLDE_1()
    {
        MonoSingleton<BattleManager>.Instance.Buff(mCurrUnit, mSkillInfo);

        for (int i = 0, iMax = mTargets.Count; i < iMax; i++)
        {
            BattleCard target = mTargets[i];

            MonoSingleton<BattleManager>.Instance.CheckSubSkill(0, mSkillInfo, mSkillLevel, mCurrUnit, target);

            int healValue = mSkillInfo.GetSubValue(1, mSkillLevel);

            if (target.GetUserCardInfo.GetCardInfo.army_index == mSkillInfo.subEffectInfo[2].duration)
            {
                // Sub value 2 acts as a percentage: a heal of 1000 with value 150 becomes 1000 ×
                // 150 × 0.01 = 1500, truncated to int.
                healValue = (int)(healValue * mSkillInfo.GetSubValue(2, mSkillLevel) * 0.01);
            }

            MonoSingleton<BattleManager>.Instance.SubType_Heal(target, healValue);

            mEffect.PlayHit(0, target, SkillHitEnd);
        }
    }

    #endregion


    #region MODRED

    /// <summary>
    /// Basic attack on horseback. When BattleManager reports IsCountProcess, it first grants the
    /// caster skill 1682 at the level in SkillLevel[1]. It does a two-hit shadow attack if the
    /// caster holds eShadowAttack data, and a single SkillHit otherwise.
    /// </summary>
    void MODRED_0()
    {
        if (MonoSingleton<BattleManager>.Instance.IsCountProcess)
        {
            var reduceTurnSkill = SkillTable.GetSkillInfo(1682);
            int skillLevel = mCurrUnit.GetUserCardInfo.SkillLevel[1];

            mCurrUnit.AddImmediatelySubData(reduceTurnSkill, skillLevel);
        }

        SubSkillData shadowAttackSubData;
        if(mCurrUnit.GetSubSkillData_BestRate(SubSkillType.eShadowAttack, out shadowAttackSubData, true))
        {
            mShadowAttackList.Clear();
            // The shadow value is stored under key 1, the second hit's index, for ContinueHit_CR
            // to read.
            mShadowAttackList.Add(1, shadowAttackSubData.value);
            mCurrUnit.GetAction.Tween_Attack_Horse(() => {
                StartCoroutine(ContinueHit_CR(2, SkillHitEnd, false));
            });
        }
        else
        {
            mCurrUnit.GetAction.Tween_Attack_Horse(SkillHit);
        }
    }

    /// <summary>
    /// Clears mSubEffectOn, then charges on horseback and runs a two-hit ContinueHit_CR with the
    /// last argument true.
    /// </summary>
    void MODRED_1()
    {
        mSubEffectOn.Clear();

        mCurrUnit.GetAction.Tween_Attack_Horse(() =>
        {
            StartCoroutine(ContinueHit_CR(2, SkillHitEnd, true));
        });
    }

    /// <summary>
    /// Buffs the caster and plays a hit on each target. Sub skill 0 is applied to the caster
    /// itself, once for each entry in mTargets.
    /// </summary>
    void MODRED_2()
    {
        MonoSingleton<BattleManager>.Instance.Buff(mCurrUnit, mSkillInfo);
        for (int i = 0, iMax = mTargets.Count; i < iMax; i++)
        {
            BattleCard target = mTargets[i];

            MonoSingleton<BattleManager>.Instance.CheckSubSkill(0, mSkillInfo, mSkillLevel, mCurrUnit, mCurrUnit);

            mEffect.PlayHit(0, target, SkillHitEnd);
        }
    }

    #endregion


    #region MORGAN

    /// <summary>
    /// Tries duration times to land a random debuff (muddle, blindness or silence) on the first
    /// target. A debuff that lands is removed from the pool, so it is not applied twice, while a
    /// failed pick stays and can be rolled again.
    /// </summary>
    void MORGAN_1()
    {
        mActionCount = mSkillInfo.subEffectInfo[0].duration;
        mTotalCount = mActionCount;

        MonoSingleton<BattleManager>.Instance.Buff(mCurrUnit, mSkillInfo);

        List<SubSkillType> pickList = new List<SubSkillType>();
        pickList.Add(SubSkillType.eMuddle);
        pickList.Add(SubSkillType.eBlindness);
        pickList.Add(SubSkillType.eSilence);

        for (int i = 0, iMax = mSkillInfo.subEffectInfo[0].duration; i < iMax; i++)
        {
            BattleCard target = mTargets[0];
            int pickIndex = Random.Range(0, pickList.Count);

            int rate = mSkillInfo.GetSubRate(0, mSkillLevel);
            int isMiss = (int)MonoSingleton<BattleManager>.Instance.IsActiveHitSubSkill(true,
                                                                                         rate,
                                                                                         (int)pickList[pickIndex],
                                                                                         mCurrUnit,
                                                                                         target);
            // A result of 0 from IsActiveHitSubSkill is the case that applies the debuff. The
            // value is sub value 0, the duration is subEffectInfo[0].duration, and the rate passed
            // on is 100.
            if (isMiss == 0)
            {
                SkillSubInfo subSkillInfo = SkillSubTable.GetSkillSubInfo(pickList[pickIndex],
                                                                          SkillSubInfo.BuffType.DEBUFF);

                if (subSkillInfo != null)
                {
                    int value = mSkillInfo.GetSubValue(0, mSkillLevel);
                    target.SubSkillProcess(mCurrUnit.Key,
                                            subSkillInfo,
                                            mSkillInfo.subEffectInfo[0].duration,
                                            value,
                                            false,
                                            100,
                                            true);
                }

                pickList.Remove(pickList[pickIndex]);
            }

            // pickIndex also selects the hit effect, so its visual follows the rolled slot.
            mEffect.PlayHit(pickIndex, target, SkillHitEnd);
        }
    }

    #endregion


    #region GALAHAD

    /// <summary>
    /// Clears mSubEffectOn, then fires three shots at random targets through GALAHAD_1_CR.
    /// </summary>
    void GALAHAD_1()
    {
        mSubEffectOn.Clear();
        StartCoroutine(GALAHAD_1_CR());
    }

    /// <summary>
    /// Same flow as GINEBIEO_2_CR with three targets. Each hit calls SubSkillProcess with the
    /// attack result and ends through SkillCannonHitEnd.
    /// </summary>
    IEnumerator GALAHAD_1_CR()
    {
        mActionCount = 3;
        mTotalCount = 3;
        SelectRandomTarget(3);

        for (int i = 0; i < mTargets.Count; i++)
        {
            if (!mTargets[i].IsBoss)
            {
                Hashtable look = new Hashtable();
                look.Add("looktarget", mTargets[i].transform);
                look.Add("time", 0.1f);

                iTween.LookTo(mCurrUnit.GetAction.GetParentObj, look);
                yield return new WaitForSeconds(0.15f);
            }

            PlayShoot(ArmyType.None);
            mCurrUnit.GetAction.Tween_Punch(-2.0f, 0.5f);
            mEffect.PlayBullet(i, mTargets[i], (shot, target) => {
                bool isExecuteAttack = MonoSingleton<BattleManager>.Instance.Attack(mCurrUnit, target, mSkillInfo, mSkillLevel);

                SubSkillProcess(target, isExecuteAttack);
                mEffect.PlayHit(shot, target, SkillCannonHitEnd);
            });
            yield return new WaitForSeconds(0.7f);
        }
    }

    /// <summary>
    /// Buffs the caster and applies sub skills 0 and 1 to every target. Each target that had
    /// debuffs is also healed by sub value 2 per debuff, up to sub value 1 debuffs.
    /// </summary>
    void GALAHAD_2()
    {
        MonoSingleton<BattleManager>.Instance.Buff(mCurrUnit, mSkillInfo);
        for (int i = 0, iMax = mTargets.Count; i < iMax; i++)
        {
            BattleCard target = mTargets[i];

            // The debuff count is read before sub skills 0 and 1 run, so the heal uses the debuffs
            // the target had at cast time.
            int debuffCount = target.GetSkillDebuffList.Count;
            MonoSingleton<BattleManager>.Instance.CheckSubSkill(0, mSkillInfo, mSkillLevel, mCurrUnit, target);
            MonoSingleton<BattleManager>.Instance.CheckSubSkill(1, mSkillInfo, mSkillLevel, mCurrUnit, target);

            if (debuffCount > 0)
            {
                int count = mSkillInfo.GetSubValue(1, mSkillLevel);
                int value = mSkillInfo.GetSubValue(2, mSkillLevel);
                // For example, 4 debuffs, a cap of 3 and a value of 200 heal min(4, 3) × 200 =
                // 600.
                int healValue = Mathf.Min(debuffCount, count) * value;
                MonoSingleton<BattleManager>.Instance.SubType_Heal(target, healValue);
            }

            mEffect.PlayHit(0, target, SkillHitEnd);
        }
    }
    #endregion


    #region ACHILLES
    /// <summary>
    /// Basic attack on foot, with two swings instead of one when the caster holds eShadowAttack
    /// data. The shadow value is stored under key 1 so only the second swing uses it.
    /// </summary>
    void ACHILLES_0()
    {
        int attackCount = 1;

        SubSkillData shadowAttackSubData;
        if (mCurrUnit.GetSubSkillData_BestRate(SubSkillType.eShadowAttack, out shadowAttackSubData, true))
        {
            mShadowAttackList.Clear();
            mShadowAttackList.Add(1, shadowAttackSubData.value);
            attackCount = 2;
        }

        mCurrUnit.GetAction.Tween_Attack_Foot(() =>
        {
            StartCoroutine(ACHILLES_0_CR(attackCount));
        });
    }

    /// <summary>
    /// Attacks every target once per swing, with swings 0.5 seconds apart. While skill slot 1 is
    /// cooling down, it first adds every other opposing card to the targets. Those extra targets
    /// also receive a damage multiplier from that skill's subEffectInfo[2].value.
    /// </summary>
    IEnumerator ACHILLES_0_CR(int count)
    {
        bool isCool = mCurrUnit.SkillCoolDown[1] > 0;

        if (isCool)
        {
            BattleCard mainTarget = mTargets[0];

            var iter = MonoSingleton<BattleManager>.Instance.GetCardList.Values.GetEnumerator();
            while (iter.MoveNext())
            {
                BattleCard enemy = iter.Current;
                if (enemy.IsEnemy == mCurrUnit.IsEnemy) { continue; }

                // The main target is skipped by Key so it is not added a second time.
                if (enemy.Key == mainTarget.Key) { continue; }

                mTargets.Add(enemy);
            }
        }

        mActionCount = count;
        // For example, 2 swings with the main target plus 2 extra opponents give mTotalCount = 2 ×
        // 3 = 6.
        mTotalCount = mActionCount * mTargets.Count;

        for (int i = 0; i < mActionCount; i++)
        {
            PlayShoot(ArmyType.None);
            // The first swing relies on the foot-attack tween that started this coroutine; later
            // swings add a punch tween.
            if (i > 0)
            {
                mCurrUnit.GetAction.Tween_Punch(1.0f, 0.45f);
            }

            for (int j = 0, jMax = mTargets.Count; j < jMax; j++)
            {
                BattleCard target = mTargets[j];

                // Index 0 is the main target, so the multiplier applies only to the added
                // opponents.
                if (isCool && j != 0)
                {
                    int skillIndex = mCurrUnit.GetUserCardInfo.SkillIndex[1];
                    var skillInfo = SkillTable.GetSkillInfo(skillIndex);
                    if (skillInfo != null)
                    {
                        mCurrUnit.AddImmediatelySubData(SubSkillType.eMultiplyDamage, skillInfo.subEffectInfo[2].value, 100);
                    }
                }

                int shadow = 0;
                // Swing i reads shadow from key i, so only the second swing picks up the value
                // stored in ACHILLES_0; other swings attack with 0.
                mShadowAttackList.TryGetValue(i, out shadow);
                MonoSingleton<BattleManager>.Instance.Attack(mCurrUnit, target, mSkillInfo, mSkillLevel, shadow);
                mEffect.PlayHit(i, target, SkillHitEnd);
            }
            yield return new WaitForSeconds(0.5f);
        }
    }

    /// <summary>
    /// Attacks every target on foot. While the caster has eDamageImmune, each attack is preceded by
    /// ignore-defence data at sub rate 0.
    /// </summary>
    void ACHILLES_1()
    {
        mCurrUnit.GetAction.Tween_Attack_Foot(() => {
            bool isIgnoreDefence = mCurrUnit.HasSubEffect(SubSkillType.eDamageImmune);
            PlayShoot(ArmyType.None);
            for (int i = 0, iMax = mTargets.Count; i < iMax; i++)
            {
                BattleCard target = mTargets[i];

                if (isIgnoreDefence)
                {
                    int subRate = mSkillInfo.GetSubRate(0, mSkillLevel);
                    mCurrUnit.AddImmediatelySubData(SubSkillType.eIgnoreDefence, 0, subRate);
                }

                MonoSingleton<BattleManager>.Instance.Attack(mCurrUnit, target, mSkillInfo, mSkillLevel);
                mEffect.PlayHit(0, target, SkillHitEnd);
            }
        });

    }
    #endregion


    #region Helene

    /// <summary>
    /// Buffs the caster, then sorts targets by remaining HP ratio and treats the lowest two. The
    /// lowest gets sub skill 0 and the next gets sub skill 1, and both get sub skill 2.
    /// </summary>
    void HELENE_1()
    {
        MonoSingleton<BattleManager>.Instance.Buff(mCurrUnit, mSkillInfo);
        // Ascending sort: a card at 30/100 HP (0.3) comes before one at 80/100 (0.8).
        mTargets.Sort(delegate (BattleCard x, BattleCard y)
        {
            double xRate = (double)x.HP / (double)x.Max_HP;
            double yRate = (double)y.HP / (double)y.Max_HP;

            return xRate.CompareTo(yRate);
        });

        // mTotalCount covers only the hits played here, at most 2 even with more targets.
        mTotalCount = Mathf.Min(mTargets.Count, 2);
        for (int i = 0; i < mTotalCount; i++)
        {
            BattleCard target = mTargets[i];
            // The loop index doubles as the sub skill slot, giving slot 0 to the weakest target
            // and slot 1 to the second.
            MonoSingleton<BattleManager>.Instance.CheckSubSkill(i, mSkillInfo, mSkillLevel, mCurrUnit, target);
            MonoSingleton<BattleManager>.Instance.CheckSubSkill(2, mSkillInfo, mSkillLevel, mCurrUnit, target);

            mEffect.PlayHit(0, target, SkillHitEnd);
        }
    }

    #endregion


    #region HECTOR

    /// <summary>
    /// Fires six cannon shots 0.7 seconds apart through ContinueFireCannon_CR, attacking on each.
    /// After the last counted hit, it grants sub skill 0 to the caster if IsCritical is set, then
    /// ends the skill 1 second later.
    /// </summary>
    void HECTOR_1()
    {
        StartCoroutine(ContinueFireCannon_CR(6, 0.7f, (shot, target) => {
            MonoSingleton<BattleManager>.Instance.Attack(mCurrUnit, target, mSkillInfo, mSkillLevel);
            mEffect.PlayHit(shot, target, () => {
                mCurrCount++;

                if (mCurrCount >= mTotalCount)
                {
                    if (mCurrUnit.IsCritical)
                    {
                        MonoSingleton<BattleManager>.Instance.CheckSubSkill(0, mSkillInfo, mSkillLevel, mCurrUnit, mCurrUnit);
                        EffectManager.Instance.GetSkillEffect("hit_skill_atkspdup", "hit", mCurrUnit.GetAction.GetEffectPos, 1.0f);
                    }
                    Invoke("SkillEnd", 1.0f);
                }
            });
        }));
    }

    #endregion


    #region BRISEIS

    /// <summary>
    /// Buffs the caster and applies sub skill 0 to every target. It also gives sub skill 1 to the
    /// target with the lowest HP ratio.
    /// </summary>
    void BRISEIS_2()
    {
        MonoSingleton<BattleManager>.Instance.Buff(mCurrUnit, mSkillInfo);

        BattleCard minTarget = null;
        // Starting at 1.0 with a strict comparison means a full-HP target is never chosen; if all
        // are full, no one gets sub skill 1.
        float minRate = 1.0f;

        for (int i = 0, iMax = mTargets.Count; i < iMax; i++)
        {
            BattleCard target = mTargets[i];
            MonoSingleton<BattleManager>.Instance.CheckSubSkill(0, mSkillInfo, mSkillLevel, mCurrUnit, target);

            float rate = (float)target.HP / (float)target.Max_HP;
            // Ties keep the earlier target: two cards at 0.5 leave the first one as minTarget.
            if (rate < minRate)
            {
                minTarget = target;
                minRate = rate;
            }

            mEffect.PlayHit(0, target, SkillHitEnd);
        }

        if (minTarget != null)
        {
            MonoSingleton<BattleManager>.Instance.CheckSubSkill(1, mSkillInfo, mSkillLevel, mCurrUnit, minTarget);
            EffectManager.Instance.GetSkillEffect("hit_skill_heal", "hit", minTarget.GetAction.GetEffectPos, 1.0f);
        }
    }
    #endregion


    #region ODYSSEUS
    /// <summary>
    /// Buffs the caster, applies sub skill 0 to every target and heals the caster for each success.
    /// </summary>
    void ODYSSEUS_1()
    {
        int precessCount = 0;

        MonoSingleton<BattleManager>.Instance.Buff(mCurrUnit, mSkillInfo);

        for (int i = 0, iMax = mTargets.Count; i < iMax; i++)
        {
            BattleCard target = mTargets[i];

            if (MonoSingleton<BattleManager>.Instance.CheckSubSkill(0, mSkillInfo, mSkillLevel, mCurrUnit, target))
            {
                precessCount += 1;
            }

            // The damaged tween plays on every target, whether or not sub skill 0 succeeded.
            target.Tween(BattleTweenType.eDamaged);

            mEffect.PlayHit(0, target, SkillHitEnd);
        }

        // The heal scales with successes: 3 successes with sub value 1 of 100 heal the caster 300.
        if (precessCount > 0)
        {
            int healValue = mSkillInfo.GetSubValue(1, mSkillLevel);
            healValue *= precessCount;

            MonoSingleton<BattleManager>.Instance.SubType_Heal(mCurrUnit, healValue);
            EffectManager.Instance.GetSkillEffect("hit_skill_heal", "hit",
                                                                    mCurrUnit.GetAction.GetEffectPos, 2.0f);
        }
    }

    /// <summary>
    /// Buffs the caster and hits only the first target. If sub skill 0 succeeds on it, the caster
    /// gains sub skill 1 with the defence-up effect.
    /// </summary>
    void ODYSSEUS_2()
    {
        MonoSingleton<BattleManager>.Instance.Buff(mCurrUnit, mSkillInfo);

        //한명만 때림..
        BattleCard target = mTargets[0];
        target.Tween(BattleTweenType.eDamaged);

        mEffect.PlayHit(0, target, SkillHitEnd);

        if (MonoSingleton<BattleManager>.Instance.CheckSubSkill(0, mSkillInfo, mSkillLevel, mCurrUnit, target))
        {
            MonoSingleton<BattleManager>.Instance.CheckSubSkill(1, mSkillInfo, mSkillLevel, mCurrUnit, mCurrUnit);
            EffectManager.Instance.GetSkillEffect("hit_skill_defup", "hit", mCurrUnit.GetAction.GetEffectPos, 2.0f);
        }
    }

    #endregion


    #region AGAMEMNON

    /// <summary>
    /// Clears mSubEffectOn, then charges on horseback and runs a three-hit ContinueHit_CR with the
    /// last argument true.
    /// </summary>
    void AGAMEMNON_1()
    {
        mSubEffectOn.Clear();

        mCurrUnit.GetAction.Tween_Attack_Horse(() =>
        {
            StartCoroutine(ContinueHit_CR(3, SkillHitEnd, true));
        });
    }
    #endregion


    #region PATROCLUS
    /// <summary>
    /// Buffs the caster and grants it sub skill 0 with the attack-up effect. After a 1 second delay
    /// in PATROCLUS_1_CR, it fires one bullet at the first target.
    /// </summary>
    void PATROCLUS_1()
    {
        MonoSingleton<BattleManager>.Instance.Buff(mCurrUnit, mSkillInfo);
        MonoSingleton<BattleManager>.Instance.CheckSubSkill(0, mSkillInfo, mSkillLevel, mCurrUnit, mCurrUnit);
        EffectManager.Instance.GetSkillEffect("hit_skill_atkup", "hit", mCurrUnit.GetAction.GetEffectPos, 2.0f);

        StartCoroutine(PATROCLUS_1_CR());
    }

    IEnumerator PATROCLUS_1_CR()
    {
        // The wait lets the self buff show before the shot fires.
        yield return new WaitForSeconds(1.0f);

        PlayShoot(ArmyType.None);
        mCurrUnit.GetAction.Tween_Punch(-3.0f);

        mEffect.PlayBullet(0, mTargets[0], (shot, target) =>
        {
            MonoSingleton<BattleManager>.Instance.Attack(mCurrUnit, target, mSkillInfo, mSkillLevel);
            mEffect.PlayHit(shot, target, SkillCannonHitEnd);
        });
    }

    /// <summary>
    /// Buffs the caster and grants it sub skill 0 with the attack-speed-up effect, then hands the
    /// rest of the skill to PATROCLUS_2_CR.
    /// </summary>
    void PATROCLUS_2()
    {
        MonoSingleton<BattleManager>.Instance.Buff(mCurrUnit, mSkillInfo);
        MonoSingleton<BattleManager>.Instance.CheckSubSkill(0, mSkillInfo, mSkillLevel, mCurrUnit, mCurrUnit);
        EffectManager.Instance.GetSkillEffect("hit_skill_atkspdup", "hit", mCurrUnit.GetAction.GetEffectPos, 2.0f);

        StartCoroutine(PATROCLUS_2_CR());
    }
    #endregion
}
