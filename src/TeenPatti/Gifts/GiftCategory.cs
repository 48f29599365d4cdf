/*
 * Gift categories; after MISC, ten reserved slots take ordinals 3 through 12.
 */
namespace TeenPatti.Gifts
{
	public enum GiftCategory {
		FOOD,
		DRINK,
		MISC,
		RESERVED_1,
		RESERVED_2,
		RESERVED_3,
		RESERVED_4,
		RESERVED_5,
		RESERVED_6,
		RESERVED_7,
		RESERVED_8,
		RESERVED_9,
		RESERVED_10
	}
}
