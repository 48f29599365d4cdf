

/*
 * Names three pot action kinds, player to pot, pot to player and pot to pot, numbered 0 to 2.
 */
namespace TeenPatti.Table
{
    public enum PotActionType
    {
        PLAYER_TO_POT = 0,
        POT_TO_PLAYER = 1,
        POT_TO_POT = 2,
    }
}
