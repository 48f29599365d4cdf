

/*
 * Names six theme purchase outcomes numbered 0 to 5, with SUCCESSS as the zero and default value.
 */
namespace TeenPatti.Themes
{
    public enum ThemePurchaseResult
    {
        SUCCESSS = 0,
        ALREADY_OWNED = 1,
        INVALID_THEME_ID = 2,
        TOO_LOW_LEVEL = 3,
        NOT_ENOUGH_CHIPS = 4,
        NOT_ENOUGH_GOLD = 5,
    }
}
