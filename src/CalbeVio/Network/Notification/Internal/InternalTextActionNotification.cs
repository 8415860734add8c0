/*
 * Notification of type TextAction with a text and a URL for its action. It keeps every default
 * behaviour of InternalNotificationBase, so it is always ready and reactions change nothing in it.
 */
using CalbeVio.Network.Notification.External;
using CalbeVio.Network.Notification.Internal;
using CalbeVio.Logging;

namespace CalbeVio.Network.Notification.Internal
{
    public class InternalTextActionNotification : InternalNotificationBase, NotificationBase, TextActionNotification
    {
        public InternalTextActionNotification(string json, string key, string text, string url, string title = DefaultTitle, string predecessorFinishedKey = DefaultPredecessorFinishedKey, int frequencyInSeconds = DefaultFrequencyInSeconds, int totalShowsPositive = DefaultTotalShowsPositive,
            int totalShowsNegative = DefaultTotalShowsNegative, int totalShowsNeutral = DefaultTotalShowsNeutral)
            : base(json, NotificationTypes.TextAction, key, title, predecessorFinishedKey, frequencyInSeconds, totalShowsPositive, totalShowsNegative, totalShowsNeutral)
        {
            // Text and Url are stored as given, null included, unlike the base strings.
            Text = text;
            Url = url;
        }

        public string Text { get; protected set; }

        public string Url { get; protected set; }

        /// <summary>
        /// The output starts with the full type name, then Text and Url, then "//" and the base
        /// fields.
        /// </summary>
        public override string ToString()
        {
            return typeof(InternalTextActionNotification) + ": " + Text + "/" + Url + "//" + base.ToString();
        }
    }
}
