/*
	엑자일 동료 호감도 세팅 테이블의 키
*/
public class ECFriendshipInfo
{
	/// <summary>
	/// Both min and max are inclusive bounds of one friendship range.
	/// </summary>
	public int min = 0;
	public int max = 0;
	public int atk_value = 0;
}
