/*
 * Reasons that a gift purchase can be refused.
 */
namespace TeenPatti.Gifts
{
	public enum GiftPurchaseFailReason { 
		NOT_AT_TABLE,
		INVALID_GIFT_ID,
		TOO_MANY_TARGETS,
		NOT_ENOUGH_CHIPS,
		NOT_ENOUGH_GOLD,
		TOO_LOW_LEVEL
	}
}
