/*
 * Notification for an unrecognised type; it keeps only its raw JSON and an optional key, with all
 * InternalNotificationBase defaults.
 */
using CalbeVio.Network.Notification.External;
using CalbeVio.Network.Notification.Internal;
using CalbeVio.Logging;

namespace CalbeVio.Network.Notification.Internal
{
    public class InternalUnknownNotification : InternalNotificationBase, NotificationBase, UnknownNotification
    {
        /// <summary>
        /// A null key becomes an empty string in the base.
        /// </summary>
        public InternalUnknownNotification(string json, string key = null) : base(json, NotificationTypes.Unknown, key)
        {
        }

        public override string ToString()
        {
            return typeof(InternalUnknownNotification) + ": " + base.ToString();
        }
    }
}
