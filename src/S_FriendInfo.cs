using System;

/// <summary>
/// A friend in the alliance list.
/// </summary>
public class S_FriendInfo
{
	public long		iUserIndex;
	public int		iGameDB;
	public string	nickName;
	public int		iLevel;
	public int		iFriendly;			// friendship points
	public int		iLeaderCardIndex;
	public DateTime	dtLastLogin;
}
