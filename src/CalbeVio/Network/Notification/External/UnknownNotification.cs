namespace CalbeVio.Network.Notification.External
{
	/// <summary>
	/// A notification of a type this version does not know; only the base members.
	/// </summary>
	public interface UnknownNotification : NotificationBase
	{
	}
}
