/*
 * Keeps MobFox interstitial and banner ad unit ids for Android and iOS, and returns the one for
 * the current build target.
 */
using CalbeVio.Target;

namespace CalbeVio.Ads.Multipurpose.MobFox
{
    public class MobFoxSettings
    {
        /// <summary>
        /// The Android ids are shared by every Android store, unlike the Google Play and Amazon
        /// split in the Amazon and Chartboost settings.
        /// </summary>
        protected string InterstitialAdUnitAndroid;
		
        protected string BannerAdUnitAndroid;
		
        protected string InterstitialAdUnitIOS;
       	
        protected string BannerAdUnitIOS;
		
        public MobFoxSettings(string interstitialAdUnitAndroid, string bannerAdUnitAndroid, string interstitialAdUnitIOS, string bannerAdUnitIOS)
        {
            this.InterstitialAdUnitAndroid = interstitialAdUnitAndroid;
            this.BannerAdUnitAndroid = bannerAdUnitAndroid;
            this.InterstitialAdUnitIOS = interstitialAdUnitIOS;
            this.BannerAdUnitIOS = bannerAdUnitIOS;
        }
        
        public bool Logging { get; set; }

        /// <summary>
        /// Checks any Android target first, then iOS; other targets get an empty string.
        /// </summary>
        public string GetInterstitialAdUnit()
        {
            if (BuildTarget.IsAnyAndroid(true))
            {
                return this.InterstitialAdUnitAndroid;
            }
            else if (BuildTarget.IsAnyIOS(true))
            {
                return this.InterstitialAdUnitIOS;
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Uses the same platform order as GetInterstitialAdUnit but returns the banner unit
        /// instead.
        /// </summary>
        public string GetBannerAdUnit()
        {
            if (BuildTarget.IsAnyAndroid(true))
            {
                return this.BannerAdUnitAndroid;
            }
            else if (BuildTarget.IsAnyIOS(true))
            {
                return this.BannerAdUnitIOS;
            }
            else
            {
                return string.Empty;
            }
        }
    }
}
