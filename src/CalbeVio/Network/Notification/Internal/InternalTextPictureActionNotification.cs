/*
 * Notification of type TextPictureAction that combines a text, an action URL and a picture. The
 * picture base downloads the image on Prepare and holds the notification back from showing until
 * it arrives.
 */
using CalbeVio.Network.Notification.External;
using CalbeVio.Network.Notification.Internal;
using CalbeVio.Logging;

namespace CalbeVio.Network.Notification.Internal
{
    public class InternalTextPictureActionNotification : InternalNotificationWithPictureBase, NotificationBase, NotificationWithPicture, TextPictureActionNotification
    {
        /// <summary>
        /// urlPicture goes to the base for downloading, while urlAction is only stored here; the
        /// two are separate addresses.
        /// </summary>
        public InternalTextPictureActionNotification(string json, string key, string text, string urlAction, string urlPicture, string title = DefaultTitle, string predecessorFinishedKey = DefaultPredecessorFinishedKey, int frequencyInSeconds = DefaultFrequencyInSeconds, int totalShowsPositive = DefaultTotalShowsPositive,
            int totalShowsNegative = DefaultTotalShowsNegative, int totalShowsNeutral = DefaultTotalShowsNeutral)
            : base(NotificationTypes.TextPictureAction, json, key, urlPicture, title, predecessorFinishedKey, frequencyInSeconds, totalShowsPositive, totalShowsNegative, totalShowsNeutral)
        {
            Text = text;
            UrlAction = urlAction;
        }

        public string Text { get; protected set; }

        public string UrlAction { get; protected set; }

        public override string ToString()
        {
            // Lists Text, UrlPicture and UrlAction, then "//" and the picture base's own ToString,
            // so UrlPicture appears twice.
            return typeof(InternalTextPictureActionNotification) + ": " + Text + "/" + UrlPicture + "/" + UrlAction + "//" + base.ToString();
        }
    }
}
