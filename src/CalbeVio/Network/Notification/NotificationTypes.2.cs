/*
 * Notification kinds, matching the External interfaces, plus Unknown.
 */
namespace CalbeVio.Network.Notification
{
    public enum NotificationTypes
    {
        Unknown,
        Text,
        TextAction,
        TextPictureAction,
        IAPDiscount,
        InstallApp
    }
}
