

/*
 * Names two cost kinds, chips (0) and gold (1), each pinned to an explicit integer.
 */
namespace TeenPatti.StaticData
{
    public enum CostType
    {
        CHIPS = 0,
        GOLD = 1,
    }
}
