/*
	엑자일 보상 정보 테이블의 키
*/
public class ECRewardInfo
{
	/// <summary>
	/// Lookup key in ECRewardTable, where only the first row per index is kept.
	/// </summary>
	public int index = 0;
	public int type = 0;
	public int item_index = 0;
	public int item_value = 0;
}
