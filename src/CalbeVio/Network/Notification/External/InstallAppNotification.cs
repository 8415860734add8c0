/*
 * App install notification with a picture, a text and an int reward.
 */
namespace CalbeVio.Network.Notification.External
{
	public interface InstallAppNotification: NotificationBase, NotificationWithPicture
	{
		string Text { get; }
		int Reward { get; }
	}
}
