/*
 * Notification with a picture, a text and an action Url.
 */
namespace CalbeVio.Network.Notification.External
{
	public interface TextPictureActionNotification : NotificationBase, NotificationWithPicture
	{
		string Text { get; }
		string UrlAction { get; }
	}
}
