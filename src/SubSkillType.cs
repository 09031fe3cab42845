/// <summary>
/// Sub-skill kinds grouped in numeric bands: stats 1 to 8, then 21 to 46, 51 to 59, 70 to 95, and
/// single values at 100, 200, 300 to 304, 400 and 500. Numbers such as 40, 60 or 88 have no member,
/// so casting them gives a value that Enum.IsDefined rejects.
/// </summary>
public enum SubSkillType
{
	eNone = 0,
	eAtk = 1,
	eDef = 2,
	eHp = 3,
	eAttackSpeed = 4,
	eCriticalRate = 5,
	eCriticalDamage = 6,
	eEffectHit = 7,
	eEffectRes = 8,
	eCure = 21,
	eGuard = 22,
	eReflect = 23,
	eHeal = 24,
	eReduceDamage = 25,
	eShield = 26,
	eCriticalRateDown = 27,
	eHide = 28,
	eIncreaseBuffTime = 29,
	eIncreaseEvasion = 30,
	eRevive = 31,
	eDamageImmune = 32,
	eEffectImmune = 33,
	eInvincibility = 34,
	eShadowAttack = 35,
	eCountAttack = 36,
	eAlwaysBenefit = 37,
	eImmotal = 38,
	eIncreaseDebuffTime = 39,
	/// <summary>
	/// 41 follows 39 directly; no member uses 40.
	/// </summary>
	eDecreaseRecovery = 41,
	eIncreaseCoolTime = 42,
	eRelease = 43,
	eSacrifice = 44,
	eCurse = 45,
	eDecreaseBuffTime = 46,
	eSturn = 51,
	eNoRecovery = 52,
	eSilence = 53,
	eMuddle = 54,
	eShadowTread = 55,
	eSleep = 56,
	eBlindness = 57,
	eTaunt = 58,
	eCriticalDamageDown = 59,
	eVampiric_Party = 70,
	eIgnoreDefence = 71,
	eMultiplyDamage_NoCritical = 72,
	eMultiplyDamage_Debuff = 73,
	eAddDamage = 74,
	eMultiplyDamage = 75,
	eAddCritical = 76,
	eVampiric = 77,
	eAddEffectHit = 78,
	eMultiplyDamage_Enemy_ArmyType = 79,
	/// <summary>
	/// Values 700 to 703 are declared among the 70s and 80s, but Enum.GetValues returns members
	/// sorted by value, so these four come after eAbsoluteImmune (500).
	/// </summary>
	eAddDamage_Enemy_ArmyType_IM = 700,
	eAddCritical_Enemy_ArmyType_IM = 701,
	eAddDamage_Critical_IM = 702,
	eMultiplyDamage_Enemy_Original = 703,
	eAddDamage_Critical = 80,
	eAddDamage_Enemy_ArmyType = 81,
	eReduceDamage_Enemy_ArmyType = 82,
	eMultiplyDamage_Normal_Debuff = 83,
	eDebuffAttack = 84,
	eDebuffBaseAttack = 85,
	eAddDamage_Normal = 86,
	eAddDamage_Original = 87,
	/// <summary>
	/// No member is 88; the list steps from 87 to 89.
	/// </summary>
	eDoubleAttack = 89,
	eIgnoreDefenceCount = 90,
	eLimitDamage = 91,
	eReduceDamage_Cooltime_Gender = 92,
	eMultiplyDamage_Enemy_Gender = 93,
	eReduceDamage_Enemy_Gender = 94,
	eVampiric_Buff = 95,
	ePassive_Exception = 100,
	eAction_Exception = 200,
	eAddDamage_Debuff = 300,
	eAddDamage_My_Gender = 301,
	eAddDamage_My_Original = 302,
	eAddDamage_My_ArmyType = 303,
	eSuffer_AddDamage_My_Gender = 304,
	eResistance_Debuff = 400,
	eAbsoluteImmune = 500,
}
