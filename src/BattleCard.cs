/*
 * Holds one combatant's battle state: HP, agility, three skill cooldowns and several tables of
 * sub-effects from skills, passives, leaders, campaign, set effect, conquest trait and immediate
 * skills. Stats are derived on demand: GetTotalStatValue asks GetSubSkillData, which sums
 * everything GetSubSkillList gathers from those tables, and scales the card's base status. Timed
 * effects enter through SubSkillProcess, lose a turn in StartTurnProcess and are removed by
 * Check_RemainTurn when EndTurnProcess takes its normal branch. Most changes to the timed tables
 * end with a HUD refresh and Check_SubState, which picks the shown control state and effect.
 * Damage runs through DamageProcess in a fixed order: wake from sleep, immunity, shield, damage
 * cap, then HP. SetCard or SetBoss must run before any stat read, because they set the user card
 * info.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A MonoBehaviour; besides holding battle data, its Update polls mouse clicks every frame so the
/// card can be picked as a target.
/// </summary>
public class BattleCard : MonoBehaviour
{
    #region [속성]
    /// <summary>
    /// Assigned from outside and cleared by Init. Most buff, damage and turn methods call it
    /// without a null check, so it must be set before they run; only SetSelectMode tolerates null.
    /// </summary>
    public BattleHud_Item HudItem;

    // 유저스킬, 레어스킬에 의해 변경된 스킬쿨다운과 유저스킬의 쿨다운정보 (기획테이블참조)
    public int[] SkillCoolDown = new int[3];

    /// <summary> 카드 키 </summary>
    public int Key;

    /// <summary> 카드별 자리순서 타겟팅 처리를 위해 유닛위치별 순서 값 </summary>
    public int Order;

    // 장비 및 영입정책에 대한 능력치, 상성, 영웅품계 정보도 통함
    public CardStatInfo TotalStatus;

    /// <summary> 체력 </summary>
    public int HP;

    /// <summary> 민첩(AG) </summary>
    public int AG;

    /// <summary> 스킬 벌림 누적 민첩 </summary>
    public int AG_Extra;

    /// <summary> 타겟의 매력을 측정하기 위한 수치(방식은 정해지지 않음) </summary>
    [NonSerialized]
    public double TargetAIPoint;

    /// <summary> 적 카드 여부 </summary>
    [NonSerialized]
    public bool IsEnemy;

    /// <summary> 집중 공격된 타겟 </summary>
    [NonSerialized]
    public BattleCard LockInTarget;

    /// <summary> 집중 공격된 스킬 </summary>
    [NonSerialized]
    public SkillInfo LockInSkill;

    /// <summary> 스킬에 의해 집중 공격된 유닛(표식) </summary>
    [NonSerialized]
    public BattleCard LookTarget;

    /// <summary> 스킬에 의해 집중 공격된 유닛의 이펙트 </summary>
    [NonSerialized]
    public SubSkillData LookSubData;

    /// <summary> 소생(1회 소생은 1회 HP를 1로 하여 부활함) </summary>
    [NonSerialized]
    public bool IsRevive;

    /// <summary> 불멸(곧 죽었을 때 죽지 않고 다른 스킬목표를 찾아 공격함) </summary>
    [NonSerialized]
    public bool IsImmotal;

    /// <summary> 즉시전체사용 카운트가 올라갈 때 발동하는 패시브(특정 조건 때마다 스킬 무조건 발동 효과를 위해 사용) </summary>
    [NonSerialized]
    public int ActivePassiveCount;

    /// <summary> 크리티컬 </summary>
    [NonSerialized]
    public bool IsCritical;
    #endregion

    #region [변수]
    /// <summary>
    /// Timed skill buffs, one entry per type. Reapplying a type reuses the same entry object, and
    /// Check_RemainTurn removes entries whose remainTurn has reached 0.
    /// </summary>
    Dictionary<SubSkillType, SubSkillData> mSkillBuffList = new Dictionary<SubSkillType, SubSkillData>();
    /// <summary>
    /// Same as the buff table, but it holds every effect whose buff_type is not BUFF.
    /// </summary>
    Dictionary<SubSkillType, SubSkillData> mSkillDebuffList = new Dictionary<SubSkillType, SubSkillData>();
    /// <summary>
    /// One entry per type whose value accumulates over every SetCamapaignBuff call.
    /// </summary>
    Dictionary<SubSkillType, SubSkillData> mCampaignBuffList = new Dictionary<SubSkillType, SubSkillData>();
    /// <summary>
    /// Each SetLeaderBuff call appends its own entry, so GetSubSkillList returns them all and
    /// GetSubSkillData sums them.
    /// </summary>
    Dictionary<SubSkillType, List<SubSkillData>> mLeaderBuffList = new Dictionary<SubSkillType, List<SubSkillData>>();
    /// <summary>
    /// Filled from outside through GetActivePassiveList. Death removes entries cast by this card
    /// from its marked target's table.
    /// </summary>
    Dictionary<SubSkillType, List<SubSkillData>> mActivePassiveList = new Dictionary<SubSkillType, List<SubSkillData>>();
    /// <summary>
    /// Kept sorted by SetPassive, with the highest value first, so GetSubSkillList can take index 0
    /// as the strongest passive.
    /// </summary>
    Dictionary<SubSkillType, List<SubSkillData>> mPassiveList = new Dictionary<SubSkillType, List<SubSkillData>>();
    /// <summary>
    /// Unsorted. GetSubSkillList and DamageProcess read it only under the ePassive_Exception key
    /// and dispatch on subInfo.value.
    /// </summary>
    Dictionary<SubSkillType, List<SubSkillData>> mPassiveExceptionList = new Dictionary<SubSkillType, List<SubSkillData>>();
    /// <summary>
    /// The first entry added for a type stays, and later adds for that type are ignored. Init does
    /// not clear this table.
    /// </summary>
    Dictionary<SubSkillType, SubSkillData> mImmediatelySubList = new Dictionary<SubSkillType, SubSkillData>();
    /// <summary>
    /// Scratch list reused by Check_RemainTurn to collect expired keys before removing them.
    /// </summary>
    List<SubSkillType> deleteList = new List<SubSkillType>();
    /// <summary>
    /// The parent that tweens move so the card seems to move. It is captured in Init for normal
    /// cards and in SetBossBattle.
    /// </summary>
    Transform tfParent;
    /// <summary>
    /// The state effect that is playing now. Check_SubState compares against it to stop the old
    /// effect and start the new one.
    /// </summary>
    EffectID mMezzEffectID;
    bool mIsSelectMode;
    UserCardInfo userCardInfo;
    /// <summary>
    /// 0 means no control effect, 1 means stun or sleep (motion stopped), 2 means any lighter
    /// control, as set by Check_SubState.
    /// </summary>
    int mMezzType;
    /// <summary>
    /// Holds a single set effect; a later SetOSEffect call replaces it. Lookups compare only its
    /// Key.
    /// </summary>
    KeyValuePair<SubSkillType, SubSkillData> mSetEffect;
    KeyValuePair<SubSkillType, SubSkillData> mEmpireConquestTrait;
    /// <summary>
    /// Added once to the eAtk total in GetSubSkillData and nowhere else.
    /// </summary>
    int mFriendlyBuff;
    #endregion

    #region [함수:기본]
    /// <summary>
    /// Returns the live dictionary, so a caller's changes affect this card directly.
    /// </summary>
    public Dictionary<SubSkillType, SubSkillData> GetSkillBuffList
    {
        get { return mSkillBuffList; }
    }
    public Dictionary<SubSkillType, SubSkillData> GetSkillDebuffList
    {
        get { return mSkillDebuffList; }
    }
    public Dictionary<SubSkillType, List<SubSkillData>> GetActivePassiveList
    {
        get { return mActivePassiveList; }
    }
    public Dictionary<SubSkillType, List<SubSkillData>> GetPassiveList
    {
        get { return mPassiveList; }
    }
    public Dictionary<SubSkillType, List<SubSkillData>> GetPassiveExceptionList
    {
        get { return mPassiveExceptionList; }
    }
    /// <summary>
    /// Write-only. The value is read back only when the eAtk sub-effect is summed.
    /// </summary>
    public int SetFriendlyBuff
    {
        set { mFriendlyBuff = value; }
    }
    public Dictionary<SubSkillType, SubSkillData> GetImmediatelySubList
    {
        get { return mImmediatelySubList; }
    }

    public UserCardInfo GetUserCardInfo
    {
        get { return userCardInfo; }
    }

    public Transform GetHpPos
    {
        get { return tfHpPos; }
        set { tfHpPos = value; }
    }

    public BattleCard_Render GetRender
    {
        get { return scRender; }
    }
    public BattleCard_Action GetAction
    {
        get { return scAction; }
    }

    public bool IsBoss
    {
        get { return isBoss; }
    }

    public int MezzType
    {
        get { return mMezzType; }
        set { mMezzType = value; }
    }

    /// <summary> 최고 체력(총 능력치 유틸리티 연계) </summary>
    public int Max_HP
    {
        get { return GetTotalStatValue(SubSkillType.eHp); }
    }
    #endregion

    #region [함수:초기화]
    /// <summary>
    /// Resets per-battle effect state and targeting links. Cooldowns, HP, the immediate table, the
    /// set effect and the conquest trait are left as they were.
    /// </summary>
    public void Init()
    {
        mCampaignBuffList.Clear();
        mLeaderBuffList.Clear();
        mSkillBuffList.Clear();
        mSkillDebuffList.Clear();
        mActivePassiveList.Clear();
        mPassiveList.Clear();
        mPassiveExceptionList.Clear();
        deleteList.Clear();
        HudItem = null;
        LockInTarget = null;
        LockInSkill = null;
        LookTarget = null;
        LookSubData = null;
        IsRevive = false;
        IsImmotal = false;
        ActivePassiveCount = 0;
        CountingSkillList.Clear();
        mFriendlyBuff = 0;

        // A boss keeps the parent it got in SetBossBattle.
        if (!isBoss)
            tfParent = transform.parent;

        // scAction may be unassigned here, so it is checked before Init is called on it.
        if (scAction != null)
            scAction.Init();
    }
    #endregion

    #region [함수:보스카드 전용]
    /// <summary>
    /// Prepares a normal card for a boss battle. Cards flagged as bosses skip this step.
    /// </summary>
    public void SetBossBattle()
    {
        if (!isBoss)
        {
            tfParent = transform.parent;
            scAction.SetBossBattle();
            scRender.SetBossBattle(false);
        }
    }
    #endregion

    #region [함수:세팅]
    [SerializeField]BattleCard_Action scAction;
    [SerializeField]BattleCard_Render scRender;

    /// <summary> 체력바 위치 </summary>
    [SerializeField]Transform tfHpPos;

    /// <summary> 보스카드 여부 </summary>
    [SerializeField]bool isBoss;

    /// <summary> 적, 아군 세팅 </summary>
    public void SetCard(UserCardInfo info, int key, bool enemy)
    {
        Key = key;
        userCardInfo = info;
        IsEnemy = enemy;

        scRender.SetCard(this, info);
        scRender.Set_Level(info.Level);
        // Only a copy of the reference for outside use. GetTotalStatValue reads
        // userCardInfo.TotalStatus instead.
        TotalStatus = info.TotalStatus;

        // Resets idle playback speed, since Check_SubState sets it to 0 while the card is stunned
        // or asleep.
        if (scAction.GetIdle != null)
            scAction.GetIdle.speed = 1;

        SetTargetOrder();
    }

    /// <summary> 보스 세팅 </summary>
    public void SetBoss(UserCardInfo info, int key)
    {
        isBoss = true;
        Key = key;
        userCardInfo = info;
        IsEnemy = true;
        TotalStatus = info.TotalStatus;
        SetTargetOrder();
    }

    /// <summary> 카드별 자리순서 타겟팅 처리를 위해 유닛위치별 순서 값 설정 </summary>
    private void SetTargetOrder()
    {
        // Seat order lookup: Key 7 gives 7 % 5 = 2, so Order = seatOrder[2] = 3. Keys must be
        // non-negative, because a negative remainder cannot index the array.
        int[] seatOrder = new int[] { 2, 1, 3, 0, 4 };//standard
        int order = Key % 5;//number of unit is 5
        Order = seatOrder[order];
    }

    /// <summary> 기본 상태 값 설정 </summary>
    public void Set_Default_Status(bool resetCoolDown)
    {
        if (resetCoolDown)
        {
            for (int i = 0; i < 3; i++)
                SkillCoolDown[i] = 0;
        }

        AG = GetTotalStatValue(SubSkillType.eAttackSpeed);
    }

    /// <summary> 레벨 설정(초기 설정에서 따로 분리) </summary>
    public void Set_Level()
    {
        scRender.Set_Level(userCardInfo.Level);
    }
    #endregion

    #region [함수:레벨업]
    /// <summary> 레벨업 세팅(맥스 체력 잘리는 효과 추가) </summary>
    public void LevelUp()
    {
        scRender.Set_Level(userCardInfo.Level);
        HP = Max_HP;
    }
    #endregion

    #region [함수:트랜스폼 초기화]
    /// <summary> 마치 본인이 움직인 것처럼 보이기 위해 부모 오브젝트를 움직이는데, 툴에서 하기 귀찮아서 함수로 돌림. 부모 트랜스폼 초기화 </summary>
    public void ResetTransform(bool isReset)
    {
        if (tfParent != null)
        {
            // The running tween component is destroyed before the reset, so it cannot move the
            // parent away from zero again.
            iTween comp = tfParent.GetComponent<iTween>();
            DestroyImmediate(comp);

            tfParent.localPosition = Vector3.zero;
            tfParent.localRotation = Quaternion.identity;

            if(isReset)
                scAction.ResetTransform();
        }
    }
    #endregion

    #region [함수:보조효과 세팅]
    /// <summary> 캠페인 버프 </summary>
    public void SetCamapaignBuff(SubSkillType buffType, int value)
    {
        SubSkillData info;
        if (!mCampaignBuffList.TryGetValue(buffType, out info))
        {
            info = new SubSkillData();
            mCampaignBuffList.Add(buffType, info);
        }

        info.value += value;
    }

    /// <summary> 리더 버프 </summary>
    public void SetLeaderBuff(SubSkillType buffType, int value)
    {
        List<SubSkillData> infoList;
        if (!mLeaderBuffList.TryGetValue(buffType, out infoList))
        {
            infoList = new List<SubSkillData>();
            mLeaderBuffList.Add(buffType, infoList);
        }

        SubSkillData info = new SubSkillData();
        info.value = value;
        infoList.Add(info);
    }

    /// <summary> 오버스탯 </summary>
    public void SetOSEffect(int subSkillIndex, int value)
    {
        SubSkillData info = new SubSkillData();
        info.subInfo = SkillSubTable.GetSkillSubInfo(subSkillIndex);
        info.value = (info.subInfo.buff_type == SkillSubInfo.BuffType.DEBUFF) ? -value : value;

        mSetEffect = new KeyValuePair<SubSkillType, SubSkillData>((SubSkillType)info.subInfo.sub_type, info);
    }

    /// <summary> 제국 정복 </summary>
    public void SetEmpireConquestTrait(int subSkillIndex, int value)
    {
        SubSkillData info = new SubSkillData();
        info.subInfo = SkillSubTable.GetSkillSubInfo(subSkillIndex);
        info.value = (info.subInfo.buff_type == SkillSubInfo.BuffType.DEBUFF) ? -value : value;

        mEmpireConquestTrait = new KeyValuePair<SubSkillType, SubSkillData>((SubSkillType)info.subInfo.sub_type, info);
    }

    /// <summary> 패시브 전용 파워 업 리스트 </summary>
    public void SetPassive(BattleCard caster, SkillInfo skillInfo, SkillSubInfo subInfo, SkillInfo.SubEffectInfo subEffectInfo)
    {
        // Skill index 100000 is the basic attack, per the inline note, and gives no passive.
        if (skillInfo.index == 100000)//평타일시
            return;

        SubSkillData info = null;
        SubSkillType type = (SubSkillType)subInfo.sub_type;

        // Once the revive or immortal flag is set, no further passive of that type is stored until
        // Init clears the flag.
        if ((type == SubSkillType.eRevive) && (IsRevive))
            return;

        if ((type == SubSkillType.eImmotal) && (IsImmotal))
            return;

        Dictionary<SubSkillType, List<SubSkillData>> destDic = (type == SubSkillType.ePassive_Exception) ? mPassiveExceptionList : mPassiveList;

        List<SubSkillData> list;
        if (!destDic.TryGetValue(type, out list))
        {
            list = new List<SubSkillData>();
            destDic.Add(type, list);
        }

        info = new SubSkillData();
        info.caster = caster.Key;
        info.skillInfo = skillInfo;
        info.subInfo = subInfo;
        info.value = (info.subInfo.buff_type == SkillSubInfo.BuffType.DEBUFF) ? -subEffectInfo.value : subEffectInfo.value;
        info.rate = subEffectInfo.rate;
        // The duration goes into remainTurn. For exception passives GetSubSkillList compares this
        // field with a stat type, so it is not always a turn count there.
        info.remainTurn = subEffectInfo.duration;
        list.Add(info);

        //유니크 패시브는 정렬하지 않음.
        if (type != SubSkillType.ePassive_Exception)
        {
            // Descending by value, then by rate. Entries of value 10 and 20 sort to [20, 10], so
            // index 0 is 20.
            list.Sort((x, y) => {
                int value = y.value.CompareTo(x.value);

                if (value == 0)
                    value = y.rate.CompareTo(x.rate);

                return value; 
            });
        }
    }
    #endregion

    #region [함수:버프 효과 세팅]
    /// <summary> 버프 효과 세팅 </summary>
    /// <param name="caster">시전자</param>
    /// <param name="subInfo">스킬두벌림정보</param>
    /// <param name="turn">턴</param>
    /// <param name="value">수치</param>
    /// <param name="critical">치명타 여부</param>
    /// <param name="rate">효과확률</param>
    /// <param name="isShowHUD">HUD표시 여부</param>
    public void SubSkillProcess(int caster, SkillSubInfo subInfo, int turn, int value, bool critical = false, int rate = 100, bool isShowHUD = true)
    {
        if (turn > 0)
        {
            //보조 효과 기준
            SubSkillData info = GetSubSkillData_BestValue(SubSkillType.eDecreaseBuffTime, false);
            if (info != null)
            {
                if ((subInfo.buff_type == SkillSubInfo.BuffType.BUFF) && (turn > info.value * -1))
                {
                    info.ShowSubEffectName();
                    turn += info.value;
                }
            }

            SubSkillType type = (SubSkillType)subInfo.sub_type;
            Dictionary<SubSkillType, SubSkillData> posiList = subInfo.buff_type == SkillSubInfo.BuffType.BUFF ? mSkillBuffList : mSkillDebuffList;
            if (posiList.TryGetValue(type, out info))
            {
                //중복된 버프에서 턴이 기존턴보다 같거나 작으면 기존 턴을 유지.
                if (turn <= info.remainTurn)
                {
                    HudItem.ShowBuff(subInfo, type, critical);
                    return;
                }
            }
            else
            {
                info = new SubSkillData();
                posiList.Add(type, info);
            }

            // Records when the effect was last applied. A longer reapplication overwrites every
            // field of the same entry object.
            info.order = Time.realtimeSinceStartup;
            info.caster = caster;
            info.subInfo = subInfo;
            info.rate = rate;
            info.remainTurn = turn;

            // A shield's value is a percentage of the caster's Max_HP: caster Max_HP 2000 at 15
            // gives 300. If the caster key is not in the card list, value is left unchanged.
            if (type == SubSkillType.eShield)
            {
                BattleCard unit;
                if (MonoSingleton<BattleManager>.Instance.GetCardList.TryGetValue(caster, out unit))
                    info.value = (int)(unit.Max_HP * value * 0.01);
            }
            else
                info.value = (subInfo.buff_type == SkillSubInfo.BuffType.DEBUFF) ? -value : value;

            if (isShowHUD)
                HudItem.ShowBuff(subInfo, type, critical);
                
            // Runs even when isShowHUD is false, so the HUD list and control state always follow
            // the change.
            HudItem.Update_SubSkill();
            Check_SubState();
        }
        else
            MonoSingleton<BattleManager>.Instance.SubSkillProcess(caster, this, subInfo, value, critical, isShowHUD);
    }

    /// <summary> 버프 효과에 대한 정보 반환 </summary>
    /// <param name="isBuff">버프 여부</param>
    /// <param name="type">서브 스킬 타입</param>
    public SubSkillData GetSkillBuffData(bool isBuff, SubSkillType type)
    {
        Dictionary<SubSkillType, SubSkillData> destDic = isBuff ? mSkillBuffList : mSkillDebuffList;

        SubSkillData info;
        if (destDic.TryGetValue(type, out info))
            return info;

        return null;
    }

    /// <summary> 버프 효과를 추가 </summary>
    public void AddSkillBuffData(bool isBuff, SubSkillType type, SubSkillData data)
    {
        Dictionary<SubSkillType, SubSkillData> destDic = isBuff ? mSkillBuffList : mSkillDebuffList;

        destDic.Add(type, data);
    }

    /// <summary> 서브 스킬 삭제 </summary>
    /// <param name="isBuff">버프 여부</param>
    /// <param name="type">서브 스킬 타입</param>
    public void DeleteSubSkill(bool isBuff, SubSkillType type)
    {
        Dictionary<SubSkillType, SubSkillData> destList = isBuff ? mSkillBuffList : mSkillDebuffList;

        if (destList.ContainsKey(type))
        {
            destList.Remove(type);

            HudItem.Update_SubSkill();
            Check_SubState();
        }
    }

    /// <summary> 서브 스킬 전체 삭제 </summary>
    /// <param name="isBuff">버프 여부</param>
    public void DeleteAllSubSkill(bool isBuff)
    {
        Dictionary<SubSkillType, SubSkillData> destList = isBuff ? mSkillBuffList : mSkillDebuffList;

        destList.Clear();

        HudItem.Update_SubSkill();
        Check_SubState();
    }

    /// <summary> 보조 효과 검사 </summary>
    public bool HasSubEffect(params SubSkillType[] type)
    {
        for (int i = 0; i < type.Length; i++)
        {
            if (mLeaderBuffList.ContainsKey(type[i]))
                return true;

            if (mActivePassiveList.ContainsKey(type[i]))
                return true;
            
            if (mPassiveList.ContainsKey(type[i]))
                return true;

            if (mSkillBuffList.ContainsKey(type[i]))
                return true;

            if (mSkillDebuffList.ContainsKey(type[i]))
                return true;

            if (mCampaignBuffList.ContainsKey(type[i]))
                return true;

            if (mEmpireConquestTrait.Key == type[i])
                return true;

            if (mSetEffect.Key == type[i])
                return true;

            if (mImmediatelySubList.ContainsKey(type[i]))
                return true;
        }
        return false;
    }

    /// <summary> 버프 효과 검사 </summary>
    public bool HasBuff(bool isBuff, params SubSkillType[] type)
    {
        for (int i = 0; i < type.Length; i++)
        {
            if (isBuff && mSkillBuffList.ContainsKey(type[i]))
                return true;

            if (!isBuff && mSkillDebuffList.ContainsKey(type[i]))
                return true;
        }
        return false;
    }

    /// <summary> 훔칠 수 있는 버프 조회 </summary>
    /// <param name="isHealBuffException">true면 힐 버프를 제외한 버프 효과만 반환</param>
    public List<SubSkillData> GetStealableBuffList(bool isHealBuffException = false)
    {
        List<SubSkillData> list = null;

        Dictionary<SubSkillType, SubSkillData>.Enumerator it = mSkillBuffList.GetEnumerator();
        while (it.MoveNext())
        {
            if (it.Current.Key == SubSkillType.eGuard) continue;
            if (isHealBuffException && it.Current.Key == SubSkillType.eHeal) continue;
            if (list == null) list = new List<SubSkillData>();
            SubSkillData scSubSkillData = it.Current.Value;
            list.Add(scSubSkillData);
        }
        return list;
    }
    #endregion

    #region [함수:버프 검색 효과]
    /// <summary> 1회만 적용되는 패시브와 고유 패시브를 제외하고는 해당 타입에 대해 여러 개의 패시브 효과를 전부 취합하여 리턴해줌. </summary>
    public List<SubSkillData> GetSubSkillList(SubSkillType type)
    {
        List<SubSkillData> infoList = new List<SubSkillData>();
        List<SubSkillData> list = null;
        SubSkillData info = null;

        //리더 버프
        if (mLeaderBuffList.TryGetValue(type, out list))
            infoList.AddRange(list);

        //발동형
        if (mActivePassiveList.TryGetValue(type, out list))
            infoList.AddRange(list);

        //패시브
        if (mPassiveList.TryGetValue(type, out list))
        {
            //절대 내성을 제외하고는 1회만 사용되도록 제한함.
            if (type == SubSkillType.eAbsoluteImmune) infoList.AddRange(list);
            else infoList.Add(list[0]);
        }

        //유니크 패시브
        if (mPassiveExceptionList.TryGetValue(SubSkillType.ePassive_Exception, out list))
        {
            info = new SubSkillData();

            for (int i = 0; i < list.Count; i++)
            {
                // An exception passive whose subInfo.value is 2 boosts the stat whose type number
                // equals its remainTurn. SkillManager.PassiveStat builds that entry, and a null
                // result is skipped.
                if (list[i].subInfo.value == 2 && list[i].remainTurn == (int)type)//특정 버프량 업 처리
                {
                    info = MonoSingleton<SkillManager>.Instance.PassiveStat(this, list[i]);
                    if (info != null)
                    {
                        infoList.Add(info);
                    }
                }
            }
        }

        //버프 효과
        if (mSkillBuffList.TryGetValue(type, out info))
            infoList.Add(info);

        //디버프 효과
        if (mSkillDebuffList.TryGetValue(type, out info))
            infoList.Add(info);

        //캠페인 버프
        if (mCampaignBuffList.TryGetValue(type, out info))
            infoList.Add(info);

        //제국정복 특성
        if (mEmpireConquestTrait.Key == type)
            infoList.Add(mEmpireConquestTrait.Value);

        //세트 효과
        if (mSetEffect.Key == type)
            infoList.Add(mSetEffect.Value);

        return infoList;
    }

    /// <summary> 합쳐진 최종 정보 리턴 </summary>
    public SubSkillData GetSubSkillData(SubSkillType type, bool isShowSkillName = true)
    {
        bool isExist = false;
        SubSkillData info = new SubSkillData();
        List<SubSkillData> infoList = GetSubSkillList(type);

        if (infoList.Count > 0)
        {
            for (int i = 0; i < infoList.Count; i++)
            {
                SubSkillData entry = infoList[i];

                // Caster, skill and sub info come from the first entries that supply them. Only
                // value is summed across all entries. An empty list returns a fresh entry with its
                // default value; attack then adds the friendly buff once, entries or not.
                if (info.caster < 0)
                    info.caster = entry.caster;

                if (info.skillInfo == null)
                    info.skillInfo = entry.skillInfo;

                if (info.subInfo == null)
                    info.subInfo = entry.subInfo;

                info.value += entry.value;

                // ShowSubEffectName is called on each entry until one returns true. After that, no
                // more names are shown.
                if (isShowSkillName && !isExist && entry.ShowSubEffectName())
                    isExist = true;
            }
        }

        if (type == SubSkillType.eAtk)
            info.value += mFriendlyBuff;

        return info;
    }

    /// <summary> 개별로 계산해서 최종 정보 리턴 </summary>
    public SubSkillData GetBestSubSkillData(SubSkillType type, bool isShowSkillName = true)
    {
        SubSkillData info = null;
        SubSkillData bestFlat = null;
        SubSkillData bestChance = null;

        List<SubSkillData> infoList = GetSubSkillList(type);
        
        if (infoList.Count > 0)
        {
            for (int i = 0; i < infoList.Count; i++)
            {
                SubSkillData i_subSkillData = infoList[i];

                if (i_subSkillData.rate == 0)//일반 서브스킬은 아래와 같이 처리
                {
                    if (bestFlat == null || i_subSkillData.value > bestFlat.value || (i_subSkillData.value == bestFlat.value && i_subSkillData.remainTurn > bestFlat.remainTurn))
                        bestFlat = i_subSkillData;
                }
                else//확률적 서브스킬은 아래와 같이 처리
                {
                    if (bestChance == null || i_subSkillData.rate > bestChance.rate || (i_subSkillData.rate == bestChance.rate && i_subSkillData.remainTurn > bestChance.remainTurn))
                        bestChance = i_subSkillData;
                }
            }
        }

        // The best chance entry must pass a random roll against its rate, or it is dropped.
        if (bestChance != null && !Utility.Random(bestChance.rate, 0, 100))
            bestChance = null;

        if (bestFlat == null && bestChance == null)
            return null;
        else if (bestFlat != null && bestChance == null)
            info = bestFlat;
        else if (bestFlat == null && bestChance != null)
            info = bestChance;
        else
        {
            // With both present, the higher value wins and a tie goes to the longer remainTurn.
            // Flat value 10 with 2 turns against chance value 10 with 3 turns returns the chance
            // entry.
            if (bestFlat.value == bestChance.value)
                info = bestFlat.remainTurn >= bestChance.remainTurn ? bestFlat : bestChance;
            else
                info = bestFlat.value >= bestChance.value ? bestFlat : bestChance;
        }

        if (isShowSkillName && info != null)
            info.ShowSubEffectName();

        return info;
    }

    /// <summary> 개별로 계산해서 최종 정보 리턴. 벨류 오직 벨류만 따라간다. 나머지에 대해서는 보장할 수 없다.</summary>
    public SubSkillData GetSubSkillData_BestValue(SubSkillType type, bool isShowSkillName = true)
    {
        SubSkillData bestInfo = null;
        List<SubSkillData> infoList = GetSubSkillList(type);

        if (infoList.Count > 0)
        {
            for (int i = 0; i < infoList.Count; i++)
            {
                SubSkillData entry = infoList[i];

                if (bestInfo == null)
                {
                    bestInfo = entry;
                }
                else if(bestInfo != null)
                {
                    if (entry.value > bestInfo.value)
                    {
                        bestInfo = entry;
                    }
                    else if (entry.value == bestInfo.value && entry.remainTurn > bestInfo.remainTurn)
                    {
                        bestInfo = entry;
                    }
                }
            }
        }

        if (isShowSkillName && bestInfo != null)
            bestInfo.ShowSubEffectName();

        return bestInfo;
    }
    /// <summary> 개별로 계산해서 최종 정보 리턴 </summary>
    public bool GetSubSkillData_BestRate(SubSkillType type, out SubSkillData bestData, bool isShowSkillName = true)
    {
        bestData = null;
        List<SubSkillData> infoList = GetSubSkillList(type);

        if (infoList.Count > 0)
        {
            for (int i = 0; i < infoList.Count; i++)
            {
                SubSkillData entry = infoList[i];

                if (bestData == null)
                    bestData = entry;
                else if (bestData != null)
                {
                    if (entry.rate > bestData.rate)
                        bestData = entry;
                    else if (entry.value == bestData.value && entry.remainTurn > bestData.remainTurn)
                        bestData = entry;
                }
            }
        }

        if (bestData != null && Utility.Random(bestData.rate, 0, 100))
        {
            // An eReflect entry from skill index 1513 succeeds without showing its effect name.
            if (type == SubSkillType.eReflect)
            {
                if (bestData.skillInfo.index == 1513)
                    return true;
            }

            if (!isShowSkillName)
                return true;

            bestData.ShowSubEffectName();
            return true;
        }

        return false;
    }

    /// <summary> 총 능력치 </summary>
    public int GetTotalStatValue(SubSkillType type)
    {
        SubSkillData info = GetSubSkillData(type, false);
        int subSkillValue = info.value;
        int addValue = 0;

        if (type == SubSkillType.eAtk)
            addValue = (int)(userCardInfo.TotalStatus.atk * (1 + (subSkillValue * 0.01)));
        else if (type == SubSkillType.eDef)
            addValue = (int)(userCardInfo.TotalStatus.def * (1 + (subSkillValue * 0.01)));
        else if (type == SubSkillType.eHp)
            addValue = (int)(userCardInfo.TotalStatus.hp * (1 + (subSkillValue * 0.01)));
        else if (type == SubSkillType.eAttackSpeed)
            addValue = userCardInfo.TotalStatus.atk_speed + subSkillValue;
        else if (type == SubSkillType.eCriticalRate)
            addValue = userCardInfo.TotalStatus.cri_rate + subSkillValue;
        else if (type == SubSkillType.eEffectHit)
            addValue = userCardInfo.TotalStatus.effect_hit + subSkillValue;
        else if (type == SubSkillType.eEffectRes)
            addValue = userCardInfo.TotalStatus.effect_res + subSkillValue;
        else if (type == SubSkillType.eCriticalDamage)
            addValue = userCardInfo.TotalStatus.cri_damage + subSkillValue;
        if (addValue < 0)
            addValue = 0;

        return addValue;
    }

    /// <summary> 즉시 스킬에 의해 변경된 서브 스킬 데이터 세팅 </summary>
    public void AddImmediatelySubData(SkillInfo skillInfo, int skillLevel)
    {
        for (int i = 0; i < 3; i++)
        {
            AddImmediatelySubData(i, skillInfo, skillLevel);
        }
    }

    /// <summary> 즉시 스킬에 의해 변경된 서브 스킬 데이터 세팅 </summary>
    public void AddImmediatelySubData(int num, SkillInfo skillInfo, int skillLevel)
    {
        SkillInfo.SubEffectInfo data = skillInfo.subEffectInfo[num];

        // A link_index of 0 marks an empty slot.
        if (data.link_index == 0)
            return;

        SkillSubInfo Info = SkillSubTable.GetSkillSubInfo(data.link_index);

        if (Info != null)
        {
            // Only sub_types in 70 to 79 or 700 to 799 are stored, and only the first entry per
            // type is kept.
            if ((Info.sub_type >= 70 && Info.sub_type < 80) ||
                (Info.sub_type >= 700 && Info.sub_type < 800))
            {
                SubSkillType type = (SubSkillType)Info.sub_type;
                if (!mImmediatelySubList.ContainsKey(type))
                {
                    SubSkillData addData = new SubSkillData();
                    addData.value = skillInfo.GetSubValue(num, skillLevel);
                    addData.rate = skillInfo.GetSubRate(num, skillLevel);
                    addData.subInfo = Info;
                    mImmediatelySubList.Add(type, addData);
                }
            }
        }
    }

    /// <summary> 해당 데이터가 존재하는지 반환 </summary>
    public SubSkillData GetImmediatelySubData(SubSkillType type)
    {
        SubSkillData resultData;
        if (mImmediatelySubList.TryGetValue(type, out resultData))
        {
            return resultData;
        }

        return null;
    }

    /// <summary> 효과에 의해 적용되는 즉시 제거 벌림 데이터 </summary>
    public void AddImmediatelySubData(SubSkillType type, int value, int rate)
    {
        if (mImmediatelySubList.ContainsKey(type)) return;

        SubSkillData addData = new SubSkillData();
        addData.value = value;
        addData.rate = rate;
        mImmediatelySubList.Add(type, addData);
    }
    #endregion

    #region [함수:턴 처리]
    /// <summary> 유닛 움직임 애니메이션 처리 </summary>
    public void Tween(BattleTweenType type)
    {
        scAction.Tween(type);
    }

    /// <summary> 새로운 턴 초기화 </summary>
    public void StartTurnProcess()
    {
        for (int i = 0; i < 3; i++)
        {
            if (SkillCoolDown[i] > 0)
                SkillCoolDown[i]--;
        }

        foreach (SubSkillData info in mSkillBuffList.Values)
            info.remainTurn -= 1;

        foreach (SubSkillData info in mSkillDebuffList.Values)
            info.remainTurn -= 1;
    }

    /// <summary> 한 턴을 마무리 짓는 처리 </summary>
    public void EndTurnProcess()
    {
        //  협력 공격 중이면서 협력 공격 유닛에 추가 되었을 경우 (CoordinatedAttackEnd_CR 사용)
        if (MonoSingleton<BattleManager>.Instance.IsCoordinatedAttack && MonoSingleton<BattleManager>.Instance.CoordinatedAttackUnitList.Contains(this))
        {
            StartCoroutine(CoordinatedAttackEnd_CR());
        }
        // 단순 카운트 처리 프로세스나 그림자 밟기 처리 프로세스가 돌아가는 중일 경우
        else if (MonoSingleton<BattleManager>.Instance.IsCountProcess || MonoSingleton<BattleManager>.Instance.IsShadowTread)
        {
            MonoSingleton<BattleManager>.Instance.BattleState = BattleManager.BattleStateType.TURN_END;
        }
        else
        {
            SubSkillData subSkillData;
            BattleCard unit;

            //BattleManager에서 현재 턴 유닛과 이 함수의 Key가 같을 때 (그림자 밟기)
            if (MonoSingleton<BattleManager>.Instance.GetSaveCurrTurn != null && MonoSingleton<BattleManager>.Instance.GetSaveCurrTurn.Key == Key && GetSubSkillData_BestRate(SubSkillType.eShadowTread, out subSkillData) && MonoSingleton<BattleManager>.Instance.GetCardList.TryGetValue(subSkillData.caster, out unit))
            {
                //ShadowTreadUnit에 스킬을 기술한 유닛(unit)을 담아줌
                if (!unit.HasSubEffect(SubSkillType.eSturn, SubSkillType.eSleep, SubSkillType.eSturn, SubSkillType.eMuddle))
                    MonoSingleton<BattleManager>.Instance.ShadowTreadUnit = unit;
            }
            Check_RemainTurn();
            MonoSingleton<BattleManager>.Instance.BattleState = BattleManager.BattleStateType.TURN_END;
        }
    }

    /// <summary> 협력 공격 턴 종료 처리 </summary>
    IEnumerator CoordinatedAttackEnd_CR()
    {
        yield return StartCoroutine(MonoSingleton<BattleManager>.Instance.PassiveTurnEnd(this));

        MonoSingleton<BattleManager>.Instance.CoordinatedAttackUnitList.Remove(this);
        if (MonoSingleton<BattleManager>.Instance.CoordinatedAttackUnitList.Count == 0)
            MonoSingleton<BattleManager>.Instance.IsCoordinatedAttack = false;
    }

    /// <summary> 턴 종료 시 서브 스킬에 대해 처리를 함 </summary>
    public void Check_RemainTurn()
    {
        deleteList.Clear();

        // 버프
        Dictionary<SubSkillType, SubSkillData>.Enumerator it = mSkillBuffList.GetEnumerator();
        while (it.MoveNext())
        {
            if (it.Current.Value.remainTurn <= 0)
                deleteList.Add(it.Current.Key);          
        }
        for (int i = 0; i < deleteList.Count; i++)
            mSkillBuffList.Remove(deleteList[i]);

        // 디버프
        deleteList.Clear();
        it = mSkillDebuffList.GetEnumerator();
        while (it.MoveNext())
        {
            if (it.Current.Value.remainTurn <= 0)
                deleteList.Add(it.Current.Key);
        }
        for (int i = 0; i < deleteList.Count; i++)
            mSkillDebuffList.Remove(deleteList[i]);

        HudItem.Update_SubSkill();
        Check_SubState();
    }
    #endregion

    #region [함수:사망 처리]
    /// <summary> 죽었을 때 처리 </summary>
    public void Death()
    {
        SubSkillData subSkillData;
        if (!IsRevive && GetSubSkillData_BestRate(SubSkillType.eRevive, out subSkillData))
        {
            IsRevive = true;
            BattleManager.WaitReviveData waitData = new BattleManager.WaitReviveData(this, subSkillData);
            MonoSingleton<BattleManager>.Instance.WaitReviveDataList.Add(waitData);
        }

        List<SubSkillData> list;
        // Removes the eAddDamage_Original entries this card cast on its marked target, and drops
        // the key once none are left.
        if (LookTarget != null && LookTarget.GetActivePassiveList.TryGetValue(SubSkillType.eAddDamage_Original, out list))
        {
            list.RemoveAll((item) => { return item.caster == Key; });

            if (list.Count == 0)
                LookTarget.GetActivePassiveList.Remove(SubSkillType.eAddDamage_Original);
        }

        HudItem.DeathCard();

        // Leader, campaign, immediate, set-effect and conquest-trait data are kept; only the skill
        // and passive tables are cleared.
        mSkillBuffList.Clear();
        mSkillDebuffList.Clear();
        mActivePassiveList.Clear();
        mPassiveList.Clear();
        mPassiveExceptionList.Clear();
        LockInTarget = null;
        LockInSkill = null;
        LookTarget = null;
        LookSubData = null;
        CountingSkillList.Clear();

        // In campaign battles, the saved HP for this card's Key is set to 0.
        if (TempValue.CurrBattleType == BattleType.CAMPAIGN || TempValue.CurrBattleType == BattleType.SPECIAL_CAMPAIGN)
            MonoSingleton<AdventureManager>.Instance.CardHPList[Key] = 0;
    }
    #endregion

    #region [함수:몬스터 카드 선택 함수]
    void Update()
    {
        //자동 진행 중에는 수동 선택 불가
        if (TempValue.IsAutoPlay) return;

        // 자동 전투 중 적 카드이거나, 타겟 선택 상태일 때만 클릭 처리
        if ((OptionConfig.IsBattleAuto && IsEnemy) || (mIsSelectMode && MonoSingleton<BattleManager>.Instance.BattleState == BattleManager.BattleStateType.SELECT_TARGET))
        {
            if (Input.GetMouseButtonDown(0))
            {
                Ray inputRay = MonoSingleton<BattleManager>.Instance.GetBattleCamera.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;

                // Only the first collider hit counts, so a card behind another object is not
                // clicked.
                if (Physics.Raycast(inputRay, out hit))
                {
                    if (hit.collider.gameObject == gameObject)
                        Click_Card();                       
                }
            }
        }
    }
    #endregion

    #region [함수:클릭]
    /// <summary> 카드 클릭 </summary>
    void Click_Card()
    {
        if (MonoSingleton<UIManager>.Instance.IsOpen(UI_ID.CardDetailUI))
            return;

        if (MonoSingleton<UIManager>.Instance.IsOpen(UI_ID.AutoPlayStateUI))
            return;

        if (OptionConfig.IsBattleAuto)
            MonoSingleton<BattleManager>.Instance.Select_BurstTarget(this);
        else
            MonoSingleton<BattleManager>.Instance.Select_Target(this);
    }
    #endregion

    #region [함수:타겟 선택]
    /// <summary>
    /// Setting the same value does nothing. When the card is on the side opposite the current turn
    /// unit, the arrow is drawn from that unit; otherwise a plain arrow is shown. Without a HudItem
    /// the flag is stored but no arrow appears.
    /// </summary>
    public bool SetSelectMode
    {
        get { return mIsSelectMode; }
        set
        {
            if (mIsSelectMode == value)
            return;

            mIsSelectMode = value;

            if (HudItem == null) return;

            if (mIsSelectMode)
            {
                if (MonoSingleton<BattleManager>.Instance.GetCurrTurn.IsEnemy == IsEnemy) HudItem.ShowSelectArrow();
                else HudItem.ShowSelectArrow(MonoSingleton<BattleManager>.Instance.GetCurrTurn, this);
            }
            else HudItem.HideSelectArrow();
        }
    }
    #endregion

    #region [함수:대미지 처리]
    /// <summary> 데미지 증감 처리 </summary>
    public int DamageProcess(DamageType damageType, int damage, bool isCheckInvincibility = true, bool isAnimation = true)
    {
        // Any call wakes a sleeping card, even one whose damage ends up immune or 0.
        if (HasSubEffect(SubSkillType.eSleep))
        {
            DeleteSubSkill(false, SubSkillType.eSleep);
            HudItem.Update_SubSkill();
            Check_SubState();
        }

        //무적, 데미지 면역. 두개중에 한 개만 조건 맞아도 면역 처리
        if (isCheckInvincibility && damageType != DamageType.eImmune)
        {
            bool isInvincibility = MonoSingleton<BattleManager>.Instance.CheckInvincibility(this, true);

            if (!isInvincibility)
                isInvincibility = HasSubEffect(SubSkillType.eDamageImmune);

            if (isInvincibility)
            {
                damageType = DamageType.eImmune;
                damage = 0;
            }
        }

        //쉴드 효과
        if (damageType != DamageType.eImmune)
        {
            SubSkillData subSkillData = GetSkillBuffData(true, SubSkillType.eShield);

            if (subSkillData != null)
            {
                // Shield 300 against 200 damage leaves shield 100 and damage 0. Against 500 it
                // lets 200 through and removes the shield. Either way the HUD type becomes
                // eShield.
                if (subSkillData.value > damage)
                {
                    subSkillData.value -= damage;
                    damage = 0;
                }
                else
                {
                    damage -= subSkillData.value;
                    DeleteSubSkill(true, SubSkillType.eShield);
                }

                damageType = DamageType.eShield;
            }
        }

        //대미지 제한 로직
        if (damage > 0)
        {
            SubSkillData info = GetSubSkillData_BestValue(SubSkillType.eLimitDamage, false);

            if (info != null)
            {
                // Caps one hit at a percent of Max_HP. With Max_HP 5000 and limit 20, a 1500 hit
                // (30%) is cut to 1000.
                double percentDamage = (double)damage / (double)Max_HP;
                double limitPoint = (double)info.value * 0.01;

                if (percentDamage > limitPoint)
                {
                    info.ShowSubEffectName();
                    damage = (int)((double)Max_HP * limitPoint);
                }
            }
        }

        // HP before the hit, kept for the exception-passive HP check below.
        int HP_Base = HP;

        HP -= damage;
        if (HP < 0) HP = 0;

        float hp = (float)HP / (float)Max_HP;

        HudItem.ShowDamage(damageType, damage, hp);
        if (isAnimation)
            Tween(BattleTweenType.eDamaged);

        //특정 상황 시점에 대한 체크해야는 패시브 처리
        List<SubSkillData> infoList;
        // Exception passives with subInfo.value 8 react only to damage above 0, and get both the
        // damage and the HP before the hit.
        if ((damage > 0) && (mPassiveExceptionList.TryGetValue(SubSkillType.ePassive_Exception, out infoList)))
        {
            for (int i = 0; i < infoList.Count; i++)
            {
                if (infoList[i].subInfo.value == 8)
                    MonoSingleton<SkillManager>.Instance.PassiveHPCheck(this, infoList[i], damage, HP_Base);
            }
        }

        return damage;
    }
    #endregion

    #region [함수:상태이상 이펙트 처리]
    /// <summary> 내부적으로 상태이상에 있으면 체크해서 애니메이션 멈춤 </summary>
    public void Check_SubState()
    {
        bool isMotionStop = false;
        int mezzType = 0;
        EffectID effectID = EffectID.eNone;

        //기절 > 수면 > 도발 > 혼란 > 침묵 > 실명

        if (HasSubEffect(SubSkillType.eSturn))//기절
        {
            mezzType = 1;
            isMotionStop = true;
            effectID = EffectID.eff_state_sturn;
        }
        else if (HasSubEffect(SubSkillType.eSleep))//수면
        {
            mezzType = 1;
            isMotionStop = true;
            effectID = EffectID.eff_state_sleep;
        }
        else if (HasSubEffect(SubSkillType.eTaunt))//도발
        {
            mezzType = 2;
            effectID = EffectID.eff_state_taunt;
        }
        else if (HasSubEffect(SubSkillType.eMuddle))//혼란
        {
            mezzType = 2;
            effectID = EffectID.eff_state_muddle;
        }
        else if (HasSubEffect(SubSkillType.eSilence))//침묵
        {
            mezzType = 2;
            effectID = EffectID.eff_state_silence;
        }
        else if (HasSubEffect(SubSkillType.eBlindness))//실명
        {
            mezzType = 2;
            effectID = EffectID.eff_state_blindness;
        }

        //기절, 수면 처리
        if (mezzType != mMezzType)
        {
            mMezzType = mezzType;

            //보스카드는 작동 X
            if (!isBoss)
            {
                scAction.GetIdle.speed = isMotionStop ? 0 : 1;
                if (scRender != null)
                    scRender.Set_Mezz(mMezzType);
            }

            //기절인 경우, 행동 순서 멈추게 업데이트
            MonoSingleton<BattleManager>.Instance.Update_TurnOrder(false);
        }

        // Stops the previous state effect before playing the new one, so at most one state effect
        // plays from here.
        if (effectID != mMezzEffectID)
        {
            scAction.StopEffect(mMezzEffectID);
            scAction.PlayEffect(effectID);
            mMezzEffectID = effectID;
        }

        // The hide look follows whether an eHide effect is present, on every call.
        if (scRender != null)
            scRender.SetHide = HasSubEffect(SubSkillType.eHide);
    }

    /// <summary> 상태 이펙트 제거. 전부 다 제거할 것인지 체크 </summary>
    public void AllStop_SubStateEffect(bool isAllStop)
    {
        if (isAllStop)
            scAction.StopAllEffect(EffectID.eNone);
        else
            scAction.StopAllEffect(mMezzEffectID);
    }
    #endregion

    #region [레이드 전투]
    /// <summary> 카운팅 스킬 목록 </summary>
    public Dictionary<int, int> CountingSkillList = new Dictionary<int, int>();
    #endregion

}
