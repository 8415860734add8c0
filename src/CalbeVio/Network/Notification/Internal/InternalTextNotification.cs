/*
 * The plainest notification kind: type Text, one text field, and all the default behaviour of
 * InternalNotificationBase, so it is always ready and always showable.
 */
using CalbeVio.Network.Notification.External;
using CalbeVio.Network.Notification.Internal;
using CalbeVio.Logging;

namespace CalbeVio.Network.Notification.Internal
{
    public class InternalTextNotification : InternalNotificationBase, NotificationBase, TextNotification
    {
        public InternalTextNotification(string json, string key, string text, string title = DefaultTitle, string predecessorFinishedKey = DefaultPredecessorFinishedKey, int frequencyInSeconds = DefaultFrequencyInSeconds, int totalShowsPositive = DefaultTotalShowsPositive,
            int totalShowsNegative = DefaultTotalShowsNegative, int totalShowsNeutral = DefaultTotalShowsNeutral)
            : base(json, NotificationTypes.Text, key, title, predecessorFinishedKey, frequencyInSeconds, totalShowsPositive, totalShowsNegative, totalShowsNeutral)
        {
            // Stored as given, so a null text stays null.
            Text = text;
        }

        public string Text { get; protected set; }

        public override string ToString()
        {
            // Full type name, the text, then "//" and the base fields.
            return typeof(InternalTextNotification) + ": " + Text + "//" + base.ToString();
        }
    }
}
