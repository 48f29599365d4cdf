/*
 * Card ranks, ordered from TWO at ordinal 0 to ACE at ordinal 12, and the four suits.
 */
namespace TeenPatt.Cards
{
	public enum CardRank { 
		TWO, THREE, FOUR, FIVE, SIX, SEVEN, EIGHT, NINE, TEN, JACK, QUEEN, KING, ACE
	}

	public enum CardSuit {
		SPADES, HEARTS, CLUBS, DIAMONDS
	}
}
