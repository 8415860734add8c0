namespace CalbeVio.Billing
{
    using CalbeVio.Singleton;
    using System.Collections.Generic;

    /// <summary>
    /// Amazon billing settings.
    /// </summary>
    public class AmazonBillingSettings : PlatformBillingSettingsBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CalbeVio.Billing.AmazonBillingSettings"/> class.
        /// </summary>
        /// <param name="itemMapping">Item mapping.</param>
        public AmazonBillingSettings(Dictionary<string, string> itemMapping)
            : base(itemMapping)
        {
        }
    }
}
