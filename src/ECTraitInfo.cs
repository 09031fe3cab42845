using UnityEngine;

/*
	엑자일 특성 테이블 키 
*/ 
public class ECTraitInfo
{   
	public enum SuggestType
	{
		NONE = 0,

		SEX = 1,
		ARMY_TYPE = 2,
		ORIGINAL = 3,
		SUB_EFFECT = 4		
	}

	public int index = 0;       // Key Value

	public int tip_id = 0;      // tip_id
	public int sub_skill_index = 0;     // 효과 스킬 인덱스 
	public int sub_rate = 0;
	public int sub_value = 0;

	// 예약(나열 된 순서대로)
	public string icon_name;
	/// <summary>
	/// Set by casting the raw column, so a number outside 0-4 is kept as an unnamed enum value.
	/// </summary>
	public SuggestType suggest_type = SuggestType.NONE;
	public int[] suggest_index = new int[Constant.mEcTraitMaxSuggest];

	// 지역 툴팁 프로퍼티 
	public string GetTooltip { get { return MessageManager.GetMessage(tip_id, sub_value); } }

} 
