namespace CalbeVio.Analytics
{
    using System;
    using System.Collections.Generic;
    using CalbeVio.Infrastructure;
    using CalbeVio.Logging;
    using CalbeVio.Singleton;
    using UnityEngine;

    /// <summary>
    /// The analytics handler class.
    /// </summary>
    public class AnalyticsHandler : Singleton<AnalyticsHandler>
    {
        /// <summary>
        /// The analytics settings.
        /// </summary>
        protected AnalyticsSettings Settings;

        /// <summary>
        /// The analytics object.
        /// </summary>
        protected GoogleAnalyticsV3 AnalyticsObject;

        /// <summary>
        /// The pause time.
        /// </summary>
        private DateTime PauseTime = default(DateTime);

        /// <summary>
        /// The custom dimesions.
        /// </summary>
        private Dictionary<int, string> CustomDimensions = new Dictionary<int, string>();

        /// <summary>
        /// The custom metrics.
        /// </summary>
        private Dictionary<int, string> CustomMetrics = new Dictionary<int, string>();

        /// <summary>
        /// Adds the custom dimensions and metrics.
        /// </summary>
        /// <param name="builder">Builder.</param>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        private void AddCustomDimensionsAndMetrics<T>(HitBuilder<T> builder)
        {
            // Dimensions and metrics apply to the next hit only; both are cleared once copied.
            foreach (var kvp in this.CustomDimensions)
            {
                builder.SetCustomDimension(kvp.Key, kvp.Value);
            }

            this.CustomDimensions.Clear();
            // Each logging call takes all pending values, so a purchase's transaction hit takes
            // them and its item hit gets none.
            foreach (var kvp in this.CustomMetrics)
            {
                builder.SetCustomMetric(kvp.Key, kvp.Value);
            }

            this.CustomMetrics.Clear();
        }

        /// <summary>
        /// Sets the metric value to be passed to Google Analytics.
        /// </summary>
        /// <param name="metricNumber">The metric number.</param>
        /// <param name="metricValue">The metric value.</param>
        public void SetCustomMetric(int metricNumber, string metricValue)
        {
            // Setting the same number twice before a hit keeps only the last value.
            this.CustomMetrics[metricNumber] = metricValue;
        }

        /// <summary>
        /// Sets the dimension value to be passed to Google Analytics.
        /// </summary>
        /// <param name="dimensionNumber">The dimension number.</param>
        /// <param name="dimensionValue">The dimension value.</param>
        public void SetCustomDimension(int dimensionNumber, string dimensionValue)
        {
            this.CustomDimensions[dimensionNumber] = dimensionValue;
        }

        /// <summary>
        /// Start this instance.
        /// </summary>
        private void Start()
        {
            this.InitOnStart();
            if (this.Settings != null)
            {
                this.RegisterSettings(this.Settings);
            }
        }

        /// <summary>
        /// Init analytics on start.
        /// </summary>
        protected void InitOnStart()
        {
            if (Logging.IsDebugging)
            {
                Logging.Info(this, "InitOnStart");
            }

            // The component is added, then located by a global search. If another
            // GoogleAnalyticsV3 exists in the scene, that one may be picked instead.
            this.gameObject.AddComponent<GoogleAnalyticsV3>();
            this.AnalyticsObject = FindObjectOfType<GoogleAnalyticsV3>();
        }

        /// <summary>
        /// Registers the settings.
        /// </summary>
        /// <param name="settings">Settings.</param>
        public void RegisterSettings(AnalyticsSettings settings)
        {
            if (Logging.IsDebugging)
            {
                Logging.Info(this, "RegisterSettings");
            }

            this.Settings = settings;
            // Before Start, AnalyticsObject is null, so only the settings are stored. Start calls
            // this again to apply them.
            if (this.AnalyticsObject != null)
            {
                this.AnalyticsObject.androidTrackingCode = this.Settings.TrackingCode;
                this.AnalyticsObject.IOSTrackingCode = this.Settings.TrackingCode;
                this.AnalyticsObject.otherTrackingCode = this.Settings.TrackingCode;
                this.AnalyticsObject.dispatchPeriod = this.Settings.DispatchPeriod;
                this.AnalyticsObject.sampleFrequency = this.Settings.SampleFrequency;
                this.AnalyticsObject.anonymizeIP = this.Settings.AnonymizeIP;
                this.AnalyticsObject.dryRun = this.Settings.DryRun;
                this.AnalyticsObject.sessionTimeout = this.Settings.SessionTimeout;
                this.AnalyticsObject.productName = NativeCodeHelper.GetProductName();
                this.AnalyticsObject.bundleIdentifier = NativeCodeHelper.GetBundleIdentifier();
                this.AnalyticsObject.bundleVersion = NativeCodeHelper.GetBundleVersion();
                if (Logging.IsDebugging)
                {
                    Logging.Log(this, "RegisterSettings. App Info: " + AnalyticsObject.productName + "/" + AnalyticsObject.bundleIdentifier + "/" + AnalyticsObject.bundleVersion);
                }
                this.AnalyticsObject.logLevel = Logging.IsDebugging ? GoogleAnalyticsV3.DebugMode.VERBOSE : GoogleAnalyticsV3.DebugMode.WARNING;
                if (this.Settings.LogUnityExceptions)
                {
                    // This handler is added each time this method runs with an object present.
                    // Calling it twice makes every log reach HandleLog twice.
                    Application.logMessageReceived += this.HandleLog;
                }

                // A "start" screen view is sent each time settings are applied while the object
                // exists.
                this.LogSessionStart(true);
            }
        }

        /// <summary>
        /// Cleans up on destroy
        /// </summary>
        public override void OnDestroy()
        {
            // Removed only under the same flag that added it.
            if (this.Settings != null && this.Settings.LogUnityExceptions)
            {
                Application.logMessageReceived -= this.HandleLog;
            }

            if (this.AnalyticsObject != null)
            {
                this.AnalyticsObject.Dispose();
            }

            base.OnDestroy();
        }

        /// <summary>
        /// Handles logs in Unity.
        /// </summary>
        /// <param name="logString">Log string.</param>
        /// <param name="stackTrace">Stack trace.</param>
        /// <param name="type">Type.</param>
        private void HandleLog(string logString, string stackTrace, LogType type)
        {
            // Errors are swallowed so that logging a failure cannot raise a new log entry and loop
            // back here.
            try
            {
                if (type == LogType.Exception || type == LogType.Error)
                {
                    this.LogException(type + ": " + logString + " -> " + stackTrace, false);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Logs the screen view.
        /// </summary>
        /// <param name="screenName">Screen name.</param>
        public void LogScreenView(string screenName)
        {
            if (this.AnalyticsObject != null)
            {
                var hit = new AppViewHitBuilder().SetScreenName(screenName);
                this.AddCustomDimensionsAndMetrics(hit);
                this.AnalyticsObject.LogScreen(hit);
            }
        }

        /// <summary>
        /// Logs the event.
        /// </summary>
        /// <param name="category">Category.</param>
        /// <param name="action">Action.</param>
        /// <param name="label">Label.</param>
        /// <param name="value">Value.</param>
        public void LogEvent(string category, string action, string label, long value = 0)
        {
            if (this.AnalyticsObject != null)
            {
                var hit = new EventHitBuilder().SetEventCategory(category).SetEventAction(action).SetEventLabel(label).SetEventValue(value);
                this.AddCustomDimensionsAndMetrics(hit);
                this.AnalyticsObject.LogEvent(hit);
            }
        }

        /// <summary>
        /// Logs the timing.
        /// </summary>
        /// <param name="category">Category.</param>
        /// <param name="name">Name.</param>
        /// <param name="label">Label.</param>
        /// <param name="intervalInMillis">Interval in milliseconds.</param>
        public void LogTiming(string category, string name, string label, long intervalInMillis)
        {
            if (this.AnalyticsObject != null)
            {
                var hit = new TimingHitBuilder().SetTimingCategory(category).SetTimingInterval(intervalInMillis).SetTimingName(name).SetTimingLabel(label);
                this.AddCustomDimensionsAndMetrics(hit);
                this.AnalyticsObject.LogTiming(hit);
            }
        }

        /// <summary>
        /// Logs the social.
        /// </summary>
        /// <param name="network">Network.</param>
        /// <param name="action">Action.</param>
        /// <param name="target">Target.</param>
        public void LogSocial(string network, string action, string target = null)
        {
            if (this.AnalyticsObject != null)
            {
                var hit = new SocialHitBuilder().SetSocialNetwork(network).SetSocialAction(action).SetSocialTarget(target);
                this.AddCustomDimensionsAndMetrics(hit);
                this.AnalyticsObject.LogSocial(hit);
            }
        }

        /// <summary>
        /// Logs the exception.
        /// </summary>
        /// <param name="description">Description.</param>
        /// <param name="fatal">If set to <c>true</c> fatal.</param>
        public void LogException(string description, bool fatal)
        {
            if (this.AnalyticsObject != null)
            {
                var hit = new ExceptionHitBuilder().SetExceptionDescription(description).SetFatal(fatal);
                this.AddCustomDimensionsAndMetrics(hit);
                this.AnalyticsObject.LogException(hit);

                // Each exception is also sent as an event: the description is the action, the
                // label is "True" or "False", and the value is 0.
                this.LogEvent("exception", description, fatal ? bool.TrueString : bool.FalseString, 0);
            }
        }

        /// <summary>
        /// Logs the in app purchase via analytics events.
        /// </summary>
        /// <param name="transactionId">Transaction identifier.</param>
        /// <param name="item">Item.</param>
        /// <param name="itemIdentifier">Item identifier.</param>
        public void LogInAppPurchase(string transactionId, string item, string itemIdentifier)
        {
            if (this.AnalyticsObject != null)
            {
                var hitTransaction = new TransactionHitBuilder().SetTransactionID(transactionId).SetAffiliation("In App Purchase");
                this.AddCustomDimensionsAndMetrics(hitTransaction);
                this.AnalyticsObject.LogTransaction(hitTransaction);

                // The price is fixed at 0 and the quantity at 1, so these hits carry no revenue.
                var hitItem = new ItemHitBuilder().SetTransactionID(transactionId).SetQuantity(1).SetPrice(0).SetName(item).SetSKU(itemIdentifier);
                this.AddCustomDimensionsAndMetrics(hitItem);
                this.AnalyticsObject.LogItem(hitItem);
            }
        }

        /// <summary>
        /// Logs the session start.
        /// </summary>
        /// <param name="fresh">If set to <c>true</c> fresh.</param>
        private void LogSessionStart(bool fresh)
        {
            if (this.AnalyticsObject != null)
            {
                this.AnalyticsObject.StartSession();
                this.LogScreenView(fresh ? "start" : "restart");
            }
        }

        /// <summary>
        /// Raises the application pause event. We will fire a start or a continuation event.
        /// </summary>
        /// <param name="pauseStatus">Pause status.</param>
        private void OnApplicationPause(bool pauseStatus)
        {
            if (pauseStatus)
            {
                PauseTime = DateTime.UtcNow;
            }
            else
            {
                // PauseTime starts at DateTime.MinValue, so a resume without a pause first always
                // counts as a new session. With the default of 15, a 20 minute pause logs
                // "restart".
                if (this.Settings != null && DateTime.UtcNow.Subtract(PauseTime).TotalMinutes >= this.Settings.MinutesToCountAsNewSession)
                {
                    this.LogSessionStart(false);
                }
            }
        }
    }
}
