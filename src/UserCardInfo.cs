using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A hero card: one the player owns, another user's, or an enemy made from a battle table.
/// Status follows the card table from level 1 (stat[0]) to max level (stat[1]); TotalStatus adds
/// the limit break and VIP bonus and the worn equipment.
/// </summary>
public class UserCardInfo
{
	public enum UserCardLv
	{
		START_LEVEL = 1,
		BREAK_LIMIT_COUNT = 5,
	}

	public long		UniqueIndex;
	public int		AccumExp;
	public bool		IsLock;
	public int[]	SkillIndex = new int[3];
	public int[]	SkillLevel = new int[3];
	public List<S_EquipInfo> WearEquipList = new List<S_EquipInfo>();

	private int		mCardIndex;
	private CardInfo mCardInfo;
	private int		mLevel = (int)UserCardLv.START_LEVEL;
	private int		mBreakLimitCount;
	private CardStatInfo mFixedStat;		// an enemy's stats from its table

	public CardStatInfo Status		{ get; private set; }
	public CardStatInfo EquipStatus	{ get; private set; }
	public CardStatInfo TotalStatus	{ get; private set; }

	public UserCardInfo()
	{
		Status = new CardStatInfo();
		EquipStatus = new CardStatInfo();
		TotalStatus = new CardStatInfo();
	}

	public int CardIndex		{ get { return mCardIndex; } }
	public CardInfo GetCardInfo	{ get { return mCardInfo; } }
	public int Level			{ get { return mLevel; } }

	public int SetCardIndex
	{
		set
		{
			mCardIndex = value;
			mCardInfo = CardTable.GetCardInfo(value);
			SetTotalStatus();
		}
	}

	public int BreakLimitCount
	{
		get { return mBreakLimitCount; }
		set { mBreakLimitCount = value; SetTotalStatus(); }
	}

	/// <summary> Stat bonus of the limit breaks (%) </summary>
	public int BreakLimitStatUp
	{
		get
		{
			if (mBreakLimitCount <= 0 || mCardInfo == null)
				return 0;
			BreakLimitInfo info = BreakLimitTable.GetBreakLimitInfo(mCardInfo.break_limit_index);
			if (info == null)
				return 0;
			return info.stat_up_values[Mathf.Min(mBreakLimitCount, info.stat_up_values.Length) - 1];
		}
	}

	/// <summary> A newly gained card: level 1, the table's skills </summary>
	public void CreateNewCard(long uid, int cardIndex)
	{
		UniqueIndex = uid;
		SetCardIndex = cardIndex;
		AccumExp = 0;
		if (mCardInfo != null)
		{
			for (int i = 0; i < SkillIndex.Length && i < mCardInfo.skill_data.Length; ++i)
			{
				SkillIndex[i] = mCardInfo.skill_data[i].skill_index;
				SkillLevel[i] = 1;
			}
		}
		InitLevel((int)UserCardLv.START_LEVEL);
	}

	/// <summary> An enemy card: the table's stats and skills </summary>
	public void SetInfo(int cardIndex, int level, CardStatInfo stat, CardSkillData[] skill_data)
	{
		mFixedStat = stat;
		SetCardIndex = cardIndex;
		for (int i = 0; i < SkillIndex.Length && skill_data != null && i < skill_data.Length; ++i)
		{
			SkillIndex[i] = skill_data[i].skill_index;
			SkillLevel[i] = skill_data[i].skill_maxup;
		}
		InitLevel(level);
	}

	public void InitLevel(int level)
	{
		mLevel = level;
		SetTotalStatus();
	}

	/// <summary> Sets the level; true if it went up </summary>
	public bool RefreshLevel(int level)
	{
		bool isLevelUp = level > mLevel;
		InitLevel(level);
		return isLevelUp;
	}

	/// <summary> The set id when all three worn pieces share it, else 0; exceptUid is left out </summary>
	public int CheckEquipSetOptionIdx(long exceptUid)
	{
		int series = 0;
		int count = 0;
		for (int i = 0; i < WearEquipList.Count; ++i)
		{
			S_EquipInfo equip = WearEquipList[i];
			if (equip.uid == exceptUid || equip.equipInfo == null)
				continue;
			if (count > 0 && series != equip.equipInfo.series_id)
				return 0;
			series = equip.equipInfo.series_id;
			++count;
		}
		return count == 3 ? series : 0;
	}

	/// <summary> Recomputes the stats from level, limit breaks, VIP and equipment </summary>
	public void SetTotalStatus()
	{
		Status = GetLevelStatus();
		EquipStatus = new CardStatInfo();
		for (int i = 0; i < WearEquipList.Count; ++i)
		{
			S_EquipInfo equip = WearEquipList[i];
			AddOption(EquipStatus, equip.mainOptionIndex, equip.mainOptionValue);
			for (int j = 0; j < equip.subOptionIndex.Length; ++j)
				AddOption(EquipStatus, equip.subOptionIndex[j], equip.subOptionValue[j]);
		}
		EquipSetOptionInfo setInfo = EquipSetOptionTable.GetEquipSetOptionInfo(CheckEquipSetOptionIdx(-1L));
		if (setInfo != null)
			AddOption(EquipStatus, setInfo.set_opt_type, setInfo.set_opt_value);

		float bonus = BreakLimitStatUp;
		if (UniqueIndex > 0 && MonoSingleton<UserInfo>.Instance.IsHaveCard(UniqueIndex, 0))
			bonus += VipTable.GetBenefit(MonoSingleton<UserInfo>.Instance.VIPInfo.VipLevel, VipInfo.BenefitType.eBonusStat);

		CardStatInfo total = new CardStatInfo();
		total.atk = (int)(Status.atk * (1 + bonus * 0.01f)) + EquipStatus.atk;
		total.def = (int)(Status.def * (1 + bonus * 0.01f)) + EquipStatus.def;
		total.hp = (int)(Status.hp * (1 + bonus * 0.01f)) + EquipStatus.hp;
		total.atk_speed = Status.atk_speed + EquipStatus.atk_speed;
		total.cri_rate = Status.cri_rate + EquipStatus.cri_rate;
		total.cri_damage = Status.cri_damage + EquipStatus.cri_damage;
		total.effect_hit = Status.effect_hit + EquipStatus.effect_hit;
		total.effect_res = Status.effect_res + EquipStatus.effect_res;
		TotalStatus = total;
	}

	// Linear from level 1 (stat[0]) to max level (stat[1])
	private CardStatInfo GetLevelStatus()
	{
		if (mFixedStat != null)
			return mFixedStat;
		CardStatInfo stat = new CardStatInfo();
		if (mCardInfo == null || mCardInfo.stat == null || mCardInfo.stat.Length < 2)
			return stat;

		CardStatInfo min = mCardInfo.stat[0];
		CardStatInfo max = mCardInfo.stat[1];
		float ratio = (float)mLevel / mCardInfo.max_level;
		stat.hp = (int)Mathf.Lerp(min.hp, max.hp, ratio);
		stat.atk = (int)Mathf.Lerp(min.atk, max.atk, ratio);
		stat.def = (int)Mathf.Lerp(min.def, max.def, ratio);
		stat.atk_speed = min.atk_speed;
		stat.cri_rate = min.cri_rate;
		stat.cri_damage = min.cri_damage;
		stat.effect_hit = min.effect_hit;
		stat.effect_res = min.effect_res;
		return stat;
	}

	// Attack, defence and HP add a percentage of the base; the rest add flat
	private void AddOption(CardStatInfo stat, int type, int value)
	{
		switch ((SubSkillType)type)
		{
		case SubSkillType.eAtk:				stat.atk += Status.atk * value / 100; break;
		case SubSkillType.eDef:				stat.def += Status.def * value / 100; break;
		case SubSkillType.eHp:				stat.hp += Status.hp * value / 100; break;
		case SubSkillType.eAttackSpeed:		stat.atk_speed += value; break;
		case SubSkillType.eCriticalRate:	stat.cri_rate += value; break;
		case SubSkillType.eCriticalDamage:	stat.cri_damage += value; break;
		case SubSkillType.eEffectHit:		stat.effect_hit += value; break;
		case SubSkillType.eEffectRes:		stat.effect_res += value; break;
		}
	}
}
