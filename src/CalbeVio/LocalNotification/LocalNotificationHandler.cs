/*
 * Singleton component that schedules notifications through an Android Java helper. When the app is
 * paused or quits, it asks the registered settings for notifications and schedules each one whose
 * fire time is still ahead. When the app resumes, it removes every scheduled notification from the
 * helper. Settings arrive through RegisterSettings, normally called from
 * LocalNotificationSettings.Init.
 */
using CalbeVio.Infrastructure;
using CalbeVio.Logging;
using CalbeVio.Singleton;
using CalbeVio.Target;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace CalbeVio.LocalNotification
{
    public class LocalNotificationHandler : Singleton<LocalNotificationHandler>
    {
        protected LocalNotificationSettings Settings;
        /// <summary>
        /// Resource name handed to the Java helper as the notification icon.
        /// </summary>
        private string ANDROID_ICON_RESOURCE = "notificationicon";
                
        private void Start()
        {
            // If settings were registered before Start, they are registered again here.
            InitOnStart();
            if (Settings != null)
            {
                RegisterSettings(Settings);
            }
        }

        protected void InitOnStart()
        {
            if (Logging.Logging.IsDebugging)
            {
                Logging.Logging.Info(this, "InitOnStart");
            }
        }

        public void RegisterSettings(LocalNotificationSettings settings)
        {
            if (Logging.Logging.IsDebugging)
            {
                Logging.Logging.Info(this, "RegisterSettings");
            }

            Settings = settings;

            if (Settings.UsesLocalNotifications())
            {
            }
        }

        private void AddNotifications()
        {
            var localNotification = Settings.InvokeGetLocalNotifications();
            // A null array (no delegate) and an empty array both skip the native calls.
            if ((localNotification != null) && (localNotification.Length > 0))
            {
                AddNotifications(localNotification);
            }
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            // Going to the background schedules the notifications, and coming back clears them
            // all.
            if (pauseStatus)
            {
                AddNotifications();
            }
            else 
            {
                RemoveAllNotifications();
            }
        }

        private void OnApplicationQuit()
        {
            AddNotifications();
        }

        private void RemoveAllNotifications()
        {
            if (Logging.Logging.IsDebugging)
            {
                Logging.Logging.Log(this, "RemoveAllNotifications");
            }
            var activity = NativeCodeHelper.GetActivity();
            var notfications = new AndroidJavaClass("com.calbevio.android.unity.additionalcode.NotificationHelper");
            notfications.CallStatic("removeAllNotifications", activity);
        }

        private void AddNotifications(LocalNotification[] localNotifications)
        {
            if (Logging.Logging.IsDebugging)
            {
                Logging.Logging.Log(this, "AddNotifications: " + localNotifications.Length);
            }
            var activity = NativeCodeHelper.GetActivity();
            var notfications = new AndroidJavaClass("com.calbevio.android.unity.additionalcode.NotificationHelper");
            foreach (var localNotification in localNotifications)
            {
                // Seconds from now until FireTime in UTC, rounded; for example, 89.6 s becomes 90.
                // Times in the past, or less than half a second ahead, give zero or less and are
                // skipped. ToUniversalTime treats a DateTime of unspecified kind as local time.
                long timeframeInSeconds = (long) Math.Round(localNotification.FireTime.ToUniversalTime().Subtract(DateTime.UtcNow).TotalSeconds);
                if (timeframeInSeconds > 0)
                {
                    notfications.CallStatic("makeNotification", activity,
                        timeframeInSeconds, ANDROID_ICON_RESOURCE, localNotification.Title, localNotification.Message);
                }
            }
        }
    }
}
