

/*
 * Names two reasons a theme change can fail: theme not owned (0) or not at a table (1).
 */
namespace TeenPatti.Themes
{
    public enum ThemeChangeFailReason
    {
        NOT_OWNED_THEME = 0,
        NOT_AT_TABLE = 1,
    }
}
