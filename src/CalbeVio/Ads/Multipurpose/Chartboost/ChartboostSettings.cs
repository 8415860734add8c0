/*
 * Stores a Chartboost app id and secret for each of Android Google Play, Android Amazon and iOS,
 * and returns the pair that matches the current build target.
 */
using CalbeVio.Target;

namespace CalbeVio.Ads.Multipurpose.Chartboost
{
    public class ChartboostSettings
    {
		protected string AppIdAndroidGooglePlay;
		
		protected string SecretAndroidGooglePlay;
		
		protected string AppIdAndroidAmazon;
		
		protected string SecretAndroidAmazon;
		
        protected string AppIdIOS;
       	
        protected string SecretIOS;
		
		/// <summary>
		/// Parameters come in id/secret pairs per store; GetAppId and GetSecret later pick one pair
		/// by build target.
		/// </summary>
		public ChartboostSettings(string appIdAndroidGooglePlay, string secretAndroidGooglePlay, string appIdAndroidAmazon, string secretAndroidAmazon, string appIdIOS, string secretIOS)
        {
            this.AppIdIOS = appIdIOS;
            this.AppIdAndroidGooglePlay = appIdAndroidGooglePlay;
            this.AppIdAndroidAmazon = appIdAndroidAmazon;
            this.SecretIOS = secretIOS;
            this.SecretAndroidGooglePlay = secretAndroidGooglePlay;
            this.SecretAndroidAmazon = secretAndroidAmazon;
        }
        
        public bool Logging { get; set; }

        /// <summary>
        /// Checks Google Play before Amazon, then iOS; an unmatched target returns an empty string.
        /// </summary>
        public string GetAppId()
        {
            if (BuildTarget.IsAndroidGooglePlay(true))
            {
                return this.AppIdAndroidGooglePlay;
            }
            else if (BuildTarget.IsAndroidAmazon(true))
            {
                return this.AppIdAndroidAmazon;
            }
            else if (BuildTarget.IsAnyIOS(true))
            {
                return this.AppIdIOS;
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Uses the same check order as GetAppId, so for one target the two calls return the id and
        /// secret of the same store.
        /// </summary>
        public string GetSecret()
        {
            if (BuildTarget.IsAndroidGooglePlay(true))
            {
                return this.SecretAndroidGooglePlay;
            }
            else if (BuildTarget.IsAndroidAmazon(true))
            {
                return this.SecretAndroidAmazon;
            }
            else if (BuildTarget.IsAnyIOS(true))
            {
                return this.SecretIOS;
            }
            else
            {
                return string.Empty;
            }
        }
    }
}
