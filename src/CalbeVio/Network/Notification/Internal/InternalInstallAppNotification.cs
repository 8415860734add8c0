/*
 * Notification that asks the user to install another app, with a picture and a reward value. A
 * positive reaction moves the client state to WaitingToFinish and opens the install dialog for
 * AppId. From then on, HandleWaitingState checks for the app under
 * AppIdForAndroidAndUrlSchemeForIOS: it ends the notification as Positive once the app is found,
 * or as Negative once 24 hours have passed since LastShownPositive. Before showing,
 * UpdateAndDetermineIfShouldBeShown drops the notification if the app is already installed.
 */
using CalbeVio.Network.Notification.External;
using CalbeVio.Network.Notification.Internal;
using CalbeVio.ForeignApp;
using CalbeVio.Logging;
using UnityEngine;

namespace CalbeVio.Network.Notification.Internal
{
    public class InternalInstallAppNotification : InternalNotificationWithPictureBase, InstallAppNotification
    {
        /// <summary>
        /// 86400 seconds, i.e. a 24-hour wait from the last positive showing before giving up.
        /// </summary>
        private const long TIME_TO_WAIT_FOR_INSTALL_IN_SECONDS = 86400L; //24h

        public InternalInstallAppNotification(string json, string key, string text, string urlPicture, string appId, string appIdForAndroidAndUrlSchemeForIOS, int reward, string title = DefaultTitle, string predecessorFinishedKey = DefaultPredecessorFinishedKey, int frequencyInSeconds = DefaultFrequencyInSeconds, int totalShowsPositive = DefaultTotalShowsPositive,
            int totalShowsNegative = DefaultTotalShowsNegative, int totalShowsNeutral = DefaultTotalShowsNeutral)
            : base(NotificationTypes.InstallApp, json, key, urlPicture, title, predecessorFinishedKey, frequencyInSeconds, totalShowsPositive, totalShowsNegative, totalShowsNeutral)
        {
            if (Logging.Logging.IsDebugging)
            {
                // Debug only: prints the argument and the stored value side by side.
                Logging.Logging.Log(this, "InstallAppNotification: " + totalShowsNegative + "/" + TotalShowsNegative);
            }
            Text = text;
            AppId = appId;
            AppIdForAndroidAndUrlSchemeForIOS = appIdForAndroidAndUrlSchemeForIOS;
            Reward = reward;
        }

        public string Text { get; protected set; }

        public string AppId { get; protected set; }

        public int Reward { get; protected set; }

        public string AppIdForAndroidAndUrlSchemeForIOS { get; protected set; }

        public override string ToString()
        {
            return typeof(InternalInstallAppNotification) + ": " + Text + "/" + UrlPicture + "/" + AppId + "/" + Reward + "//" + base.ToString();
        }

        public override void WasHandledPositive(NotificationClientState clientState)
        {
            // The state is set before the dialog opens, so the wait begins whatever happens in the
            // dialog.
            clientState.UpdateState(NotificationStates.WaitingToFinish);
            ForeignAppHelper.ShowAppInstallDialogForApp(AppId);
        }

        /// <summary>
        /// Returns true when the waiting ended in this call, and false while it is still waiting.
        /// </summary>
        public override bool HandleWaitingState(NotificationClientState clientState, NotificationConfiguration notificationConfiguration)
        {
            if (ForeignAppHelper.IsAppInstalled(AppIdForAndroidAndUrlSchemeForIOS))
            {
                // The callback runs before the state changes, so it sees the client state before
                // it is Finished.
                notificationConfiguration.InvokeNotificationEnteredFinishedState(clientState, NotificationFinishedStates.Positive);
                clientState.UpdateState(NotificationStates.Finished);
                return true;
            }
            else
            {
                long currentTicks = System.DateTime.UtcNow.Ticks;
                // One tick is 100 ns, so 86400 s times 10,000,000 gives 864,000,000,000,000 ticks,
                // which fits in a long.
                long timeToWaitTicks = TIME_TO_WAIT_FOR_INSTALL_IN_SECONDS*10000000; //Seconds in Ticks umrechnen
                // LastShownPositive is added to ticks and compared with UtcNow ticks, so it is
                // read as UTC ticks. For example, a positive reaction at tick T times out once now
                // passes T plus 864,000,000,000,000.
                long lastShownPositiveDateTicks = clientState.LastShownPositive + timeToWaitTicks;
                bool isTimeout = currentTicks > lastShownPositiveDateTicks;
                if (isTimeout)
                {
                    notificationConfiguration.InvokeNotificationEnteredFinishedState(clientState, NotificationFinishedStates.Negative);
                    clientState.UpdateState(NotificationStates.Finished);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Only delegates to the base, which starts the picture download.
        /// </summary>
        public override void Prepare(MonoBehaviour monoBehaviour)
        {
            base.Prepare(monoBehaviour);
        }

        /// <summary>
        /// An app found already installed is marked Finished directly, without raising the finish
        /// callback, and the notification isn't shown.
        /// </summary>
        public override bool UpdateAndDetermineIfShouldBeShown(NotificationClientState clientState)
        {
            bool isInstalled = ForeignAppHelper.IsAppInstalled(AppIdForAndroidAndUrlSchemeForIOS);
            if (isInstalled)
            {
                clientState.UpdateState(NotificationStates.Finished);
            }

            return !isInstalled;
        }
    }
}
