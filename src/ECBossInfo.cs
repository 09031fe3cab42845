/*
	엑자일 보스전 정보 테이블의 키 
*/
public class ECBossInfo
{
	/// <summary>
	/// Used as the lookup key in ECBossTable, so each level must be unique.
	/// </summary>
	public int level = 0;
	public int enter_item_index = 0;
	public int enter_item_count = 0;
	public int sound_index = 0;
	public int[] link_enemy_index = new int[Constant.mMaxEcBossEnemyCount];
}
