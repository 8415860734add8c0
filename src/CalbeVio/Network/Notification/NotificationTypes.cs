/*
 * Notification kinds read from the JSON "type" field; Unknown marks unrecognised input.
 */
namespace CalbeVio.Network.Notification
{
    public enum NotificationTypes
    {
        Unknown = -1,
        Text = 0,
        TextAction = 1,
        TextPictureAction = 2,
        IAPDiscount = 3,
        InstallApp = 4
    }
}
