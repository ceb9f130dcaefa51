/*
 * Presents a DefaultFriend as an SZ3UserInfo. The name serves as both first and full name, last
 * name is empty, and initialized is always true. Scores come from LevelInfo.GetFriendScore, while
 * highest level and stars are fixed at -1.
 */
using UnityEngine;

public class SZ3DefaultUserInfo : SZ3UserInfo
{
	protected DefaultFriend _friend;
	
	public SZ3DefaultUserInfo(DefaultFriend f)
	{
		_friend = f;
	}
	
	public override string id { get { return _friend.id.ToString(); } }

	public override string firstName { get { return _friend.name; } }
	public override string lastName { get { return string.Empty; } }

	public override bool initialized { get { return true; } }
	public override Sprite image { get { return _friend.image; } }
	
	public override string fullName { get { return _friend.name; } }

	public override float this[LevelInfo l] { get { return l.GetFriendScore(_friend); } }
	
	public override int highestLevel { get { return -1; } }
	public override int stars { get { return -1; } }
}
