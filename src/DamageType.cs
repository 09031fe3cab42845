/// <summary>
/// Implicit values run 0 to 4 in declaration order.
/// </summary>
public enum DamageType
{
	eNormal = 0,		// 일반
	eCritical,			// 크리티컬
	eMiss,				// 회피
	eImmune,			// 면역
	eShield				// 보호막
};
