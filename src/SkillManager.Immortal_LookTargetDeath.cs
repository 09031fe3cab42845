/*
 * Runs skill-specific reactions in the skill manager: a multi-shot cannon attack, the "Immotal"
 * passives and the follow-up when a unit's look target dies. PassiveImmotal picks a handler by
 * skill ID. Each handled case decrements BattleManager.WaitPassiveCount once, and the coroutine
 * handlers do so only after their timed waits, so the counter stays raised until their effects
 * have played. LookTarget_Death clears the unit's look state first, then dispatches to the
 * per-skill handler with the old target.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class SkillManager : MonoSingleton<SkillManager>
{
    /// <summary>
    /// Called once per shot, with currCount starting at 0. Each shot calls Attack, but only the
    /// last shot (currCount == attackCount - 1) passes value as the extra argument and turns the
    /// caster off when its hit effect ends. For attackCount 3, shots 0 and 1 pass 0 and shot 2
    /// passes value.
    /// </summary>
    void Coordinated_Cannon_Attack(BattleCard caster, BattleCard target, SkillInfo skillInfo, SkillEffect effect, int attackCount, int currCount, int value)
    {
        effect.PlayBullet(0, target, (int shot, BattleCard card) =>
        {
            effect.PlayHit(0, card, () =>
            {
                if (currCount == attackCount - 1)
                {
                    caster.Tween(BattleTweenType.eTurnOff);
                }
            });

            int extraValue = currCount == attackCount - 1 ? value : 0;
            // Attack runs in the bullet callback right after the hit effect starts, not when it
            // finishes.
            MonoSingleton<BattleManager>.Instance.Attack(caster, target, skillInfo, 1, extraValue);
        });
    }

    #region Immotal
    public void PassiveImmotal(BattleCard unit, SubSkillData data)
    {
        // A skill with original_index above 0 is dispatched as its original, so copies share one
        // handler. IDs with no case do nothing and leave WaitPassiveCount unchanged.
        SkillID skill = (SkillID)(data.skillInfo.original_index > 0 ? data.skillInfo.original_index : data.skillInfo.index);
        switch (skill)
        {
            case SkillID.LUJUNYI_3: // 메인 스킬 5% 쉴드
                LUJUNYI_3(unit, data);
                break;

            case SkillID.YISUNSIN_3: // 노말스킬:강타 5% HP 회복, 디버프 면역, 효과면역(기본원소면역, 지속원소면역, 상태이상면역)
                StartCoroutine(YISUNSIN_3_Immotal(unit, data));
                break;

            case SkillID.CASSANDRA_3: // 메인 스킬:폭발하는 탄환 정화, 디버프 면역, 효과면역, 자신을 제외한 공격대상에게 물리피해
                StartCoroutine(CASSANDRA_3(unit, data));
                break;
        }
    }

    private void LUJUNYI_3(BattleCard unit, SubSkillData data)
    {
        // Decremented first because this handler runs synchronously and has no effect wait.
        MonoSingleton<BattleManager>.Instance.WaitPassiveCount--;
        SkillSubInfo subInfo = SkillSubTable.GetSkillSubInfo(SubSkillType.eShield, SkillSubInfo.BuffType.BUFF);
        if (subInfo != null)
        {
            // The unit is its own caster. The shield lasts data.remainTurn with strength
            // data.value, and nothing is applied if the buff row is missing.
            unit.SubSkillProcess(unit.Key, subInfo, data.remainTurn, data.value, false);
        }
    }

    private IEnumerator YISUNSIN_3_Immotal(BattleCard unit, SubSkillData data)
    {
        // Heals by data.value before the two immunities are added. The immunities take value 0 and
        // last data.remainTurn.
        MonoSingleton<BattleManager>.Instance.SubType_Heal(unit, data.value);
        SkillSubInfo subInfo = SkillSubTable.GetSkillSubInfo(SubSkillType.eDamageImmune, SkillSubInfo.BuffType.BUFF);
        if (subInfo != null)
        {
            unit.SubSkillProcess(unit.Key, subInfo, data.remainTurn, 0, false);
        }

        subInfo = SkillSubTable.GetSkillSubInfo(SubSkillType.eEffectImmune, SkillSubInfo.BuffType.BUFF);
        if (subInfo != null)
        {
            unit.SubSkillProcess(unit.Key, subInfo, data.remainTurn, 0, false);
        }

        MonoSingleton<EffectManager>.Instance.GetSkillEffect("hit_skill_dam_immune", "hit", unit.GetAction.GetEffectPos, 2.0f);
        // The counter is released one second after the effect starts, while the two-second effect
        // is still showing.
        yield return new WaitForSeconds(1.0f);
        MonoSingleton<BattleManager>.Instance.WaitPassiveCount--;
    }

    IEnumerator CASSANDRA_3(BattleCard unit, SubSkillData data)
    {
        SkillSubInfo subInfo = SkillSubTable.GetSkillSubInfo(SubSkillType.eCure, SkillSubInfo.BuffType.BUFF);
        if (subInfo != null)
        {
            // Cure is applied with turn 0 and value 99, unlike the immunities, which last
            // data.remainTurn.
            unit.SubSkillProcess(unit.Key, subInfo, 0, 99, false);
        }

        subInfo = SkillSubTable.GetSkillSubInfo(SubSkillType.eDamageImmune, SkillSubInfo.BuffType.BUFF);
        if (subInfo != null)
        {
            unit.SubSkillProcess(unit.Key, subInfo, data.remainTurn, 0, false);
        }

        subInfo = SkillSubTable.GetSkillSubInfo(SubSkillType.eEffectImmune, SkillSubInfo.BuffType.BUFF);
        if (subInfo != null)
        {
            unit.SubSkillProcess(unit.Key, subInfo, data.remainTurn, 0, false);
        }

        MonoSingleton<EffectManager>.Instance.GetSkillEffect("hit_skill_dam_immune", "hit", unit.GetAction.GetEffectPos, 2.0f);
        yield return new WaitForSeconds(1.0f);
        // Every card whose IsEnemy differs from the unit's is attacked with the IMMOTAL flag.
        // Cards on the unit's own side, the unit included, are skipped.
        Dictionary<int, BattleCard>.Enumerator iter = MonoSingleton<BattleManager>.Instance.GetCardList.GetEnumerator();
        while (iter.MoveNext())
        {
            BattleCard target = iter.Current.Value;
            if (target.IsEnemy == unit.IsEnemy)
            {
                continue;
            }
            MonoSingleton<BattleManager>.Instance.Attack(unit, target, data.skillInfo, 1, 0, BattleManager.IMMOTAL);
            MonoSingleton<EffectManager>.Instance.GetSkillEffect("hit_nor_artilleryman", "hit", target.GetAction.GetEffectPos, 1.0f);
        }

        // This second wait lets the hit effects play, so the counter drops about two seconds after
        // the coroutine starts.
        yield return new WaitForSeconds(1.0f);
        MonoSingleton<BattleManager>.Instance.WaitPassiveCount--;
    }
	#endregion Immotal
	
    public void LookTarget_Death(BattleCard unit)
    {
        // Captured before the fields are cleared, so the handler still receives the dead target
        // and its skill data.
        BattleCard lookTarget = unit.LookTarget;
        SubSkillData data = unit.LookSubData;

        unit.LookTarget = null;
        unit.LookSubData = null;
        unit.HudItem.LockInfTarget(false);

        if (data != null)
        {
            SkillInfo info = data.skillInfo;
            if (info != null)
            {
                // Uses the same original_index rule as PassiveImmotal. With no skill data, or a
                // skill other than TOMAS_3, only the clearing above happens.
                SkillID skill = (SkillID)(info.original_index > 0 ? info.original_index : info.index);
                switch (skill)
                {
                    case SkillID.TOMAS_3: //왼쪽 합체!
                        TOMAS_3_LookTargetDeath(unit, lookTarget);
                        break;
                }
            }
        }
    }

    // 토마스 스페셜 3 로 주시 상태가 된 유닛이 쓰러졌을 경우 효과 발동
    void TOMAS_3_LookTargetDeath(BattleCard unit, BattleCard lookTarget)
    {
        // If the death happened during the unit's own saved turn and the dead unit is mTargets[0],
        // LookTarget is set back to it. This undoes the clear done by LookTarget_Death.
        if (lookTarget != null && MonoSingleton<BattleManager>.Instance.GetSaveCurrTurn != null)
        {//자신의 턴에 죽었으면
            if (MonoSingleton<BattleManager>.Instance.GetSaveCurrTurn.Key == unit.Key && mTargets[0].Key == lookTarget.Key)
            {//우선 순위가 제일 높은 상대일때
                unit.LookTarget = lookTarget;
            }
        }

        // The stacking buff comes from skill 2433, using the duration and value of its first sub
        // effect.
        SkillInfo skillInfo = SkillTable.GetSkillInfo(2433);
        SkillInfo.SubEffectInfo subInfo = skillInfo.subEffectInfo[0];
        SubSkillData data = null;
        List<SubSkillData> list;
        // Looks for an existing eAtk entry from skill 2433. If the unit has no eAtk list at all,
        // an empty one is registered so the new entry below has a list to join.
        if (unit.GetActivePassiveList.TryGetValue(SubSkillType.eAtk, out list))
        {
            for (int i = 0, max = list.Count; i < max; ++i)
            {
                SubSkillData bindData = list[i];
                if (bindData.skillInfo != null)
                {
                    if (bindData.skillInfo.index == skillInfo.index)
                    {
                        data = bindData;
                        break;
                    }
                }
            }
        }
        else
        {
            list = new List<SubSkillData>();
            unit.GetActivePassiveList.Add(SubSkillType.eAtk, list);
        }

        if (data == null)
        {
            data = new SubSkillData();
            list.Add(data);
        }

        // remainTurn works as the stack count here, capped at subInfo.duration. With duration 3
        // and value 10, successive deaths give count/value 1/10, 2/20 and 3/30. A fourth death
        // leaves 3/30, but the sound, effect and label still play.
        if (data.remainTurn < subInfo.duration)
        {
            data.skillInfo = skillInfo;
            data.value += subInfo.value;
            data.caster = unit.Key;
            data.remainTurn++;
        }

        // The label is the skill name, then "x" and the stack count, so a count of 2 yields the
        // name followed by x2.
        string stackName = string.Format("{0}x{1}", skillInfo.GetSkillName, data.remainTurn);
        MonoSingleton<SoundManager>.Instance.PlaySound(SoundID.eff_battle_buff_all);
        MonoSingleton<EffectManager>.Instance.GetSkillEffect("hit_skill_atkup", "hit", unit.GetAction.GetEffectPos, 2.0f);
        unit.HudItem.ShowSubEffectName(true, stackName);
    }
}
