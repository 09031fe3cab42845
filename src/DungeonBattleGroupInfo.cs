/// <summary>
/// Holds a dungeon type, an index and a fixed five-slot array of enemy link indices.
/// </summary>
public class DungeonBattleGroupInfo
{
	public DungeonType type;
	public int index;

	public int[] enemy_link_index = new int[5];
}
