/*
 * Read-only view of a friend: a numeric unique id and a display name.
 */
namespace TeenPatti.Friends
{
	public interface IFriendInfo
	{
		long UniqueId {get;}
		string Name {get;}
	}
}
