/*
 * Reasons that a request to change avatar can be refused.
 */
namespace TeenPatti.Avatar
{
	public enum AvatarChangeFailReason { 
		INVALID_AVATAR_ID,
		TOO_LOW_LEVEL,
		NOT_ENOUGH_CHIPS,
		NOT_ENOUGH_GOLD
	}
}
