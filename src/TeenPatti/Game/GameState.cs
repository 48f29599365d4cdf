/*
 * Where the client is: offline, in the lobby, or at a table.
 */
namespace TeenPatti.Game
{
	public enum GameState {OFFLINE, LOBBY, TABLE};
}
