/*
 * Notification of type IAPDiscount that carries a text beside the shared fields. Its scheduling
 * and limits come from the constructor arguments or the InternalNotificationBase defaults.
 */
using CalbeVio.Network.Notification.External;
using CalbeVio.Network.Notification.Internal;
using CalbeVio.ForeignApp;
using CalbeVio.Logging;
using UnityEngine;

namespace CalbeVio.Network.Notification.Internal
{
    public class InternalIAPDiscountNotification : InternalNotificationBase, IAPDiscountNotification
    {
        public InternalIAPDiscountNotification(string json, string key, string text, string title = DefaultTitle, string predecessorFinishedKey = DefaultPredecessorFinishedKey, int frequencyInSeconds = DefaultFrequencyInSeconds, int totalShowsPositive = DefaultTotalShowsPositive,
            int totalShowsNegative = DefaultTotalShowsNegative, int totalShowsNeutral = DefaultTotalShowsNeutral) : base(json, NotificationTypes.IAPDiscount, key, title, predecessorFinishedKey, frequencyInSeconds, totalShowsPositive, totalShowsNegative, totalShowsNeutral)
        {
            // Text is stored as given, so unlike the base strings, a null isn't turned into an
            // empty string.
            Text = text;
        }

        public string Text { get; protected set; }

        public override string ToString()
        {
            // typeof gives the full type name, so the output starts with the namespace-qualified
            // class name, then the text, "//" and the base fields.
            return typeof(InternalIAPDiscountNotification) + ": " + Text + "//" + base.ToString();
        }

        /// <summary>
        /// Adds no behaviour, so this type never moves its client state to WaitingToFinish the way
        /// the install-app notification does.
        /// </summary>
        public override void WasHandledPositive(NotificationClientState clientState)
        {
        }
    }
}
