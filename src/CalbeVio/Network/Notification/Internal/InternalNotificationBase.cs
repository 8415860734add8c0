/*
 * Shared data and default behaviour for all notification kinds. The constructors store the fields
 * received with the notification and replace null strings with empty ones. The virtual methods are
 * the hooks for the show cycle: preparation, readiness, the pre-show check, the three reactions,
 * and handling of the waiting state. By default a notification is always ready and always
 * showable, never leaves the waiting state, and ignores every reaction; subclasses override only
 * what they need.
 */
using CalbeVio.Network.Notification.External;
using CalbeVio.Network.Notification.Internal;
using CalbeVio.Logging;
using UnityEngine;

namespace CalbeVio.Network.Notification.Internal
{
    public abstract class InternalNotificationBase : NotificationBase
    {
        /// <summary>
        /// Title and predecessor key default to null, which the constructor turns into an empty
        /// string.
        /// </summary>
        public const string DefaultTitle = null;
        public const string DefaultPredecessorFinishedKey = null;
        /// <summary>
        /// Frequency defaults to -1, and each reaction limit defaults to 1.
        /// </summary>
        public const int DefaultFrequencyInSeconds = -1;
        public const int DefaultTotalShowsPositive = 1;
        public const int DefaultTotalShowsNegative = 1;
        public const int DefaultTotalShowsNeutral = 1;

        /// <summary>
        /// Builds an Unknown notification with an empty key and every other default.
        /// </summary>
        protected InternalNotificationBase(string json) : this(json, NotificationTypes.Unknown, null, DefaultTitle, DefaultPredecessorFinishedKey, DefaultFrequencyInSeconds, DefaultTotalShowsPositive, DefaultTotalShowsNegative, DefaultTotalShowsNeutral)
        {
        }

        protected InternalNotificationBase(string json, NotificationTypes notificationType, string key, string title = DefaultTitle, string predecessorFinishedKey = DefaultPredecessorFinishedKey, int frequencyInSeconds = DefaultFrequencyInSeconds, int totalShowsPositive = DefaultTotalShowsPositive,
            int totalShowsNegative = DefaultTotalShowsNegative, int totalShowsNeutral = DefaultTotalShowsNeutral)
        {
            // JSON, Title, PredecessorFinishedKey and Key are never null after construction. The
            // int fields are stored unchecked, so negative values pass through.
            JSON = json ?? string.Empty;
            NotificationType = notificationType;
            Title = title ?? string.Empty;
            FrequencyInSeconds = frequencyInSeconds;
            TotalShowsPositive = totalShowsPositive;
            TotalShowsNegative = totalShowsNegative;
            TotalShowsNeutral = totalShowsNeutral;
            PredecessorFinishedKey = predecessorFinishedKey ?? string.Empty;
            Key = key ?? string.Empty;
        }

        public string JSON { get; protected set; }

        public NotificationTypes NotificationType { get; protected set; }

        public string Title { get; protected set; }

        public int FrequencyInSeconds { get; protected set; }

        public int TotalShowsPositive { get; protected set; }

        public int TotalShowsNegative { get; protected set; }

        public int TotalShowsNeutral { get; protected set; }

        public string PredecessorFinishedKey { get; protected set; }

        public string Key { get; protected set; }

        public override string ToString()
        {
            // Joins the fields with '/' in a fixed order ending with the raw JSON; subclasses put
            // their own fields in front, separated by "//".
            return Title + "/" + FrequencyInSeconds
                    + "/" + TotalShowsPositive + "/" + TotalShowsNegative + "/" + TotalShowsNeutral
                    + "/" + PredecessorFinishedKey + "/" + Key
                    + "/" + JSON;
        }

        /// <summary>
        /// Returning false keeps the caller waiting; overrides return true once they have finished
        /// the notification.
        /// </summary>
        public virtual bool HandleWaitingState(NotificationClientState clientState, NotificationConfiguration notificationConfiguration)
        {
            return false;
        }

        public virtual void WasHandledPositive(NotificationClientState clientState)
        {
        }

        public virtual void WasHandledNegative(NotificationClientState clientState)
        {
        }

        public virtual void WasHandledNeutral(NotificationClientState clientState)
        {
        }

        /// <summary>
        /// Gates showing; picture notifications return false until their image has loaded.
        /// </summary>
        public virtual bool IsReadyToBeShown()
        {
            return true;
        }

        public virtual void Prepare(MonoBehaviour monoBehaviour)
        {
        }

        /// <summary>
        /// May change the client state as a side effect, as the install-app override does.
        /// </summary>
        public virtual bool UpdateAndDetermineIfShouldBeShown(NotificationClientState clientState)
        {
            return true;
        }
    }
}
