/*
 * Distribution source of the client. The last named source has ordinal 10, and RESERVED_8 through
 * RESERVED_20 take ordinals 11 to 23.
 */
namespace TeenPatti.Network
{
	public enum ClientSource {
		APPLE_STORE, 
		GOOGLE_PLAY, 
		SAMSUNG_STORE , 
		AMAZON, 
		MICROMAX, 
		FLASH, 
		FINESSE, 
		KARBONN,
		IBALL,
		INTEX,
		UC_WEB,
		RESERVED_8,
		RESERVED_9,
		RESERVED_10,
		RESERVED_11,
		RESERVED_12,
		RESERVED_13,
		RESERVED_14,
		RESERVED_15,
		RESERVED_16,
		RESERVED_17,
		RESERVED_18,
		RESERVED_19,
		RESERVED_20
	}
}
