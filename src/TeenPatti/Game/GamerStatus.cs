/*
 * Status values for a player at a table, with NONE as ordinal zero.
 */
namespace TeenPatti.Game
{
	public enum GamerStatus {
		NONE,
		PACKED,
		SIDESHOW,
		CHAAL,
		BLIND,
		SEEN,
		TIMED_OUT,
		ALL_IN,
		WAITING,
		SHOW,
		INACTIVE
	}
}
