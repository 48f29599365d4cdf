/*
 * Leaderboard kinds, with explicit values from 0 to 2.
 */
namespace TeenPatti.Leaderboard
{
	public enum LeaderBoardType
	{
		TOTAL_POINTS = 0,
		BIGGEST_POT_WON = 1,
		POTS_WON = 2
	}
}
