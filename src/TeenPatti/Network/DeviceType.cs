/*
 * Client platform kinds; ANDROID has ordinal zero.
 */
namespace TeenPatti.Network
{
	public enum DeviceType
	{
		ANDROID, IOS, FLASH_WEB
	}
}
