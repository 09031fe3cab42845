// 가로 보상 테이블 정보
public class BingoRewardLineInfo : BingoRewardinfo
{
	/// <summary>
	/// Lookups go by page and position, not by this index.
	/// </summary>
	public int index = 0;
	public int page = 0;
}
