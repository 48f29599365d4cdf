/*
 * Player gender values: MALE has ordinal 0 and FEMALE has ordinal 1.
 */
namespace TeenPatti.Player
{
	public enum Gender {
		MALE, FEMALE
	}
}
