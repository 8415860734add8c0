/*
 * Final notification outcome, either positive or negative.
 */
namespace CalbeVio.Network.Notification
{
    public enum NotificationFinishedStates
    {
        Positive,
        Negative,
    }
}
