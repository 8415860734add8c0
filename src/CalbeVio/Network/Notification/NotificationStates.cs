/*
 * Lifecycle of a persisted notification; only Active entries are offered for display.
 */
namespace CalbeVio.Network.Notification
{
    public enum NotificationStates
    {
        Active,
        WaitingToFinish,
        Finished
    }
}
