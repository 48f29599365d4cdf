

/*
 * Names sweepstake score kinds with fixed integers 0 to 13: four named kinds come first, then ten
 * reserved members take values 4 through 13.
 */
namespace TeenPatti.SweepStakes
{
    public enum SweepStakeScoreType
    {
        GAMES_PLAYED = 0,
        GAMES_WON = 1,
        CHIP_BALANCE = 2,
        CHIPS_WON = 3,
        RESERVED_1 = 4,
        RESERVED_2 = 5,
        RESERVED_3 = 6,
        RESERVED_4 = 7,
        RESERVED_5 = 8,
        RESERVED_6 = 9,
        RESERVED_7 = 10,
        RESERVED_8 = 11,
        RESERVED_9 = 12,
        RESERVED_10 = 13,
    }
}
