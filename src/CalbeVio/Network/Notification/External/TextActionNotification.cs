/*
 * Notification that adds a text and a Url.
 */
namespace CalbeVio.Network.Notification.External
{
	public interface TextActionNotification : NotificationBase
	{
		string Text { get; }
		string Url { get; }
	}
}
