

/*
 * Names four reasons for removal from SNG waiting, numbered 0 to 3; zero is CANCELLED.
 */
namespace TeenPatti.Table
{
    public enum SngRemovedFromWaitingReason
    {
        CANCELLED = 0,
        NOT_ENOUGH_GOLD_CHIPS = 1,
        SERVER_RESTART = 2,
        ERROR = 3,
    }
}
