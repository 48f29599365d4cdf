/*
 * Payment markets for purchases; after the six named ones, RESERVED_2 through RESERVED_10 take
 * ordinals 6 to 14.
 */
namespace TeenPatti.Purchase
{
    public enum MarketType
    {
		GOOGLE_APP_STORE,
		APPLE_APP_STORE,
		DIRECPAY,
		BOKUPAY,
		FACEBOOK,
		UC_WEB,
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
