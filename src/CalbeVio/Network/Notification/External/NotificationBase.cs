/*
 * Root contract that every External notification interface extends, giving its NotificationTypes
 * value and a title.
 */
using CalbeVio.Network;
using CalbeVio.Network.Notification;
using CalbeVio.Network.Request;

namespace CalbeVio.Network.Notification.External
{
	public interface NotificationBase
	{
		NotificationTypes NotificationType { get; }

		string Title { get; }
	}
}
