/*
 * Game variant types and hand categories; the hand values rise from OTHER at 0 to TRIO at 5.
 */
namespace TeenPatti.Game
{
	public enum TeenPattiGameType {
		TEENPATTI,
		MUFLIS,
		BEST_OF_FOUR,
		IMAGINE_ONE,
		ROYAL_TEENPATTI,
	};

	public enum TeenpattiHandType 
	{ 
		OTHER = 0, 
		PAIR = 1, 
		FLUSH = 2, 
		STRAIGHT = 3, 
		STRAIGHTFLUSH = 4, 
		TRIO = 5 
	};
}
