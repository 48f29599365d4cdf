/*
 * Reasons that joining a game can fail: already busy, a table type disabled, or IN_SNG_WAITING.
 */
namespace TeenPatti.Matching
{
	public enum JoinGameFailReason { 
		ALREADY_IN_ROOM, 
		ALREADY_IN_MATCHING,
		NON_LIMIT_TABLES_DISABLED,
		MUFLIS_TABLES_DISABLED,
		BEST_OF_FOUR_TABLES_DISABLED,
		IMAGINE_ONE_TABLES_DISABLED,
		ROYAL_TABLES_DISABLED,
		IN_SNG_WAITING
	}
}
