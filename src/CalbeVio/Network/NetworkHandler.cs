/*
 * Central access point for server requests and for the two handlers that track remote settings and
 * notifications. Settings arrive either through the Settings field being set before Start, or
 * through RegisterSettings, which NetworkSettings.Init calls. Registration builds the
 * ExternalSettingsHandler and NotificationHandler from the configurations inside those settings.
 * Each Execute method wraps one request type around the current Settings, sends it with the
 * caller's callback, and returns it as ICancellableRequest so the caller can cancel it. Pause
 * events go on to the notification handler, which therefore has to exist by then.
 */
using CalbeVio.Billing;
using CalbeVio.Logging;
using CalbeVio.Network.Notification;
using CalbeVio.Network.Request;
using CalbeVio.Singleton;
using System;
using UnityEngine;

namespace CalbeVio.Network
{
    public class NetworkHandler : Singleton<NetworkHandler>
    {
        /// <summary>
        /// Holds the settings every request is built from; if it is non-null when Start runs, it is
        /// registered there.
        /// </summary>
        protected NetworkSettings Settings;

        public NotificationHandler NotificationHandler { get; protected set; }

        public ExternalSettingsHandler ExternalSettingsHandler { get; protected set; }

        /// <summary>
        /// Logs first, then registers any Settings already present. If Settings is still null,
        /// nothing is created until RegisterSettings is called.
        /// </summary>
        private void Start()
        {
            InitOnStart();

            if (null != Settings)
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

        /// <summary>
        /// Each call replaces Settings, which later requests use. The handlers, though, are created
        /// only on the first call, from that call's configurations; later settings never reach
        /// handlers that already exist.
        /// </summary>
        public void RegisterSettings(NetworkSettings settings)
        {
            if (Logging.Logging.IsDebugging)
            {
                Logging.Logging.Info(this, "RegisterSettings");
            }

            Settings = settings;

            if (null == ExternalSettingsHandler)
            {
                ExternalSettingsHandler = new ExternalSettingsHandler(this, Settings.ExternalSettingsConfiguration);
            }

            if (null == NotificationHandler)
            {
                NotificationHandler = new NotificationHandler(this, Settings.NotificationConfiguration);
            }
        }

        /// <summary>
        /// Every Execute method follows the same sequence: construct with the current Settings,
        /// send at once, and return the request so it can be cancelled while pending.
        /// </summary>
        public ICancellableRequest ExecuteTimeRequest(Action<TimeRequest.Response> callback)
        {
            TimeRequest request = new TimeRequest(Settings);
            request.Send(callback);
            return request;
        }

        public ICancellableRequest ExecuteRestoreRequest(Action<RestoreRequest.Response> callback, string userId)
        {
            RestoreRequest request = new RestoreRequest(Settings, userId);
            request.Send(callback);
            return request;
        }

        public ICancellableRequest ExecuteBackupRequest(Action<BackupRequest.Response> callback, string userId, byte[] data)
        {
            BackupRequest request = new BackupRequest(Settings, userId, data);
            request.Send(callback);
            return request;
        }

        /// <summary>
        /// sandbox defaults to false and is passed unchanged to the verification request.
        /// </summary>
        public ICancellableRequest ExecuteIAPVerificationRequest(Action<IAPVerificationRequest.Response> callback,
            BillingSystems billingSystem, string transactionId, string responseFromBillingSystem, bool sandbox = false)
        {
            IAPVerificationRequest request = new IAPVerificationRequest(Settings, billingSystem, transactionId, responseFromBillingSystem, sandbox);
            request.Send(callback);
            return request;
        }

        public ICancellableRequest ExecuteExternalSettingRequest(Action<ExternalSettingRequest.Response> callback, string setting)
        {
            ExternalSettingRequest request = new ExternalSettingRequest(Settings, setting);
            request.Send(callback);
            return request;
        }

        public ICancellableRequest ExecuteExternalSettingsRequest(Action<ExternalSettingsRequest.Response> callback, string[] settings)
        {
            ExternalSettingsRequest request = new ExternalSettingsRequest(Settings, settings);
            request.Send(callback);
            return request;
        }

        public ICancellableRequest ExecuteNotificationsSettingsRequest(Action<NotificationsRequest.Response> callback, string[] excludes)
        {
            NotificationsRequest request = new NotificationsRequest(Settings, excludes);
            request.Send(callback);
            return request;
        }

        /// <summary>
        /// Reports only that Unity sees some network as available, not that the server can be
        /// reached.
        /// </summary>
        public bool IsNetworkReachable()
        {
            return Application.internetReachability != NetworkReachability.NotReachable;
        }

        public ExternalSettingsHandler GetExternalSettings()
        {
            return ExternalSettingsHandler;
        }

        public NotificationHandler GetNotifications()
        {
            if (Logging.Logging.IsDebugging)
            {
                Logging.Logging.Info(this, "GetNotifications: " + NotificationHandler);
            }

            return NotificationHandler;
        }

        /// <summary>
        /// Forwards the pause flag through GetNotifications, so it relies on RegisterSettings
        /// having already created the notification handler.
        /// </summary>
        private void OnApplicationPause(bool pauseStatus)
        {
            if (Logging.Logging.IsDebugging)
            {
                Logging.Logging.Info(this, "OnApplicationPause: " + pauseStatus);
            }

            GetNotifications().OnApplicationPause(pauseStatus);
        }
    }   
}
