/*
 * Runs the visible part of a skill cast for the current battle card. SkillAction picks a handler
 * from the card's group id, the skill id or, failing those, the card's army type and target count.
 * Each handler plays tweens, bullets or coroutines and calls BattleManager for damage, buffs,
 * heals and sub-skill checks. The fields below hold one cast's state: caster, skill, level,
 * effect, targets and hit counters. Several handlers count finished hits in mCurrCount against
 * mTotalCount and call SkillEnd once the last one lands, so both counters must match the number of
 * hit callbacks a handler will actually produce.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class SkillManager : MonoSingleton<SkillManager>
{
    /// <summary>
    /// Caster of the skill now being played; every handler reads its action component, side and
    /// sub-skill data.
    /// </summary>
    private BattleCard mCurrUnit;
    /// <summary>
    /// Skill level passed to every BattleManager attack, buff and sub-skill call and to
    /// GetSubRate/GetSubValue lookups; starts at 1.
    /// </summary>
    private int mSkillLevel = 1;
    private SkillInfo mSkillInfo;
    /// <summary>
    /// Effect player for the current skill; index arguments to PlayHit, PlayBullet and PlayCasting
    /// pick which of its effects is shown.
    /// </summary>
    private SkillEffect mEffect;
    /// <summary>
    /// Targets of the cast; handlers index it directly, so it must hold at least as many entries as
    /// a handler reads (one for bullets, three for GONGSONSEUNG_2).
    /// </summary>
    private List<BattleCard> mTargets;
    /// <summary>
    /// Target transform for the strike in progress; GONGSONSEUNG_2_CR stores it and hands it to the
    /// caster's action as its aim point.
    /// </summary>
    private Transform mHitTrans;

    /// <summary>
    /// Hit callbacks finished so far in this cast; compared with mTotalCount to decide when
    /// SkillEnd runs. YEOPO_1_END resets it to zero before a repeated attack.
    /// </summary>
    private int mCurrCount;
    private int mTotalCount;
    /// <summary>
    /// Rounds of a multi-round skill; GONGSONSEUNG_2 counts it down from 3 and derives the target
    /// index from it, others use it as a loop bound.
    /// </summary>
    private int mActionCount = 1;

    /// <summary>
    /// Extra shadow hits for the basic attacks, keyed by hit number; the basic attacks rebuild it
    /// as the single entry 1 holding the sub-skill's value before starting a two-hit sequence.
    /// </summary>
    private Dictionary<int, int> mShadowAttackList = new Dictionary<int, int>();

    /// <summary>
    /// Emptied by GONGSONSEUNG_2 before its three strikes so entries from an earlier cast are not
    /// carried over.
    /// </summary>
    private List<int> mSubEffectOn = new List<int>();

    /// <summary>
    /// Entry point of the skill animation; chooses one handler and starts it. Handlers finish on
    /// their own through callbacks and coroutines, not on return.
    /// </summary>
    private void SkillAction()
    {
        // Sets the speed of the caster's idle playback to zero while the skill plays.
        mCurrUnit.GetAction.GetIdle.speed = 0;

        // A positive original_index overrides index, so a skill carrying one is dispatched to the
        // handler of that skill id.
        SkillID index = (SkillID)(mSkillInfo.original_index > 0 ? mSkillInfo.original_index : mSkillInfo.index);

        // For skill indices below 10, these card groups replace the generic attack with their own
        // index-0 handler; the return keeps the skill-id switch from starting a second action.
        if (mSkillInfo.index < 10)
        {
            switch (mCurrUnit.GetUserCardInfo.GetCardInfo.group_id)
            {
                case 23:
                    HOSAMRANG_0();
                    return;
                case 168:
                    MODRED_0();
                    return;
                case 181:
                    ACHILLES_0();
                    return;
                case 201:
                    ZANDARC_0();
                    return;
                case 203:
                    DARAGONG_0();
                    return;
                case 221:
                    ROLAND_0();
                    return;
                case 241:
                    ELIZABETH_0();
                    return;
                default:
                    break;
            }
        }

        // Skills without a case here go to the default branch, which builds a generic action from
        // table data.
        switch (index)
        {
            case SkillID.JOJO_2:
                JOJO_2();
                break;
            case SkillID.DAEKYO_1:
                DAEKYO_1();
                break;
            case SkillID.YEOPO_1:
                YEOPO_1();
                break;
            case SkillID.YEOPO_2:
                TURN_RECOVERY(2);
                break;
            case SkillID.HOSAMRANG_1:
                HOSAMRANG_1();
                break;
            case SkillID.HOSAMRANG_2:
                HOSAMRANG_2();
                break;
            case SkillID.SONIRANG_2:
                SONIRANG_2();
                break;
            case SkillID.GONGSONSEUNG_1:
                GONGSONSEUNG_1();
                break;
            case SkillID.GONGSONSEUNG_2:
                GONGSONSEUNG_2();
                break;
            case SkillID.YANGJI_2:
                YANGJI_2();
                break;
            case SkillID.NOJISIM_1:
                NOJISIM_1();
                break;
            case SkillID.JUMU_1:
                JUMU_1();
                break;
            case SkillID.JUMU_2:
                JUMU_2();
                break;
            case SkillID.SAKCHO_1:
                SAKCHO_1();
                break;
            case SkillID.YEONCHEONG_2:
                YEONCHEONG_2();
                break;
            case SkillID.GWANGGAETO_1:
                TURN_RECOVERY(2);
                break;
            case SkillID.GWANGGAETO_2:
                GWANGGAETO_2();
                break;
            case SkillID.SEONDUK_1:
                SEONDUK_1();
                break;
            case SkillID.HAEMOSU_2:
                HAEMOSU_2();
                break;
            case SkillID.YOOHWA_1:
                YOOHWA_1();
                break;
            case SkillID.PYEONGKANG_2:
                PYEONGKANG_2();
                break;
            case SkillID.NAKRANG_2:
                NAKRANG_2();
                break;
            case SkillID.YEONGAESOMUN_1:
                YEONGAESOMUN_1();
                break;
            case SkillID.YEONGAESOMUN_2:
                YEONGAESOMUN_2();
                break;
            case SkillID.YISUNSIN_1:
                YISUNSIN_1();
                break;
            case SkillID.YISUNSIN_2:
                YISUNSIN_2();
                break;
            case SkillID.HONGKILDONG_2:
                HONGKILDONG_2();
                break;
            case SkillID.NONGAE_1:
                NONGAE_1();
                break;
            case SkillID.IMGGUKJEONG_2:
                IMGGUKJEONG_2();
                break;
            case SkillID.LEESEONGGYE_2:
                LEESEONGGYE_2();
                break;
            case SkillID.HWANGJINE_1:
                HWANGJINE_1();
                break;
            case SkillID.SINLIB_1:
                SINLIB_1();
                break;
            case SkillID.KWONYUL_1:
                KWONYUL_1();
                break;
            case SkillID.KWONYUL_2:
                KWONYUL_2();
                break;
            case SkillID.IEYASU_1:
                IEYASU_1();
                break;
            case SkillID.IEYASU_2:
                IEYASU_2();
                break;
            case SkillID.HIDEYOSHI_1:
                HIDEYOSHI_1();
                break;
            case SkillID.HIDEYOSHI_2:
                HIDEYOSHI_2();
                break;
            case SkillID.GENSAI_1:
                GENSAI_1();
                break;
            case SkillID.MASAMUNE_2:
                MASAMUNE_2();
                break;
            case SkillID.SHINGEN_1:
                SHINGEN_1();
                break;
            case SkillID.MUSASI_1:
                MUSASI_1();
                break;
            case SkillID.MUSASI_2:
                MUSASI_2();
                break;
            case SkillID.ZINGKISKHAN_2:
                ZINGKISKHAN_2();
                break;
            case SkillID.KUBILIE_2:
                KUBILIE_2();
                break;
            case SkillID.JEBE_1:
                JEBE_1();
                break;
            case SkillID.JULME_1:
                JULME_1();
                break;
            case SkillID.YAYULCHOJAE_1:
                YAYULCHOJAE_1();
                break;
            case SkillID.ZAMUKA_2:
                ZAMUKA_2();
                break;
            case SkillID.BORCHU_1:
                BORCHU_1();
                break;
            case SkillID.DALTANYANG_1:
                DALTANYANG_1();
                break;
            case SkillID.MILADY_1:
                MILADY_1();
                break;
            case SkillID.MILADY_2:
                MILADY_2();
                break;
            case SkillID.ARAMIS_1:
                ARAMIS_1();
                break;
            case SkillID.CONSTANCE_1:
                CONSTANCE_1();
                break;
            case SkillID.CONSTANCE_2:
                CONSTANCE_2();
                break;
            case SkillID.PORTOS_1:
                PORTOS_1();
                break;
            case SkillID.PORTOS_2:
                PORTOS_2();
                break;
            case SkillID.ROCHEFORT_2:
                ROCHEFORT_2();
                break;
            case SkillID.BUCKINGHAM_2:
                BUCKINGHAM_2();
                break;
            case SkillID.ALEXANDER_1:
                ALEXANDER_1();
                break;
            case SkillID.ALEXANDER_2:
                ALEXANDER_2();
                break;
            case SkillID.ROXANNA_1:
                ROXANNA_1();
                break;
            case SkillID.OLYMPIAS_1:
                OLYMPIAS_1();
                break;
            case SkillID.OLYMPIAS_2:
                OLYMPIAS_2();
                break;
            case SkillID.PERDICCAS_1:
                PERDICCAS_1();
                break;
            case SkillID.PERDICCAS_2:
                PERDICCAS_2();
                break;
            case SkillID.PHILOTAS_1:
                PHILOTAS_1();
                break;
            case SkillID.PHILOTAS_2:
                PHILOTAS_2();
                break;
            case SkillID.CRATOS_2:
                CRATOS_2();
                break;
            case SkillID.PHILIPPOS_1:
                PHILIPPOS_1();
                break;
            case SkillID.KINGARTHUR_1:
                KINGARTHUR_1();
                break;
            case SkillID.LANCELOT_1:
                LANCELOT_1();
                break;
            case SkillID.GINEBIEO_1:
                GINEBIEO_1();
                break;
            case SkillID.GINEBIEO_2:
                GINEBIEO_2();
                break;
            case SkillID.TRISTAN_1:
                TRISTAN_1();
                break;
            case SkillID.TRISTAN_2:
                TRISTAN_2();
                break;
            case SkillID.ISOLDE_1:
                ISOLDE_1();
                break;
            case SkillID.MODRED_1:
                MODRED_1();
                break;
            case SkillID.MODRED_2:
                MODRED_2();
                break;
            case SkillID.MORGAN_1:
                MORGAN_1();
                break;
            case SkillID.GALAHAD_1:
                GALAHAD_1();
                break;
            case SkillID.GALAHAD_2:
                GALAHAD_2();
                break;
            case SkillID.ACHILLES_1:
                ACHILLES_1();
                break;
            case SkillID.HELENE_1:
                HELENE_1();
                break;
            case SkillID.HECTOR_1:
                HECTOR_1();
                break;
            case SkillID.BRISEIS_2:
                BRISEIS_2();
                break;
            case SkillID.ODYSSEUS_1:
                ODYSSEUS_1();
                break;
            case SkillID.ODYSSEUS_2:
                ODYSSEUS_2();
                break;
            case SkillID.AGAMEMNON_1:
                AGAMEMNON_1();
                break;
            case SkillID.PATROCLUS_1:
                PATROCLUS_1();
                break;
            case SkillID.PATROCLUS_2:
                PATROCLUS_2();
                break;
            case SkillID.CASSANDRA_2:
                CASSANDRA_2();
                break;
            case SkillID.DIOMEDES_1:
                DIOMEDES_1();
                break;
            case SkillID.ZANDARC_1:
                ZANDARC_1();
                break;
            case SkillID.ZANDARC_2:
                ZANDARC_2();
                break;
            case SkillID.RISHUMONG_1:
                RISHUMONG_1();
                break;
            case SkillID.RISHUMONG_2:
                RISHUMONG_2();
                break;
            case SkillID.DARAGONG_1:
                DARAGONG_1();
                break;
            case SkillID.LAIER_1:
                LAIER_1();
                break;
            case SkillID.DENOA_2:
                DENOA_2();
                break;
            case SkillID.DORELEANG_1:
                DORELEANG_1();
                break;
            case SkillID.ROLAND_1:
                ROLAND_1();
                break;
            case SkillID.ROLAND_2:
                ROLAND_2();
                break;
            case SkillID.BRADAMANTE_1:
                BRADAMANTE_1();
                break;
            case SkillID.ASTOLFO_2:
                ASTOLFO_2();
                break;
            case SkillID.CHARLEMAGNE_1:
                CHARLEMAGNE_1();
                break;
            case SkillID.OLIVIER_1:
                OLIVIER_1();
                break;
            case SkillID.OLIVIER_2:
                OLIVIER_2();
                break;
            case SkillID.MONTAUBAN_1:
                MONTAUBAN_1();
                break;
            case SkillID.OGIER_1:
                OGIER_1();
                break;
            case SkillID.GANELON_1:
                GANELON_1();
                break;
            case SkillID.GANELON_2:
                GANELON_2();
                break;
            case SkillID.TURPIN_1:
                TURPIN_1();
                break;
            case SkillID.ELIZABETH_1:
                ELIZABETH_1();
                break;
            case SkillID.ELIZABETH_2:
                ELIZABETH_2();
                break;
            case SkillID.MARGARET_2:
                MARGARET_2();
                break;
            case SkillID.TOMAS_1:
                TOMAS_1();
                break;
            case SkillID.TOMAS_2:
                TOMAS_2();
                break;
            case SkillID.WILLIAM_1:
                WILLIAM_1();
                break;
            case SkillID.BEAUFORT_1:
                BEAUFORT_1();
                break;
            case SkillID.SOMERSET_1:
                SOMERSET_1();
                break;
            case SkillID.YORK_1:
                YORK_1();
                break;
            case SkillID.YORK_2:
                YORK_2();
                break;
            case SkillID.CLIFFORD_2:
                CLIFFORD_2();
                break;
            case SkillID.FEDERAL_FORCES_SOLDIER_1:
                FEDERAL_FORCES_SOLDIER_1();
                break;
            case SkillID.BANDIT_1:
                BANDIT_1();
                break;
            case SkillID.DIPLOMAT_2:
                DIPLOMAT_2();
                break;
            case SkillID.IMPERIAL_OFFICER_1:
                IMPERIAL_OFFICER_1();
                break;
            case SkillID.BANDIT_BOSS_2:
                BANDIT_BOSS_2();
                break;
            case SkillID.RED_BIRD_2:
                RED_BIRD_2();
                break;
            case SkillID.BLACK_TORTOISE_2:
                BLACK_TORTOISE_2();
                break;
            case SkillID.ABYSS_RAW_1:
                ABYSS_RAW_1();
                break;
            case SkillID.ABYSS_RAW_2:
                ABYSS_RAW_2();
                break;

            default:
                #region 코드에 쓰이는 기본식
                // Coefficient type 0 means no damage step: buffs and sub-skills only. isBuff
                // compares the caster's side with the first target's, so mTargets must not be
                // empty here.
                if (mSkillInfo.coefficientInfo[0].coefficient_type == 0)
                {
                    bool isBuff = mCurrUnit.IsEnemy == mTargets[0].IsEnemy;
                    NON_SKILL_ACTION(isBuff);
                }
                else
                {
                    ArmyType type = (ArmyType)mCurrUnit.GetUserCardInfo.GetCardInfo.army_index;
                    // One target takes the single-hit animation and more than one the multi-target
                    // one; an army type not listed here starts no action.
                    if (mTargets.Count == 1)
                    {
                        switch (type)
                        {
                            case ArmyType.Foot:
                                BASE_ATTACK_FOOT();
                                break;
                            case ArmyType.Horse:
                                BASE_ATTACK_HORSE();
                                break;
                            case ArmyType.Archer:
                                BASE_ATTACK_BOW();
                                break;
                            case ArmyType.Cannon:
                                BASE_ATTACK_CANNON();
                                break;
                        }
                    }
                    else
                    {
                        switch (type)
                        {
                            case ArmyType.Foot:
                                BASE_MULTI_ATTACK_FOOT();
                                break;
                            case ArmyType.Horse:
                                BASE_MULTI_ATTACK_HORSE();
                                break;
                            case ArmyType.Archer:
                                BASE_MULTI_ATTACK_BOW();
                                break;
                            case ArmyType.Cannon:
                                BASE_MULTI_ATTACK_CANNON();
                                break;
                        }
                    }
                }
                #endregion

                break;
        }
    }

    #region 기본식
    /// <summary>
    /// Basic foot attack. For skill indices below 10, a shadow-attack sub-skill on the caster turns
    /// it into a two-hit sequence ending each hit with SkillHitEnd; otherwise one tweened strike
    /// calls SkillHit.
    /// </summary>
    private void BASE_ATTACK_FOOT()
    {
        SubSkillData data;
        if (mSkillInfo.index < 10 && mCurrUnit.GetSubSkillData_BestRate(SubSkillType.eShadowAttack, out data))
        {
            mShadowAttackList.Clear();
            mShadowAttackList.Add(1, data.value);
            mCurrUnit.GetAction.Tween_Attack_Foot(() =>
            {
                StartCoroutine(ContinueHit_CR(2, SkillHitEnd, false));
            });
        }
        else
            mCurrUnit.GetAction.Tween_Attack_Foot(SkillHit);
    }
    /// <summary>
    /// Horse version of the basic attack; the same shadow-attack rule picks between a two-hit
    /// ContinueHit_CR run and one SkillHit.
    /// </summary>
    private void BASE_ATTACK_HORSE()
    {
        SubSkillData data;
        if (mSkillInfo.index < 10 && mCurrUnit.GetSubSkillData_BestRate(SubSkillType.eShadowAttack, out data))
        {
            mShadowAttackList.Clear();
            mShadowAttackList.Add(1, data.value);
            mCurrUnit.GetAction.Tween_Attack_Horse(() =>
            {
                StartCoroutine(ContinueHit_CR(2, SkillHitEnd, false));
            });
        }
        else
            mCurrUnit.GetAction.Tween_Attack_Horse(SkillHit);
    }
    /// <summary>
    /// Archer version: with shadow attack, two bow shots are fired by ContinueFireBow_CR; otherwise
    /// one bullet flies to the first target and SkillBulletHit handles its landing, while the
    /// caster recoils by a small punch tween.
    /// </summary>
    private void BASE_ATTACK_BOW()
    {
        SubSkillData data;
        if (mSkillInfo.index < 10 && mCurrUnit.GetSubSkillData_BestRate(SubSkillType.eShadowAttack, out data))
        {
            mShadowAttackList.Clear();
            mShadowAttackList.Add(1, data.value);
            StartCoroutine(ContinueFireBow_CR(2, false));
        }
        else
        {
            PlayShoot();
            mEffect.PlayBullet(0, mTargets[0], SkillBulletHit);
            mCurrUnit.GetAction.Tween_Punch(0.5f, 0.5f);
        }
    }
    /// <summary>
    /// Cannon version: with shadow attack (looked up with an extra true argument here),
    /// ContinueFireCannon_CR fires two shots 0.7 apart; otherwise one shell goes to the first
    /// target and the caster gets a stronger backward punch.
    /// </summary>
    private void BASE_ATTACK_CANNON()
    {
        SubSkillData data;
        if (mSkillInfo.index < 10 && mCurrUnit.GetSubSkillData_BestRate(SubSkillType.eShadowAttack, out data, true))
        {
            mShadowAttackList.Clear();
            mShadowAttackList.Add(1, data.value);
            StartCoroutine(ContinueFireCannon_CR(2, 0.7f));
        }
        else
        {

            PlayShoot();
            mEffect.PlayBullet(0, mTargets[0], SkillCannonSingleHit);
            mCurrUnit.GetAction.Tween_Punch(-3f, 1.5f);
        }
    }

    /// <summary>
    /// Multi-target foot and horse attacks play exactly like their single-target versions; any
    /// spread over several targets happens in the hit callbacks.
    /// </summary>
    private void BASE_MULTI_ATTACK_FOOT()
    {
        SubSkillData data;
        if (mSkillInfo.index < 10 && mCurrUnit.GetSubSkillData_BestRate(SubSkillType.eShadowAttack, out data))
        {
            mShadowAttackList.Clear();
            mShadowAttackList.Add(1, data.value);
            mCurrUnit.GetAction.Tween_Attack_Foot(() =>
            {
                StartCoroutine(ContinueHit_CR(2, SkillHitEnd, false));
            });
        }
        else
            mCurrUnit.GetAction.Tween_Attack_Foot(SkillHit);
    }
    private void BASE_MULTI_ATTACK_HORSE()
    {
        SubSkillData data;
        if (mSkillInfo.index < 10 && mCurrUnit.GetSubSkillData_BestRate(SubSkillType.eShadowAttack, out data))
        {
            mShadowAttackList.Clear();
            mShadowAttackList.Add(1, data.value);
            mCurrUnit.GetAction.Tween_Attack_Horse(() =>
            {
                StartCoroutine(ContinueHit_CR(2, SkillHitEnd, false));
            });
        }
        else
            mCurrUnit.GetAction.Tween_Attack_Horse(SkillHit);
    }
    /// <summary>
    /// Multi-target archer attack fires through MultyFireBow_CR: two volleys with shadow attack,
    /// one without.
    /// </summary>
    private void BASE_MULTI_ATTACK_BOW()
    {
        SubSkillData data;
        if (mSkillInfo.index < 10 && mCurrUnit.GetSubSkillData_BestRate(SubSkillType.eShadowAttack, out data))
        {
            mShadowAttackList.Clear();
            mShadowAttackList.Add(1, data.value);
            StartCoroutine(MultyFireBow_CR(2));
        }
        else
            StartCoroutine(MultyFireBow_CR(1));
    }
    /// <summary>
    /// Multi-target cannon attack: the shadow case matches the single one, the plain case fires one
    /// shell at the first target with SkillCannonMultyHit as its landing handler.
    /// </summary>
    private void BASE_MULTI_ATTACK_CANNON()
    {
        SubSkillData data;
        if (mSkillInfo.index < 10 && mCurrUnit.GetSubSkillData_BestRate(SubSkillType.eShadowAttack, out data))
        {
            mShadowAttackList.Clear();
            mShadowAttackList.Add(1, data.value);
            StartCoroutine(ContinueFireCannon_CR(2, 0.7f));
        }
        else
        {
            PlayShoot();
            mEffect.PlayBullet(0, mTargets[0], SkillCannonMultyHit);
            mCurrUnit.GetAction.Tween_Punch(-3f, 1.5f);
        }
    }
    #endregion

    #region NON_SKILL_ACTION
    /// <summary>
    /// Applies the skill's buff once, then runs every sub-skill check and a hit effect for each
    /// target; each effect ends in SkillHitEnd.
    /// </summary>
    private void NON_SKILL_ACTION(bool isBuff)
    {
        MonoSingleton<BattleManager>.Instance.Buff(mCurrUnit, mSkillInfo);
        for (int i = 0; i < mTargets.Count; i++)
        {
            BattleCard target = mTargets[i];
            MonoSingleton<BattleManager>.Instance.CheckAllSubSkill(mCurrUnit, target, mSkillInfo, mSkillLevel);
            mEffect.PlayHit(0, target, SkillHitEnd);
        }
    }
    #endregion

    #region 턴 회복
    /// <summary>
    /// Buff and sub-skill checks for each target; Buff sits inside the loop, so it is called once
    /// per target. After the last hit callback, sub-skill subNum's rate is rolled once to set
    /// BattleManager.IsTurnRecovery before SkillEnd.
    /// </summary>
    private void TURN_RECOVERY(int subNum)
    {
        for (int i = 0; i < mTargets.Count; i++)
        {
            BattleCard target = mTargets[i];
            MonoSingleton<BattleManager>.Instance.Buff(mCurrUnit, mSkillInfo);
            MonoSingleton<BattleManager>.Instance.CheckAllSubSkill(mCurrUnit, target, mSkillInfo, mSkillLevel);

            mEffect.PlayHit(0, target, () =>
            {
                // Ends the skill only after mCurrCount reaches mTotalCount; if mTotalCount is
                // larger than the number of targets, SkillEnd never runs from here.
                if (++mCurrCount >= mTotalCount)
                {
                    int rate = mSkillInfo.GetSubRate(subNum, mSkillLevel);
                    if (Utility.Random(rate))
                        MonoSingleton<BattleManager>.Instance.IsTurnRecovery = true;

                    SkillEnd();
                }
            });
        }
    }
    #endregion

    #region 조조 2
    /// <summary>
    /// Plays a hit and checks sub-skill 0 on each target, then applies sub-skill 1 to the caster
    /// itself once and shows an effect on the caster for 2 seconds.
    /// </summary>
    private void JOJO_2()
    {
        for (int i = 0; i < mTargets.Count; i++)
        {
            BattleCard target = mTargets[i];
            mEffect.PlayHit(0, target, SkillHitEnd);
            MonoSingleton<BattleManager>.Instance.CheckSubSkill(0, mSkillInfo, mSkillLevel, mCurrUnit, target);
        }
        MonoSingleton<BattleManager>.Instance.CheckSubSkill(1, mSkillInfo, mSkillLevel, mCurrUnit, mCurrUnit);
        MonoSingleton<EffectManager>.Instance.GetSkillEffect("hit_skill_dam_immune", "hit", mCurrUnit.GetAction.GetEffectPos, 2f);
    }
    #endregion

    #region 대교 1
    /// <summary>
    /// Fires one shell at the first target; on landing it attacks, and if sub-skill 0 succeeds (the
    /// critical result is passed to the check) it heals the most wounded card on the caster's side
    /// by sub-skill 1's value.
    /// </summary>
    private void DAEKYO_1()
    {
        PlayShoot();
        mCurrUnit.GetAction.Tween_Punch(-3f, 1.5f);
        mEffect.PlayBullet(0, mTargets[0], (shot, target) =>
        {
            bool isCritical = MonoSingleton<BattleManager>.Instance.Attack(mCurrUnit, target, mSkillInfo, mSkillLevel);
            if (MonoSingleton<BattleManager>.Instance.CheckSubSkill(0, mSkillInfo, mSkillLevel, mCurrUnit, target, isCritical, true))
            {
                // Starting at 1 with a strict less-than means cards at full HP are never chosen;
                // if all allies are full, minHPTarget stays null and no heal happens. The caster
                // itself counts as an ally.
                float minHPRate = 1f;
                BattleCard minHPTarget = null;
                foreach (var card in MonoSingleton<BattleManager>.Instance.GetCardList.Values)
                {
                    if (card.IsEnemy != mCurrUnit.IsEnemy)
                        continue;

                    // Float cast avoids integer division, which would give 0 for any card below
                    // full HP. Example: 300/1000 gives 0.3 and beats 500/1000 at 0.5; on a tie the
                    // earlier card in the dictionary is kept.
                    float hpRate = (float)card.HP / card.Max_HP;
                    if (hpRate < minHPRate)
                    {
                        minHPRate = hpRate;
                        minHPTarget = card;
                    }
                }
                if (minHPTarget != null)
                {
                    MonoSingleton<EffectManager>.Instance.GetSkillEffect("hit_skill_heal", "hit", minHPTarget.GetAction.GetEffectPos, 1f);
                    int healpoint = mSkillInfo.GetSubValue(1, mSkillLevel);
                    MonoSingleton<BattleManager>.Instance.SubType_Heal(minHPTarget, healpoint);
                }
            }

            mEffect.PlayHit(shot, target, SkillCannonHitEnd);
        });
    }
    #endregion

    #region 여포 1
    /// <summary>
    /// Horse charge of two hits; each hit reports to YEOPO_1_END, which may chain further charges.
    /// </summary>
    private void YEOPO_1()
    {
        mCurrUnit.GetAction.Tween_Attack_Horse(() =>
        {
            StartCoroutine(ContinueHit_CR(2, YEOPO_1_END, false));
        });
    }
    /// <summary>
    /// After the hits of a round, rolls whether the charge repeats. Chance falls with the number of
    /// repeats already made in this cast, stored in the caster's CountingSkillList under the skill
    /// index.
    /// </summary>
    private void YEOPO_1_END()
    {
        if (++mCurrCount >= mTotalCount)
        {
            bool reaction = false;

            int stackCount = 0;
            mCurrUnit.CountingSkillList.TryGetValue(mSkillInfo.index, out stackCount);
            // Repeats are capped at sub-effect 0's duration minus 1. Example: duration 4 allows
            // stack counts 0, 1 and 2, rolled with 70, 40 and 20; the 10 entry is only reached
            // when the cap is above 3, and Mathf.Min keeps the index inside the table.
            if (stackCount < mSkillInfo.subEffectInfo[0].duration - 1)
            {
                int[] percentTable = new int[] { 70, 40, 20, 10 };
                stackCount = Mathf.Min(stackCount, percentTable.Length - 1);
                int percent = percentTable[stackCount];
                reaction = Utility.Random(percent);
            }

            if (reaction)
            {
                if (mCurrUnit.CountingSkillList.ContainsKey(mSkillInfo.index))
                    mCurrUnit.CountingSkillList[mSkillInfo.index]++;
                else
                    mCurrUnit.CountingSkillList.Add(mSkillInfo.index, 1);

                // Counting restarts for the next round of hits; mTotalCount stays as it was, so
                // each round needs the same number of hits to finish.
                mCurrCount = 0;

                string effectName = GetCastingEffectName();
                mEffect.PlayCasting(1f, effectName);

                mCurrUnit.GetAction.Horse_ReAction(YEOPO_1_REACTION);
            }
            else
            {
                // Clearing the counter on the final round makes the next cast of this skill start
                // again at the highest chance.
                mCurrUnit.CountingSkillList.Remove(mSkillInfo.index);
                SkillEnd();
            }
        }
    }
    /// <summary>
    /// Called when the repeat animation finishes; starts another two-hit round feeding back into
    /// YEOPO_1_END.
    /// </summary>
    private void YEOPO_1_REACTION()
    {
        StartCoroutine(ContinueHit_CR(2, YEOPO_1_END, false));
    }
    #endregion

    #region 호삼랑 0

    /// <summary>
    /// Index-0 horse attack for its group: shadow attack and double attack each add two hits, so
    /// the sequence has 0, 2 or 4 hits; with none, one plain SkillHit strike is played.
    /// </summary>
    private void HOSAMRANG_0()
    {

        int attackCount = 0;
        SubSkillData data = null;

        if (mCurrUnit.GetSubSkillData_BestRate(SubSkillType.eShadowAttack, out data))
            attackCount += 2;

        if (mCurrUnit.GetSubSkillData_BestRate(SubSkillType.eDoubleAttack, out data))
            attackCount += 2;

        if (attackCount > 0)
        {
            mCurrUnit.GetAction.Tween_Attack_Horse(() =>
            {
                // The lambda captures attackCount, so the value at tween end (already final here)
                // sets the hit count.
                StartCoroutine(ContinueHit_CR(attackCount, SkillHitEnd, false));
            });
        }
        else
            mCurrUnit.GetAction.Tween_Attack_Horse(SkillHit);
    }

    #endregion

    #region 호삼랑 1
    /// <summary>
    /// Starts from two hits and adds two more when the caster has a double-attack sub-skill, giving
    /// 2 or 4 hits.
    /// </summary>
    private void HOSAMRANG_1()
    {
        int attackCount = 2;
        SubSkillData data = null;
        if (mCurrUnit.GetSubSkillData_BestRate(SubSkillType.eDoubleAttack, out data))
            attackCount += 2;

        mCurrUnit.GetAction.Tween_Attack_Horse(() =>
        {
            StartCoroutine(ContinueHit_CR(attackCount, SkillHitEnd, false));
        });
    }
    #endregion

    #region 호삼랑 2
    /// <summary>
    /// Buffs the caster once, checks sub-skill 0 on each target, and after the last hit callback
    /// applies sub-skill 1 to the caster with its effect before ending.
    /// </summary>
    private void HOSAMRANG_2()
    {
        MonoSingleton<BattleManager>.Instance.Buff(mCurrUnit, mSkillInfo);
        for (int i = 0; i < mTargets.Count; i++)
        {
            BattleCard target = mTargets[i];
            MonoSingleton<BattleManager>.Instance.CheckSubSkill(0, mSkillInfo, mSkillLevel, mCurrUnit, target);

            mEffect.PlayHit(0, target, () =>
            {
                if (++mCurrCount >= mTotalCount)
                {
                    MonoSingleton<BattleManager>.Instance.CheckSubSkill(1, mSkillInfo, mSkillLevel, mCurrUnit, mCurrUnit);
                    MonoSingleton<EffectManager>.Instance.GetSkillEffect("hit_skill_cc_immune", "hit", mCurrUnit.GetAction.GetEffectPos, 2f);
                    SkillEnd();
                }
            });
        }
    }
    #endregion

    #region 소이랑 2
    /// <summary>
    /// Six cannon shots fired by ContinueFireCannon_Random_CR.
    /// </summary>
    private void SONIRANG_2()
    {
        StartCoroutine(ContinueFireCannon_Random_CR(6));
    }
    #endregion

    #region 공손승 1
    /// <summary>
    /// Three rounds over all targets. mTotalCount is set before the foot tween so SkillHitEnd
    /// counts toward the right total; example: 2 targets give 3 × 2 = 6 expected hits.
    /// </summary>
    private void GONGSONSEUNG_1()
    {
        mActionCount = 3;
        mTotalCount = mActionCount * mTargets.Count;
        mCurrUnit.GetAction.Tween_Attack_Foot(() =>
        {
            StartCoroutine(GONGSONSEUNG_1_CR());
        });

    }
    private IEnumerator GONGSONSEUNG_1_CR()
    {
        for (int i = 0; i < mActionCount; i++)
        {
            PlayShoot();
            mCurrUnit.GetAction.Tween_Punch(1f, 0.45f);
            for (int t = 0; t < mTargets.Count; t++)
            {
                BattleCard target = mTargets[t];
                // In the third round each target's hit first adds an ignore-defence entry to the
                // caster with sub-skill 0's rate, so that rate is in place for the attacks of that
                // round.
                if (i == 2)
                {
                    int rate = mSkillInfo.GetSubRate(0, mSkillLevel);
                    mCurrUnit.AddImmediatelySubData(SubSkillType.eIgnoreDefence, 0, rate);
                }
                // The round number selects the hit effect, and each PlayHit ends in SkillHitEnd;
                // rounds are 0.5 seconds apart.
                mEffect.PlayHit(i, target, SkillHitEnd);
                MonoSingleton<BattleManager>.Instance.Attack(mCurrUnit, target, mSkillInfo, mSkillLevel);
            }
            yield return new WaitForSeconds(0.5f);
        }
    }


    #endregion

    #region 공손승 2
    /// <summary>
    /// Three single strikes on targets picked by SelectRandomTarget(3), one after another; each
    /// strike's end starts the next one until three hits are counted.
    /// </summary>
    private void GONGSONSEUNG_2()
    {
        mSubEffectOn.Clear();
        mActionCount = 3;
        mTotalCount = 3;
        SelectRandomTarget(3);
        StartCoroutine(GONGSONSEUNG_2_CR());
    }
    private IEnumerator GONGSONSEUNG_2_CR()
    {
        // mActionCount runs 3, 2, 1 across strikes, giving target indices 0, 1, 2; mTargets must
        // hold at least three entries by now.
        int index = 3 - mActionCount;
        BattleCard target = mTargets[index];
        mHitTrans = target.GetAction.GetTargetTransform(mCurrUnit.Key);
        mCurrUnit.GetAction.SetTarget = mHitTrans;


        // Non-boss targets get the caster turned toward them over 0.2 seconds, with a 0.3-second
        // wait so the turn finishes before the strike; boss targets skip both.
        if (!target.IsBoss)
        {
            Hashtable look = new Hashtable();
            look.Add("looktarget", target.transform);
            look.Add("time", 0.2f);
            iTween.LookTo(mCurrUnit.GetAction.GetParentObj, look);

            yield return new WaitForSeconds(0.3f);
        }

        mCurrUnit.GetAction.Tween_Attack_Foot(GONGSONSEUNG_2_HIT);

        yield break;
    }
    /// <summary>
    /// Attacks the current target, passes its critical result to SubSkillProcess, and plays the
    /// hit; on its end the skill either finishes at three counted hits or steps back for the next
    /// strike.
    /// </summary>
    private void GONGSONSEUNG_2_HIT()
    {
        int index = 3 - mActionCount;
        BattleCard target = mTargets[index];
        PlayShoot();
        bool isCritical = MonoSingleton<BattleManager>.Instance.Attack(mCurrUnit, target, mSkillInfo, mSkillLevel);
        SubSkillProcess(target, isCritical);

        mEffect.PlayHit(0, target, () =>
        {
            if (++mCurrCount >= mTotalCount)
            {
                SkillEnd();
            }
            else
            {
                mCurrUnit.GetAction.Foot_ReAction_Back(GONGSONSEUNG_2_REACTION, 0.5f);
            }
        });
    }
    /// <summary>
    /// Decrements mActionCount before restarting the coroutine so the next strike reads the next
    /// target index.
    /// </summary>
    private void GONGSONSEUNG_2_REACTION()
    {
        mActionCount--;
        StartCoroutine(GONGSONSEUNG_2_CR());
    }
    #endregion

    #region 양지 2
    /// <summary>
    /// Two rounds over all targets started after the foot tween; each round may turn into a double
    /// shadow strike.
    /// </summary>
    private void YANGJI_2()
    {
        mCurrUnit.GetAction.Tween_Attack_Foot(() =>
        {
            StartCoroutine(YANGJI_2_CR());
        });
    }

    private IEnumerator YANGJI_2_CR()
    {
        mActionCount = 2;
        // The base total is one hit per target per round. Example: 3 targets give 6; a round whose
        // roll succeeds adds 3 more, for 9, matching its 2 × 3 hits plus the other round's 3.
        mTotalCount = mActionCount * mTargets.Count;

        for (int i = 0; i < mActionCount; i++)
        {

            int rate = mSkillInfo.GetSubRate(0, mSkillLevel);
            if (Utility.Random(rate))
            {
                // mTotalCount is raised before these hits are played so SkillHitEnd cannot end the
                // skill early.
                mTotalCount += mTargets.Count;
                int shadow = mSkillInfo.GetSubValue(0, mSkillLevel);
                for (int h = 0; h < 2; h++)
                {
                    PlayShoot();
                    mCurrUnit.GetAction.Tween_Punch(1f, 0.2f);
                    for (int t = 0; t < mTargets.Count; t++)
                    {
                        BattleCard target = mTargets[t];
                        // Sub-skill 0's value goes to Attack as an extra argument for both shadow
                        // strikes, which are 0.2 seconds apart.
                        MonoSingleton<BattleManager>.Instance.Attack(mCurrUnit, target, mSkillInfo, mSkillLevel, shadow);
                        mEffect.PlayHit(i, target, SkillHitEnd);
                    }

                    yield return new WaitForSeconds(0.2f);
                }
            }
            else
            {
                PlayShoot();
                mCurrUnit.GetAction.Tween_Punch(1f, 0.4f);
                for (int t = 0; t < mTargets.Count; t++)
                {
                    BattleCard target = mTargets[t];
                    MonoSingleton<BattleManager>.Instance.Attack(mCurrUnit, target, mSkillInfo, mSkillLevel);
                    mEffect.PlayHit(i, target, SkillHitEnd);
                }
            }

            // Every round, shadow or plain, is followed by a 0.4-second pause before the next.
            yield return new WaitForSeconds(0.4f);
        }

        yield break;
    }
    #endregion
}
