/// <summary>
/// Battle tween steps numbered from zero in declared order, eStartMove through eDie.
/// </summary>
public enum BattleTweenType
{
	eStartMove = 0,
	eTurnOn,
	eTurnOff,
	eDamaged,
	eDie,
};
