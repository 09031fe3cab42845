using UnityEngine;

// 엑자일 스테이지 정보 테이블
public class ECStageInfo
{
	public int index = 0;
	public int area = 0;
	public int enter_item_value = 0;
	public int sound_index = 0;
	public int stage_name_id = 0;
	public int story_index = 0;
	public int trait = 0;
	public string boss_image;
	public string map_name;

	/// <summary>
	/// Both arrays are filled from consecutive columns, enemies first, then rewards.
	/// </summary>
	public int[] enemy_link_index = new int[Constant.mMaxEcStageEnemyCount];
	public int[] reward_index = new int[Constant.mMaxEcStageRewardCount];

	// 제일 첫 줄 주인공 기준 스테이지 정보를 가져올 때 프로퍼티 
	public string GetStageName { get { return MessageManager.GetMessage(stage_name_id); } }
}
