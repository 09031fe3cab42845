using UnityEngine;

/// <summary>
/// Unit types start at 1001; None is 0.
/// </summary>
public enum ArmyType
{
	None = 0,
	Foot = 1001,	// 보병
	Horse = 1002,	// 기병
	Archer = 1003,	// 궁수
	Cannon = 1004,	// 포병
};
