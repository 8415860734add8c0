/*
 * Holds one Amazon ads application key per store and platform, plus logging, testing and
 * banner-refresh options. GetAppKey hands the caller the key for the current build target.
 */
using CalbeVio.Target;

namespace CalbeVio.Ads.Multipurpose.AmazonAds
{
    public class AmazonAdsSettings {
		protected string AppKeyGooglePlay;
		protected string AppKeyAmazon;
        protected string AppKeyIOS;

        /// <summary>
        /// refreshRateBannerInSeconds defaults to 30 and cannot be changed from outside after
        /// construction.
        /// </summary>
        public AmazonAdsSettings(string appKeyGooglePlay, string appKeyAmazon, string appKeyIOS, int refreshRateBannerInSeconds = 30)
        {
            this.AppKeyGooglePlay = appKeyGooglePlay;
            this.AppKeyAmazon = appKeyAmazon;
            this.AppKeyIOS = appKeyIOS;
            this.RefreshRateBannerInSeconds = refreshRateBannerInSeconds;
        }
        
        public bool Testing { get; set; }
        
        public bool Logging { get; set; }

        public int RefreshRateBannerInSeconds { get; protected set; }

        /// <summary>
        /// Checks Google Play first, then Amazon, then iOS; any other target gets an empty string.
        /// </summary>
        public string GetAppKey()
        {
            if (BuildTarget.IsAndroidGooglePlay(true))
            {
                return this.AppKeyGooglePlay;
            }
            else if (BuildTarget.IsAndroidAmazon(true))
            {
                return this.AppKeyAmazon;
            }
            else if (BuildTarget.IsAnyIOS(true))
            {
                return this.AppKeyIOS;
            }
            else
            {
                return string.Empty;
            }
        }
    }
}
