/// <summary>
/// A user found by nickname search or recommended as a friend.
/// </summary>
public class S_SearchFriendInfo
{
	public long		iUserIndex;
	public int		iGameDB;
	public string	nickName;
	public int		iLevel;
	public int		iLeader;			// leader card index
}
