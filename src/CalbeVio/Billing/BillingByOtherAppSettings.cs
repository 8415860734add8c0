namespace CalbeVio.Billing
{
    using CalbeVio.Target;

    /// <summary>
    /// Billing by other app settings.
    /// </summary>
    public class BillingByOtherAppSettings
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CalbeVio.Billing.BillingByOtherAppSettings"/> class.
        /// </summary>
        public BillingByOtherAppSettings()
        {
        }

        /// <summary>
        /// Gets or sets the store AppStore Connect link.
        /// </summary>
        /// <value>The store link tvos.</value>
        public string StoreLinkTVOS { get; set; }

        /// <summary>
        /// Gets or sets the app identifier for iOS, iPadOS
        /// </summary>
        /// <value>The app identifier iOS.</value>
        public string AppIdIOS { get; set; }
        
        /// <summary>
        /// Gets or sets the app identifier.
        /// </summary>
        /// <value>The app identifier amazon.</value>
        public string AppIdAmazon { get; set; }
        
        /// <summary>
        /// Gets or sets the app identifier.
        /// </summary>
        /// <value>The app identifier google play.</value>
        public string AppIdGooglePlay { get; set; }

        /// <summary>
        /// Gets the app id or store link given the build target.
        /// </summary>
        /// <returns>The app identifier or store link.</returns>
        public string GetAppIdOrStoreLink()
        {
            // Checks run in order and the first match wins, so a target that matches several
            // stores gets the Google Play value.
            if (BuildTarget.IsAndroidGooglePlay(false))
            {
                return AppIdGooglePlay;
            }

            if (BuildTarget.IsAndroidAmazon(false))
            {
                return AppIdAmazon;
            }

            if (BuildTarget.IsIOS(false))
            {
                return AppIdIOS;
            }

            // tvOS returns a store link rather than an app id, so callers must handle both forms.
            if (BuildTarget.IsTVOS(false))
            {
                return StoreLinkTVOS;
            }

            // Other targets get an empty string. Properties that were never set return null.
            return string.Empty;
        }
    }
}
