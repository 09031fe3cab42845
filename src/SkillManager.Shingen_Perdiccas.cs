/*
 * Implements one partial set of SkillManager's per-skill routines, each acting on shared state
 * kept by the class: the casting unit mCurrUnit, the mTargets list, mSkillInfo/mSkillLevel, the
 * hit counters mCurrCount/mTotalCount/mActionCount and the mEffect player. A routine usually plays
 * a movement tween, then calls BattleManager.Attack, CheckSubSkill, Buff or SubType_Heal for each
 * target, then starts a hit effect whose callback advances the counters. Every path must finish
 * through SkillEnd, SkillHitEnd, SkillCannonHitEnd, SkillCannonSingleHit or a chained PlaySkill
 * call. Multi-hit skills run as coroutines with fixed waits between hits, and some chain into
 * another skill whose table index comes from sub-effect data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public partial class SkillManager : MonoSingleton<SkillManager>
{
    /// <summary>
    /// Mounted attack on every target. The self sub-skill and its effect are rolled only in the hit
    /// callback that brings mCurrCount up to mTotalCount, so they follow the hits rather than
    /// coming once per target.
    /// </summary>
    private void SHINGEN_1()
    {
        mCurrUnit.GetAction.Tween_Attack_Horse(() =>
        {
            PlayShoot(ArmyType.None );

            for (int i = 0; i < mTargets.Count; i++)
            {
                var target = mTargets[i];
                MonoSingleton<BattleManager>.Instance.Attack(mCurrUnit, target, mSkillInfo, mSkillLevel);                

                mEffect.PlayHit(0, target, () =>
                {
                    mCurrCount++;

                    if (mCurrCount >= mTotalCount)
                    {
                        // GetSubRate(0) is passed to Utility.Random as the chance for sub-effect
                        // 0, and the sub-skill is applied with the caster as both source and
                        // target.
                        int per = mSkillInfo.GetSubRate(0, mSkillLevel);

                        if (Utility.Random(per))
                        {
                            MonoSingleton<BattleManager>.Instance.CheckSubSkill(0, mSkillInfo, mSkillLevel, mCurrUnit, mCurrUnit);
                            MonoSingleton<EffectManager>.Instance.GetSkillEffect("hit_skill_atkspdup", "hit", mCurrUnit.GetAction.GetEffectPos, 2.0f);
                        }                        

                        SkillEnd();
                    }
                });
            }
        });
    }

    private void MUSASI_1()
    {
        // The two-hit sequence runs as a coroutine started from the foot-attack tween callback, so
        // its 0.5 second waits begin only once the tween hands back control.
        mCurrUnit.GetAction.Tween_Attack_Foot(() =>
        {
            StartCoroutine(MUSASI_1_CR());
        });
    }
    private IEnumerator MUSASI_1_CR()
    {
        // Both counters are reset to 2 here, so the hit callbacks below end the skill after
        // exactly two hits on mTargets[0].
        mActionCount = 2;
        mTotalCount = mActionCount;

        bool isHitDebuff = false;

        for (int i = 0; i < mActionCount; i++)
        {
            PlayShoot(ArmyType.None);

            // The first hit reuses the tween that started the skill; only later hits add their own
            // punch tween.
            if (i > 0)
            {
                mCurrUnit.GetAction.Tween_Punch(1.0f, 0.45f);
            }

            var target = mTargets[0];
            // The bool returned by Attack is kept as isCritical and passed to CheckSubSkill
            // together with the hit number i, so hit 0 rolls sub-effect 0 and hit 1 rolls
            // sub-effect 1.
            bool isCritical = MonoSingleton<BattleManager>.Instance.Attack(mCurrUnit, target, mSkillInfo, mSkillLevel);
            bool isHit = MonoSingleton<BattleManager>.Instance.CheckSubSkill(i, mSkillInfo, mSkillLevel, mCurrUnit, target, isCritical, true);
            // Only the first hit's sub-skill result decides whether the follow-up skill is
            // chained; the second hit's result is ignored.
            if(i == 0)            
                isHitDebuff = isHit;

            mEffect.PlayHit(i, target, () =>
            {
                mCurrCount++;

                // The hit effects end asynchronously, so the chain-or-end choice waits for the
                // callback that brings mCurrCount up to mTotalCount and is not made inside the
                // loop.
                if (mCurrCount >= mTotalCount)
                {
                    if (isHitDebuff)
                    {
                        StartCoroutine(MUSASI_1_CONTINUE());
                    }
                    else
                    {                        
                        SkillEnd();
                    }
                }
            });

            yield return new WaitForSeconds(0.5f);
        }
    }
    private IEnumerator MUSASI_1_CONTINUE()
    {
        yield return new WaitForSeconds(1.0f);
        
        // Sub-effect 2 holds the index of the skill to chain into, not an amount.
        int skill_index = mSkillInfo.subEffectInfo[2].value;
        var next_skill_info = SkillTable.GetSkillInfo(skill_index);

        if (next_skill_info != null)
        {
            // The last digit of the skill index picks the caster's skill-level slot, minus one:
            // for example index 1012 gives 2 - 1 = slot 1, so SkillLevel[1] is used.
            int slot = (skill_index % 10) - 1;
            int skill_lv = mCurrUnit.GetUserCardInfo.SkillLevel[slot];

            // PlaySkill takes over and the chained skill ends the cast, so SkillEnd is called here
            // only when the index has no table entry.
            PlaySkill(mCurrUnit, mTargets, next_skill_info, skill_lv);
        }
        else
        {
            SkillEnd();
        }
    }

    private void MUSASI_2()
    {
        StartCoroutine(MUSASI_2_CR());
    }
    IEnumerator MUSASI_2_CR()
    {
        // Self buff from sub-effect 0 and its effect are applied first; the attack starts one
        // second later.
        MonoSingleton<BattleManager>.Instance.CheckSubSkill(0, mSkillInfo, mSkillLevel, mCurrUnit, mCurrUnit);
        MonoSingleton<EffectManager>.Instance.GetSkillEffect("hit_skill_criup", "hit", mCurrUnit.GetAction.GetEffectPos, 2.0f);

        yield return new WaitForSeconds(1.0f);

        mCurrUnit.GetAction.Tween_Attack_Foot(() =>
        {
            StartCoroutine(MUSASI_2_HIT_CR());
        });        
    }

    IEnumerator MUSASI_2_HIT_CR()
    {        
        // Three hits on mTargets[0], each ending through SkillHitEnd, which is expected to use the
        // counters set here.
        mActionCount = 3;
        mTotalCount = mActionCount;

        int criticalCount = 0;

        for (int i = 0; i < mActionCount; i++)
        {
            PlayShoot(ArmyType.None);

            if (i > 0)
            {                
                mCurrUnit.GetAction.Tween_Punch(1.0f, 0.45f);
            }

            var target = mTargets[0];

            // Before the last hit, criticalCount == i holds only when every earlier hit returned
            // true from Attack. With three hits, at i = 2 both hits 0 and 1 must have counted, and
            // then a multiply-damage entry from sub-effect 1 is added before the final Attack
            // reads it.
            if (i == (mActionCount - 1) && criticalCount == i)
            {                
                int value = mSkillInfo.GetSubValue(1, mSkillLevel);
                int per = mSkillInfo.GetSubRate(1, mSkillLevel);

                mCurrUnit.AddImmediatelySubData(SubSkillType.eMultiplyDamage, value, per);
            }

            // The count is updated after the bonus check, so the last hit's own result never
            // affects its bonus.
            if (MonoSingleton<BattleManager>.Instance.Attack(mCurrUnit, target, mSkillInfo, mSkillLevel))
            {
                criticalCount++;
            }            

            mEffect.PlayHit(i, target, SkillHitEnd);            

            yield return new WaitForSeconds(0.5f);
        }
    }    
    
    /// <summary>
    /// Same shape as SHINGEN_1, but after the last hit callback the caster's IsCritical flag
    /// decides, with no random roll, whether sub-effects 0 and 1 are applied to the caster.
    /// </summary>
    private void ZINGKISKHAN_2()
    {
        mCurrUnit.GetAction.Tween_Attack_Horse(() =>
        {
            PlayShoot(ArmyType.None);

            for (int i = 0; i < mTargets.Count; i++)
            {
                var target = mTargets[i];
                MonoSingleton<BattleManager>.Instance.Attack(mCurrUnit, target, mSkillInfo, mSkillLevel);

                mEffect.PlayHit(0, target, () =>
                {
                    mCurrCount++;

                    if (mCurrCount >= mTotalCount)
                    {
                        if (mCurrUnit.IsCritical)
                        {
                            // Loops over sub-effect indices 0 and 1 and applies both to the
                            // caster.
                            for (int j = 0; j < 2; j++)
                            {
                                MonoSingleton<BattleManager>.Instance.CheckSubSkill(j, mSkillInfo, mSkillLevel, mCurrUnit, mCurrUnit);
                            }

                            MonoSingleton<EffectManager>.Instance.GetSkillEffect("hit_skill_atkspdup", "hit", mCurrUnit.GetAction.GetEffectPos, 2.0f);
                        }
                        
                        SkillEnd();
                    }
                });
            }
        });        
    }

    /// <summary>
    /// Single projectile at mTargets[0]; all damage work happens in the bullet's arrival callback.
    /// </summary>
    private void KUBILIE_2()
    {
        PlayShoot(ArmyType.None );
        mCurrUnit.GetAction.Tween_Punch(0.5f, 0.5f);

        mEffect.PlayBullet(0, mTargets[0], (shot, target) =>
        {            
            // The vampiric entry is added right before Attack, which receives
            // BattleManager.VAMPIRE as its extra argument, so the entry is in place when that
            // attack runs.
            int value = mSkillInfo.GetSubValue(0, mSkillLevel);
            int per = mSkillInfo.GetSubRate(0, mSkillLevel);

            mCurrUnit.AddImmediatelySubData(SubSkillType.eVampiric, value, per);

            MonoSingleton<BattleManager>.Instance.Attack(mCurrUnit, target, mSkillInfo, mSkillLevel, 0, BattleManager.VAMPIRE);
            
            mEffect.PlayHit(shot, target, SkillHitEnd);                                    
        });        
    }

    /// <summary>
    /// mSubEffectOn is emptied before the three-shot bow coroutine starts, so this cast begins with
    /// no entries left from an earlier skill.
    /// </summary>
    private void JEBE_1()
    {
        mSubEffectOn.Clear();
        StartCoroutine(ContinueFireBow_CR(3, true));
    }

    private void JULME_1()
    {
        mSubEffectOn.Clear();
        // Two cannon shots spaced 1.0 second apart; each shot's callback attacks, runs
        // SubSkillProcess with the returned critical flag and plays the hit.
        StartCoroutine(ContinueFireCannon_CR(2, 1.0f, (shot, target) =>
        {
            bool isCritical = MonoSingleton<BattleManager>.Instance.Attack(mCurrUnit, target, mSkillInfo, mSkillLevel);
            SubSkillProcess(target, isCritical);

            mEffect.PlayHit(shot, target, SkillCannonHitEnd);
        }));        
    }

    private void YAYULCHOJAE_1()
    {
        // Heal skill: Buff runs first, then every target gets the same heal amount.
        MonoSingleton<BattleManager>.Instance.Buff(mCurrUnit, mSkillInfo);

        var buff = mSkillInfo.subEffectInfo[0];
        // The side count follows the caster: enemy count for an enemy caster, ally count
        // otherwise.
        int count = mCurrUnit.IsEnemy ? MonoSingleton<BattleManager>.Instance.GetEnemyCount : MonoSingleton<BattleManager>.Instance.GetAllyCount;
        // The duration field of sub-effect 0 is used as a per-unit heal bonus. For example base
        // value 100, 4 units on the caster's side and duration 20 give 100 + 80 = 180 per target.
        int additional = count * buff.duration;
        int value = mSkillInfo.GetSubValue(0, mSkillLevel) + additional;

        for (int j = 0; j < mTargets.Count; j++)
        {
            var target = mTargets[j];
            MonoSingleton<BattleManager>.Instance.SubType_Heal(target, value);

            mEffect.PlayHit(0, target, SkillHitEnd);
        }
    }
    
    /// <summary>
    /// Attacks mTargets[0] and then moves some of its buffs onto the caster.
    /// </summary>
    private void ZAMUKA_2()
    {
        mCurrUnit.GetAction.Tween_Attack_Horse(() =>
        {
            var target = mTargets[0];
            PlayShoot(ArmyType.None );

            // When the skill index equals 1082 the buff list is requested with false instead of
            // true; no other part of the skill differs.
            bool ignoreStealth = mSkillInfo.index == 1082;
            var buffList = target.GetStealableBuffList(!ignoreStealth);
            if (buffList != null && buffList.Count > 0)
            {
                //add damage
                int value = mSkillInfo.GetSubValue(1, mSkillLevel);
                // Bonus damage grows with the number of buffs found (value × count) at a fixed
                // rate of 100, and it is added before Attack so that attack includes it.
                mCurrUnit.AddImmediatelySubData(SubSkillType.eAddDamage, value * buffList.Count, 100);
            }            

            MonoSingleton<BattleManager>.Instance.Attack(mCurrUnit, target, mSkillInfo, mSkillLevel);

            if (buffList != null && buffList.Count > 0)
            {
                //random steal
                int count = mSkillInfo.GetSubValue(0, mSkillLevel);

                // Up to GetSubValue(0) buffs are stolen at random. Each pick is removed from the
                // local list, so no buff is taken twice and the loop stops early once the list is
                // empty.
                for (int i = 0; i < count; i++)
                {
                    if (buffList.Count == 0) break;

                    int random = UnityEngine.Random.Range(0, buffList.Count);
                    SubSkillData subData = buffList[random];
                    // The stolen entry's type is read before the list removal and the deletion,
                    // because both the target and the caster lookups are done by type.
                    SubSkillType subType = (SubSkillType)subData.subInfo.sub_type;

                    buffList.RemoveAt(random);

                    //delete target buff
                    target.DeleteSubSkill(true, subType);

                    //check my buff & delete
                    SubSkillData myData = mCurrUnit.GetSkillBuffData(true, subType);
                    if (myData != null)
                    {
                        // If the caster already has a buff of this type with more turns left, the
                        // steal stops here: the target still loses the buff, but the caster keeps
                        // its own.
                        if (myData.remainTurn > subData.remainTurn)
                            continue;

                        // Otherwise the caster's weaker entry of that type is removed so the
                        // stolen entry replaces it.
                        mCurrUnit.DeleteSubSkill(true, subType);
                    }

                    //add my buff
                    subData.order = Time.realtimeSinceStartup;
                    // The stolen entry is re-stamped with the current time and the caster's key
                    // before being added, so it counts as the caster's buff.
                    subData.caster = mCurrUnit.Key;
                    mCurrUnit.AddSkillBuffData(true, subType, subData);
                }

                //skill update
                mCurrUnit.HudItem.Update_SubSkill();
                target.HudItem.Update_SubSkill();
            }

            mEffect.PlayHit(0, target, SkillHitEnd);
        });
    }    

    /// <summary>
    /// Sets both the caster and mTargets[0] to the average of their HP ratios. For example target
    /// 300/1000 = 0.3 and caster 900/1000 = 0.9 average to 0.6, so both are set to 600: the target
    /// is shown a 300 heal and the caster 300 damage.
    /// </summary>
    private void BORCHU_1()
    {
        var target = mTargets[0];
        MonoSingleton<BattleManager>.Instance.Buff(mCurrUnit, mSkillInfo);

        // The casts to float avoid integer division, which would turn any ratio below 1 into 0.
        float tarHpRatio = (float)target.HP / target.Max_HP;
        float myHpRatio = (float)mCurrUnit.HP / mCurrUnit.Max_HP;
        float avgRatio = (tarHpRatio + myHpRatio) * .5f;

        // The new HP values are truncated by the int cast, so each result may fall up to 1 below
        // the exact average.
        int target_hp = (int)(target.Max_HP * avgRatio);
        int my_hp = (int)(mCurrUnit.Max_HP * avgRatio);

        //show hp notice
        if (target_hp < target.HP)                        
            target.HudItem.ShowDamage(DamageType.eNormal, target.HP - target_hp, avgRatio);
        else if (target_hp > target.HP)
            target.HudItem.ShowHeal(target_hp - target.HP, avgRatio);

        // The HUD numbers are worked out from the old HP values, so they must be shown before HP
        // is assigned below; when the two are equal nothing is shown.
        if (my_hp < mCurrUnit.HP)
            mCurrUnit.HudItem.ShowDamage(DamageType.eNormal, mCurrUnit.HP - my_hp, avgRatio);
        else if (my_hp > mCurrUnit.HP)
            mCurrUnit.HudItem.ShowHeal(my_hp - mCurrUnit.HP, avgRatio);

        //set new hp        
        target.HP = target_hp;
        mCurrUnit.HP = my_hp;

        // After HP is set, a flat heal from sub-effect 0 follows half a second later.
        StartCoroutine(BORCHU_1_CR());
    }

    private IEnumerator BORCHU_1_CR()
    {
        yield return new WaitForSeconds(.5f);

        var target = mTargets[0];
        int value = mSkillInfo.GetSubValue(0, mSkillLevel);
        // Both units get the same GetSubValue(0) heal on top of the averaged HP.
        MonoSingleton<BattleManager>.Instance.SubType_Heal(target, value);
        MonoSingleton<BattleManager>.Instance.SubType_Heal(mCurrUnit, value);

        MonoSingleton<EffectManager>.Instance.GetSkillEffect("hit_skill_heal", "hit", target.GetAction.GetEffectPos, 1.0f);
        MonoSingleton<EffectManager>.Instance.GetSkillEffect("hit_skill_heal", "hit", mCurrUnit.GetAction.GetEffectPos, 1.0f);

        SkillEnd();
    }

    /// <summary>
    /// Two hits if the caster currently has an attack-speed buff, otherwise the single standard
    /// hit.
    /// </summary>
    private void DALTANYANG_1()
    {
        bool hasBuff = mCurrUnit.GetSkillBuffList.ContainsKey(SubSkillType.eAttackSpeed);

        if (hasBuff)
        {
            mCurrUnit.GetAction.Tween_Attack_Horse(() =>
            {
                StartCoroutine(ContinueHit_CR(2, SkillHitEnd));
            });
        }
        else
        {
            mCurrUnit.GetAction.Tween_Attack_Horse(SkillHit);
        }
    }

    private void MILADY_1()
    {
        int attackCount = 3;

        // HP ratio is compared against sub-effect 0's value read as a percentage. For example
        // value 70 gives 0.7, and HP 800/1000 = 0.8 is at least 0.7, so the hit count rises from 3
        // by sub-effect 0's duration.
        double ratio = (double)mCurrUnit.HP / mCurrUnit.Max_HP;
        double check = mSkillInfo.subEffectInfo[0].value * 0.01;

        if (ratio >= check)
        {
            attackCount += mSkillInfo.subEffectInfo[0].duration;
        }

        mCurrUnit.GetAction.Tween_Attack_Foot(() =>
        {
            StartCoroutine(ContinueHit_CR(attackCount, SkillHitEnd));
        });
    }   
    
    /// <summary>
    /// Here the threshold comes from sub-effect 0's duration field as a percentage, and it is
    /// checked in the opposite direction: the bonus applies when HP is at or below it.
    /// </summary>
    private void MILADY_2()
    {
        // The ratio is taken when the skill is cast, before the tween, so HP changes during the
        // animation do not affect the bonus.
        double hp = (double)mCurrUnit.HP / mCurrUnit.Max_HP;
        double check = mSkillInfo.subEffectInfo[0].duration * 0.01;
        
        mCurrUnit.GetAction.Tween_Attack_Foot(() =>
        {
            PlayShoot(ArmyType.None );

            for (int i = 0; i < mTargets.Count; i++)
            {
                var target = mTargets[i];

                // The multiply-damage entry is added again before each target's Attack, once per
                // target, whenever the threshold is met.
                if (hp <= check)
                {
                    int value = mSkillInfo.GetSubValue(0, mSkillLevel);
                    int per = mSkillInfo.GetSubRate(0, mSkillLevel);

                    mCurrUnit.AddImmediatelySubData(SubSkillType.eMultiplyDamage, value, per);
                }

                MonoSingleton<BattleManager>.Instance.Attack(mCurrUnit, target, mSkillInfo, mSkillLevel);

                mEffect.PlayHit(0, target, SkillHitEnd);
            }
        });        
    }

    private void ARAMIS_1()
    {
        // mSubEffectOn is emptied before the five-hit coroutine, which is given true as its third
        // argument.
        mSubEffectOn.Clear();
        mCurrUnit.GetAction.Tween_Attack_Foot(() =>
        {
            StartCoroutine(ContinueHit_CR(5, SkillHitEnd, true));
        });        
    }

    /// <summary>
    /// After the last hit callback the caster always receives sub-effect 0 and the defence-up
    /// effect, with no roll or condition.
    /// </summary>
    private void CONSTANCE_1()
    {
        mCurrUnit.GetAction.Tween_Attack_Horse(() =>
        {
            PlayShoot(ArmyType.None );

            for (int i = 0; i < mTargets.Count; i++)
            {
                var target = mTargets[i];

                MonoSingleton<BattleManager>.Instance.Attack(mCurrUnit, target, mSkillInfo, mSkillLevel);

                mEffect.PlayHit(0, target, () =>
                {
                    mCurrCount++;

                    if (mCurrCount >= mTotalCount)
                    {
                        MonoSingleton<BattleManager>.Instance.CheckSubSkill(0, mSkillInfo, mSkillLevel, mCurrUnit, mCurrUnit);
                        MonoSingleton<EffectManager>.Instance.GetSkillEffect("hit_skill_defup", "hit", mCurrUnit.GetAction.GetEffectPos, 2.0f);
                        SkillEnd();
                    }
                });
            }
        });
    }

    private void CONSTANCE_2()
    {
        MonoSingleton<BattleManager>.Instance.Buff(mCurrUnit, mSkillInfo);

        for (int i = 0; i < mTargets.Count; i++)
        {
            var target = mTargets[i];
            // The debuff count is read before CheckSubSkill runs, so the heal bonus uses the
            // debuffs as they stood before this skill acted.
            int count = target.GetSkillDebuffList.Count;

            MonoSingleton<BattleManager>.Instance.CheckSubSkill(0, mSkillInfo, mSkillLevel, mCurrUnit, target);

            int value = mSkillInfo.GetSubValue(1, mSkillLevel);
            // The heal is sub-effect 1's value plus count × sub-effect 0's duration. For example
            // value 50, 3 debuffs and duration 10 give 80.
            value += count * mSkillInfo.subEffectInfo[0].duration;
            MonoSingleton<BattleManager>.Instance.SubType_Heal(target, value);

            mEffect.PlayHit(0, target, SkillHitEnd);
        }
    }

    private void PORTOS_1()
    {
        MonoSingleton<BattleManager>.Instance.Buff(mCurrUnit, mSkillInfo);

        // Set when sub-effect 0 lands on at least one target; the check for the chain waits until
        // all hit callbacks have run.
        bool isSubActive = false;

        for (int i = 0; i < mTargets.Count; i++)
        {
            var target = mTargets[i];            

            if (MonoSingleton<BattleManager>.Instance.CheckSubSkill(0, mSkillInfo, mSkillLevel, mCurrUnit, target))
            {
                isSubActive = true;
            }

            mEffect.PlayHit(0, target, () =>
            {
                mCurrCount++;

                if (mCurrCount >= mTotalCount)
                {
                    // A landed sub-effect chains into a second skill after one second; otherwise
                    // the skill ends here.
                    if (isSubActive)
                    {
                        StartCoroutine(PORTOS_1_CONTINUE());
                    }
                    else
                    {                        
                        SkillEnd();
                    }
                }
            });
        }
    }

    private IEnumerator PORTOS_1_CONTINUE()
    {
        yield return new WaitForSeconds(1f);

        // Same chaining as MUSASI_1_CONTINUE, but the next skill's index comes from sub-effect 1
        // instead of sub-effect 2.
        int skill_index = mSkillInfo.subEffectInfo[1].value;
        var next_skill_info = SkillTable.GetSkillInfo(skill_index);

        if (next_skill_info != null)
        {
            int slot = (skill_index % 10) - 1;
            int skill_lv = mCurrUnit.GetUserCardInfo.SkillLevel[slot];

            PlaySkill(mCurrUnit, mTargets, next_skill_info, skill_lv);
        }
        else
        {
            SkillEnd();
        }
    }

    /// <summary>
    /// Stacking passive: one SubSkillData per skill index is kept in the caster's active-passive
    /// list, keyed by the sub type of sub-effect 0's linked entry.
    /// </summary>
    private void PORTOS_2()
    {
        var buff = mSkillInfo.subEffectInfo[0];
        var info = SkillSubTable.GetSkillSubInfo(buff.link_index);

        if (info != null)
        {
            SubSkillData subData = null;
            List<SubSkillData> list;

            if (mCurrUnit.GetActivePassiveList.TryGetValue((SubSkillType)info.sub_type, out list))
            {
                // Finds the entry this skill created earlier by matching skillInfo.index, so other
                // skills' entries under the same type are left alone.
                for (int i = 0, count = list.Count; i < count; i++)
                {
                    var data = list[i];

                    if (data.skillInfo != null && data.skillInfo.index == mSkillInfo.index)
                    {
                        subData = data;
                        break;
                    }
                }
            }
            else
            {
                list = new List<SubSkillData>();
                // The new list is registered under info.sub_type, the same key the lookup above
                // uses.
                mCurrUnit.GetActivePassiveList.Add((SubSkillType)info.sub_type, list);
            }

            // The first cast adds a blank entry that the stacking step below fills in.
            if (subData == null)
            {
                subData = new SubSkillData();
                list.Add(subData);
            }

            // remainTurn is used as a stack count capped by sub-effect 0's duration. With duration
            // 3, three casts give stacks 1, 2 and 3 and add GetSubValue(0) three times; a fourth
            // cast changes nothing but still plays the effects and the attack.
            if (subData.remainTurn < buff.duration)
            {
                subData.skillInfo = mSkillInfo;
                subData.value += mSkillInfo.GetSubValue(0, mSkillLevel);
                subData.caster = mCurrUnit.Key;
                subData.remainTurn++;
            }

            MonoSingleton<SoundManager>.Instance.PlaySound(SoundID.eff_battle_buff_all);
            MonoSingleton<EffectManager>.Instance.GetSkillEffect("hit_skill_atkup", "hit", mCurrUnit.GetAction.GetEffectPos, 2.0f);

            // Sub-effect 1 names a skill whose name is shown with the current stack count, for
            // example "Name x2".
            var next = SkillTable.GetSkillInfo(mSkillInfo.subEffectInfo[1].value);
            if (next != null)
            {
                string msg = string.Format("{0}x{1}", next.GetSkillName, subData.remainTurn);
                mCurrUnit.HudItem.ShowSubEffectName(true, msg);
            }            
            
            // The buff step ends by starting a delayed single-shot attack; a missing sub info
            // skips everything and ends the skill.
            StartCoroutine(PORTOS_2_CR());
        }
        else
        {
            SkillEnd();
        }
    }
    
    IEnumerator PORTOS_2_CR()
    {
        yield return new WaitForSeconds(1f);

        PlayShoot(ArmyType.None);
        mCurrUnit.GetAction.Tween_Punch(0.5f, 0.5f);

        mEffect.PlayBullet(0, mTargets[0], (shot, target) =>
        {
            MonoSingleton<BattleManager>.Instance.Attack(mCurrUnit, target, mSkillInfo, mSkillLevel);
            mEffect.PlayHit(shot, target, SkillHitEnd);
        });
    }

    private void ROCHEFORT_2()
    {
        //FIRE 2 SKILL ACTION        
        mCurrUnit.GetAction.Tween_Attack_Foot(() =>
        {
            StartCoroutine(ROCHEFORT_2_CR());
        });
    }

    private IEnumerator ROCHEFORT_2_CR()
    {
        // Two hits on mTargets[0]; the counters are fixed at 2 here.
        mActionCount = 2;
        mTotalCount = 2;

        int criticalCount = 0;

        for (int i = 0; i < mActionCount; i++)
        {
            PlayShoot(ArmyType.None);
            mCurrUnit.GetAction.Tween_Punch(1.0f, 0.45f);

            var target = mTargets[0];

            if (MonoSingleton<BattleManager>.Instance.Attack(mCurrUnit, target, mSkillInfo, mSkillLevel))
            {
                criticalCount++;
            }            

            mEffect.PlayHit(i, target, () =>
            {
                mCurrCount++;

                if (mCurrCount >= mTotalCount)
                {
                    // Only when both hits returned true from Attack does the caster step back and
                    // chain the sub-effect 0 skill; otherwise the skill ends.
                    if (criticalCount == mActionCount)
                    {
                        // ROCHEFORT_2_REACTION runs as the callback of the back-step motion, so
                        // the chained skill starts after it.
                        mCurrUnit.GetAction.Foot_ReAction_Back(ROCHEFORT_2_REACTION);
                    }
                    else
                    {                        
                        SkillEnd();
                    }
                }
            });

            yield return new WaitForSeconds(0.5f);
        }
    }

    private void ROCHEFORT_2_REACTION()
    {
        int skill_index = mSkillInfo.subEffectInfo[0].value;
        var skillInfo = SkillTable.GetSkillInfo(skill_index);

        if (skillInfo != null)
        {
            // Slot rule as in MUSASI_1_CONTINUE: last digit of the index minus one.
            int slot = (skill_index % 10) - 1;
            int skill_lv = mCurrUnit.GetUserCardInfo.SkillLevel[slot];

            PlaySkill(mCurrUnit, mTargets, skillInfo, skill_lv);
        }
        else
        {
            SkillEnd();
        }
    }

    private void BUCKINGHAM_2()
    {
        MonoSingleton<BattleManager>.Instance.Buff(mCurrUnit, mSkillInfo);

        for (int i = 0; i < mTargets.Count; i++)
        {
            var target = mTargets[i];
            // Targets receive sub-effect 2; sub-effects 0 and 1 are for the caster and are applied
            // in BUCKINGHAM_2_CR.
            int skillIndex = 2;

            MonoSingleton<BattleManager>.Instance.CheckSubSkill(skillIndex, mSkillInfo, mSkillLevel, mCurrUnit, target);
            mEffect.PlayHit(0, target, () =>
            {
                mCurrCount++;

                if (mCurrCount >= mTotalCount)
                {
                    // The self part starts only after the last target's hit callback, followed by
                    // another half-second wait.
                    StartCoroutine(BUCKINGHAM_2_CR());
                }
            });
        }
    }

    private IEnumerator BUCKINGHAM_2_CR()
    {
        yield return new WaitForSeconds(.5f);

        MonoSingleton<EffectManager>.Instance.GetSkillEffect("hit_skill_dam_immune", "hit", mCurrUnit.GetAction.GetEffectPos, 2.0f);
        MonoSingleton<BattleManager>.Instance.CheckSubSkill(0, mSkillInfo, mSkillLevel, mCurrUnit, mCurrUnit);
        MonoSingleton<BattleManager>.Instance.CheckSubSkill(1, mSkillInfo, mSkillLevel, mCurrUnit, mCurrUnit);

        SkillEnd();
    }

    private void ALEXANDER_1()
    {        
        mCurrUnit.GetAction.Tween_Attack_Horse(() =>
        {
            PlayShoot(ArmyType.None );

            for (int i = 0; i < mTargets.Count; i++)
            {
                var target = mTargets[i];

                MonoSingleton<BattleManager>.Instance.Attack(mCurrUnit, target, mSkillInfo, mSkillLevel);

                mEffect.PlayHit(0, target, () =>
                {
                    mCurrCount++;

                    if (mCurrCount >= mTotalCount)
                    {                        
                        if(IsTargetDie())
                        {
                            MonoSingleton<BattleManager>.Instance.CheckSubSkill(0, mSkillInfo, mSkillLevel, mCurrUnit, mCurrUnit);
                            MonoSingleton<EffectManager>.Instance.GetSkillEffect("hit_skill_atkup", "hit", mCurrUnit.GetAction.GetEffectPos, 2.0f);
                            // When IsTargetDie reports a kill, the caster gets sub-effect 0 and
                            // BattleManager's IsTurnRecovery flag is set.
                            MonoSingleton<BattleManager>.Instance.IsTurnRecovery = true;
                        }

                        SkillEnd();
                    }
                });
            }
        });
    }

    private void ALEXANDER_2()
    {
        mCurrUnit.GetAction.Tween_Attack_Horse(() =>
        {
            PlayShoot(ArmyType.None );

            for (int i = 0; i < mTargets.Count; i++)
            {
                var target = mTargets[i];

                MonoSingleton<BattleManager>.Instance.Attack(mCurrUnit, target, mSkillInfo, mSkillLevel);

                mEffect.PlayHit(0, target, () =>
                {
                    mCurrCount++;

                    if (mCurrCount >= mTotalCount)
                    {
                        // After the last hit, sub-effect 0 and the cure effect go to every card in
                        // GetCardList on the caster's side, not only to the targets.
                        foreach (var other in MonoSingleton<BattleManager>.Instance.GetCardList.Values)
                        {
                            if (other.IsEnemy != mCurrUnit.IsEnemy) continue;

                            MonoSingleton<BattleManager>.Instance.CheckSubSkill(0, mSkillInfo, mSkillLevel, mCurrUnit, other);
                            MonoSingleton<EffectManager>.Instance.GetSkillEffect("hit_skill_cure", "hit", other.GetAction.GetEffectPos, 2.0f);
                        }
                        
                        SkillEnd();
                    }
                });
            }
        });
    }

    private void ROXANNA_1()
    {
        mCurrUnit.GetAction.Tween_Attack_Foot(() =>
        {
            PlayShoot(ArmyType.None );
            
            for (int i = 0; i < mTargets.Count; i++)
            {
                var target = mTargets[i];
                bool isCritical = MonoSingleton<BattleManager>.Instance.Attack(mCurrUnit, target, mSkillInfo, mSkillLevel);                

                // The heal rolls only when CheckSubSkill succeeds for this target, once per target
                // hit.
                if(MonoSingleton<BattleManager>.Instance.CheckSubSkill(0, mSkillInfo, mSkillLevel, mCurrUnit, target, isCritical, true))
                {
                    //heal
                    float minHPRate = 1f;
                    BattleCard select = null;

                    foreach (var other in MonoSingleton<BattleManager>.Instance.GetCardList.Values)
                    {
                        // Only cards on the caster's side are considered.
                        if (other.IsEnemy != mCurrUnit.IsEnemy) continue;

                        float ratio = (float)other.HP / other.Max_HP;
                        if (ratio < minHPRate)
                        {
                            minHPRate = ratio;
                            select = other;
                        }
                    }

                    if (select != null)
                    {
                        MonoSingleton<EffectManager>.Instance.GetSkillEffect("hit_skill_heal", "hit", select.GetAction.GetEffectPos, 1.0f);

                        int value = mSkillInfo.GetSubValue(1, mSkillLevel);
                        MonoSingleton<BattleManager>.Instance.SubType_Heal(select, value);
                    }
                }
                
                mEffect.PlayHit(0, target, SkillHitEnd);
            }
        });        
    }

    private void OLYMPIAS_1()
    {
        PlayShoot(ArmyType.None);
        // A negative punch offset is passed here, the same values PERDICCAS_1 uses for its shot.
        mCurrUnit.GetAction.Tween_Punch(-3f, 1.5f);

        mEffect.PlayBullet(0, mTargets[0], (shot, target) =>
        {
            bool isCritical = MonoSingleton<BattleManager>.Instance.Attack(mCurrUnit, target, mSkillInfo, mSkillLevel);

            //heal            
            if (MonoSingleton<BattleManager>.Instance.CheckSubSkill(0, mSkillInfo, mSkillLevel, mCurrUnit, target, isCritical, true))
            {
                int value = mSkillInfo.GetSubValue(1, mSkillLevel);
                MonoSingleton<BattleManager>.Instance.SubType_Heal(mCurrUnit, value);
                MonoSingleton<EffectManager>.Instance.GetSkillEffect("hit_skill_heal", "hit", mCurrUnit.GetAction.GetEffectPos, 1.0f);
            }
            
            mEffect.PlayHit(shot, target, SkillCannonHitEnd);
        });        
    }
    
    private void OLYMPIAS_2()
    {
        MonoSingleton<BattleManager>.Instance.Buff(mCurrUnit, mSkillInfo);

        for (int i = 0; i < mTargets.Count; i++)
        {
            var target = mTargets[i];
            MonoSingleton<BattleManager>.Instance.CheckSubSkill(0, mSkillInfo, mSkillLevel, mCurrUnit, target);

            // Each target gets attack, defence and attack-speed buffs, all with sub-effect 1's
            // value and duration, with the caster's key as source.
            var buff1 = SkillSubTable.GetSkillSubInfo(SubSkillType.eAtk, SkillSubInfo.BuffType.BUFF);
            var buff2 = SkillSubTable.GetSkillSubInfo(SubSkillType.eDef, SkillSubInfo.BuffType.BUFF);
            var buff3 = SkillSubTable.GetSkillSubInfo(SubSkillType.eAttackSpeed, SkillSubInfo.BuffType.BUFF);

            int value = mSkillInfo.GetSubValue(1, mSkillLevel);
            int duration = mSkillInfo.subEffectInfo[1].duration;

            target.SubSkillProcess(mCurrUnit.Key, buff1, duration, value);
            target.SubSkillProcess(mCurrUnit.Key, buff2, duration, value);
            target.SubSkillProcess(mCurrUnit.Key, buff3, duration, value);

            mEffect.PlayHit(0, target, SkillHitEnd);
        }        
    }

    /// <summary>
    /// Fires one cannon shot at mTargets[0]. If the caster holds a charge stored under this skill's
    /// index (PERDICCAS_2 stores charges under the index in its own sub-effect 0), the shot is
    /// stronger and the charge is used up.
    /// </summary>
    private void PERDICCAS_1()
    {
        int pos = 0;

        if (mCurrUnit.CountingSkillList.ContainsKey(mSkillInfo.index))
        {
            // A stored charge switches the bullet to effect slot 1 instead of slot 0.
            pos = 1;
            int count = mCurrUnit.CountingSkillList[mSkillInfo.index];
            // A charge of 1 adds 150 damage; any other count adds 350. Both are added at rate 100
            // before the shot.
            int value = (count == 1) ? 150 : 350;

            //add damage
            mCurrUnit.AddImmediatelySubData(SubSkillType.eAddDamage, value, 100);

            //remove effect
            mCurrUnit.CountingSkillList.Remove(mSkillInfo.index);
            mCurrUnit.GetAction.StopEffect((count == 1) ? EffectID.eff_compress : EffectID.eff_compress2);
        }

        //play skill
        PlayShoot(ArmyType.None);
        mEffect.PlayBullet(pos, mTargets[0], SkillCannonSingleHit);
        mCurrUnit.GetAction.Tween_Punch(-3f, 1.5f);
    }
    
    private void PERDICCAS_2()
    {
        // Charging step: the counting list entry under sub-effect 0's value is set to 1 on the
        // first use and to 2 on any later use, so it never goes above 2.
        int key = mSkillInfo.subEffectInfo[0].value;
        if (mCurrUnit.CountingSkillList.ContainsKey(key))
        {
            mCurrUnit.CountingSkillList[key] = 2;
            // The first-level effect is swapped for the second-level one, which is the effect
            // PERDICCAS_1 stops for a charge of 2.
            mCurrUnit.GetAction.StopEffect(EffectID.eff_compress);
            mCurrUnit.GetAction.PlayEffect(EffectID.eff_compress2);
        }
        else
        {
            mCurrUnit.CountingSkillList.Add(key, 1);
            mCurrUnit.GetAction.PlayEffect(EffectID.eff_compress);
        }

        // The charge is the whole action; NON_SKILL_ACTION is called with true to finish the turn
        // with no attack.
        NON_SKILL_ACTION(true);
    }
}
