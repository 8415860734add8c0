/*
 * Notification lifecycle: active, finished, or waiting to finish.
 */
namespace CalbeVio.Network.Notification
{
    public enum NotificationStates
    {
        Active,
        Finished,
        WaitingToFinish
    }
}
