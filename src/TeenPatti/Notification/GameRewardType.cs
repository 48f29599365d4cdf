/*
 * Reward notification kinds; FLUSH through TRIO use the same numbers as the matching
 * TeenpattiHandType members.
 */
namespace TeenPatti.Notification
{
	public enum GameRewardType
	{
		BIG_WIN = 0,
		WIN_STREAK = 1,
		FLUSH = 2,
		STRAIGHT = 3,
		STRAIGHTFLUSH = 4,
		TRIO = 5,
        SNG_RESULT = 6
	}
}
