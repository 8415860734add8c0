/*
 * Wraps an optional delegate that builds the notifications to schedule; whether that delegate is
 * present is what UsesLocalNotifications reports. Init registers these settings once with the
 * LocalNotificationHandler singleton, which calls InvokeGetLocalNotifications when the app pauses
 * or quits.
 */
using CalbeVio.Logging;
using CalbeVio.Singleton;
using UnityEngine;

namespace CalbeVio.LocalNotification
{
    public class LocalNotificationSettings
    {
        protected bool Initialized;

        public LocalNotificationSettings(OnGetLocalNotificationsDelegate onGetLocalNotifications = null)
        {
            if (Logging.Logging.IsDebugging)
            {
                Logging.Logging.Info(this, "ctor");
            }

            this.OnGetLocalNotifications = onGetLocalNotifications;
        }

        protected OnGetLocalNotificationsDelegate OnGetLocalNotifications { get; set; }

        public LocalNotification[] InvokeGetLocalNotifications()
        {
            // Without a delegate the result is null, which the handler treats like an empty list.
            if (OnGetLocalNotifications != null)
            {
                return OnGetLocalNotifications();
            }
            return null;
        }

        public bool UsesLocalNotifications()
        {
            return OnGetLocalNotifications != null;
        }

        public void Init()
        {
            if (!Initialized)
            {
                Initialized = true;
                GetNotification().RegisterSettings(this);
            }
        }

        public LocalNotificationHandler GetNotification()
        {
            return Singleton<LocalNotificationHandler>.Instance;
        }
    }
}
