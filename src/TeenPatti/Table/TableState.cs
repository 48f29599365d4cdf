

/*
 * Names four table states numbered 0 to 3; an uninitialized TableState reads as PLAYING_GAME.
 */
namespace TeenPatti.Table
{
    public enum TableState
    {
        PLAYING_GAME = 0,
        STARTING_GAME = 1,
        WAITING_FOR_PLAYERS = 2,
        GAME_OVER = 3,
    }
}
