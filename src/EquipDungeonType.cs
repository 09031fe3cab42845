/// <summary>
/// END sits after the last real value at 3 and can serve as a loop bound.
/// </summary>
public enum EquipDungeonType
{
	NONE = 0,
	ANCIENT,			// 고대의 유물
	CREATION,			// 창조의 유물
	
	END
}
