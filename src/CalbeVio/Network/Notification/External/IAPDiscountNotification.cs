/*
 * Discount notification that adds a Text string to NotificationBase.
 */
namespace CalbeVio.Network.Notification.External
{
	public interface IAPDiscountNotification : NotificationBase
	{
		string Text { get; }
	}
}
