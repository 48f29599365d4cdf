

/*
 * Names three private table kinds numbered 0 to 2; an uninitialized value reads as NORMAL.
 */
namespace TeenPatti.Table
{
    public enum PrivateTableType
    {
        NORMAL = 0,
        FAIR_DEAL = 1,
        ROYAL = 2,
    }
}
