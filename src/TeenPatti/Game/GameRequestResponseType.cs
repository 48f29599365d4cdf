/*
 * Possible responses to a game request, ranging from SUCCESS to TABLE_FULL.
 */
namespace TeenPatti.Game
{
	public enum GameRequestResponseType {SUCCESS, NOT_ONLINE, NOT_IN_GAME, TABLE_FULL};
}
