namespace CalbeVio.Analytics
{
    using CalbeVio.Logging;
    using CalbeVio.Singleton;

    /// <summary>
    /// The analytics settings.
    /// </summary>
    public class AnalyticsSettings
    {
        /// <summary>
        /// Is initialized.
        /// </summary>
        protected bool Initialized;

        /// <summary>
        /// Initializes a new instance of the <see cref="CalbeVio.Analytics.AnalyticsSettings"/> class.
        /// </summary>
        /// <param name="trackingCode">Tracking code.</param>
        /// <param name="logUnityExceptions">If set to <c>true</c> log unity exceptions.</param>
        /// <param name="minutesToCountAsNewSession">Minutes to count as new session.</param>
        /// <param name="dispatchPeriod">The dispatch period.</param>
        /// <param name="sampleFrequency">The sample frequency.</param>
        /// <param name="anonymizeIP">If set to <c>true</c> sets the anonimation of ip.</param>
        /// <param name="dryRun">If set to <c>true</c> sets the dry run.</param>
        /// <param name="sessionTimeout">The session timeout for events.</param>
        public AnalyticsSettings(string trackingCode, bool logUnityExceptions = true, int minutesToCountAsNewSession = 15, int dispatchPeriod = 5, int sampleFrequency = 100, bool anonymizeIP = false, bool dryRun = false, int sessionTimeout = 1800)
        {
            // These values are only stored. The handler reads them in RegisterSettings, and
            // DispatchPeriod, SessionTimeout and SampleFrequency pass to GoogleAnalyticsV3 as they
            // are.
            if (Logging.IsDebugging)
            {
                Logging.Info(this, "ctor");;
            }

            this.TrackingCode = trackingCode;
            this.LogUnityExceptions = logUnityExceptions;
            this.DispatchPeriod = dispatchPeriod;
            this.MinutesToCountAsNewSession = minutesToCountAsNewSession;
            this.SampleFrequency = sampleFrequency;
            this.AnonymizeIP = anonymizeIP;
            this.DryRun = dryRun;
            this.SessionTimeout = sessionTimeout;
        }

        /// <summary>
        /// Gets the tracking code.
        /// </summary>
        /// <value>The tracking code.</value>
        public string TrackingCode { get; protected set; }

        /// <summary>
        /// Gets the dispatch period.
        /// </summary>
        /// <value>The dispatch period.</value>
        public int DispatchPeriod { get; protected set; }

        /// <summary>
        /// Gets the sample frequency.
        /// </summary>
        /// <value>The sample frequency.</value>
        public int SampleFrequency { get; protected set; }

        /// <summary>
        /// Gets a value indicating whether this <see cref="CalbeVio.Analytics.AnalyticsSettings"/> anonymize ip.
        /// </summary>
        /// <value><c>true</c> if anonymize ip; otherwise, <c>false</c>.</value>
        public bool AnonymizeIP { get; protected set; }

        /// <summary>
        /// Gets a value indicating whether this <see cref="CalbeVio.Analytics.AnalyticsSettings"/> dry run.
        /// </summary>
        /// <value><c>true</c> if dry run; otherwise, <c>false</c>.</value>
        public bool DryRun { get; protected set; }

        /// <summary>
        /// Gets the session timeout in seconds.
        /// </summary>
        /// <value>The session timeout.</value>
        public int SessionTimeout { get; protected set; }

        /// <summary>
        /// Gets the minutes to count as new session.
        /// </summary>
        /// <value>The minutes to count as new session.</value>
        public int MinutesToCountAsNewSession { get; protected set; }

        /// <summary>
        /// Gets a value indicating whether this <see cref="CalbeVio.Analytics.AnalyticsSettings"/> log unity exceptions.
        /// </summary>
        /// <value><c>true</c> if log unity exceptions; otherwise, <c>false</c>.</value>
        public bool LogUnityExceptions { get; protected set; }

        /// <summary>
        /// Registers this settings instance with the analytics handler once.
        /// </summary>
        public void Init()
        {
            // The flag stops a second registration, which would add the exception log handler
            // again and send another session start.
            if (Initialized == false)
            {
                Initialized = true;
                this.GetAnalytics().RegisterSettings(this);
            }
        }

        /// <summary>
        /// Gets the analytics handler.
        /// </summary>
        /// <returns>The analytics handler.</returns>
        public AnalyticsHandler GetAnalytics()
        {
            // Reaching Instance may create the handler, so calling Init is enough to set up
            // analytics.
            return Singleton<AnalyticsHandler>.Instance;
        }
    }
}
