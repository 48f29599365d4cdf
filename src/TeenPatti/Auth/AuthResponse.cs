/*
 * Outcomes of an authentication attempt; SUCCESS has ordinal zero.
 */
namespace TeenPatti.Auth
{
	public enum AuthResponse { SUCCESS, FAILED, ERROR, BANNED, NOT_ACTIVE };
}
