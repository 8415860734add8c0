/*
 * Stores AdMob ad unit ids for interstitials and banners for three targets: Google Play Android,
 * Amazon Android and iOS. On request it returns the id matching the current build target, asking
 * BuildTarget each time, so the same object serves builds for any of those stores.
 */
using CalbeVio.Ads.Interstitial;

using CalbeVio.Target;

namespace CalbeVio.Ads.Multipurpose.AdMob {

    public class AdMobSettings {
        
        /// <summary>
        /// Kept exactly as passed. A null here is returned as null by the matching getter.
        /// </summary>
        protected string AdUnitInterstitialAndroidGooglePlay;
        protected string AdUnitInterstitialAndroidAmazon;
        protected string AdUnitInterstitialIOS;
        protected string AdUnitBannerAndroidGooglePlay;
        protected string AdUnitBannerAndroidAmazon;
        protected string AdUnitBannerIOS;

        public AdMobSettings (
            string adUnitInterstitialAndroidGooglePlay,
            string adUnitInterstitialAndroidAmazon,
            string adUnitInterstitialIOS,
            string adUnitBannerAndroidGooglePlay,
            string adUnitBannerAndroidAmazon,
            string adUnitBannerIOS
        ) {
            AdUnitInterstitialAndroidGooglePlay = adUnitInterstitialAndroidGooglePlay;
            AdUnitInterstitialAndroidAmazon     = adUnitInterstitialAndroidAmazon;
            AdUnitInterstitialIOS               = adUnitInterstitialIOS;
            
            AdUnitBannerAndroidGooglePlay       = adUnitBannerAndroidGooglePlay;
            AdUnitBannerAndroidAmazon           = adUnitBannerAndroidAmazon;
            AdUnitBannerIOS                     = adUnitBannerIOS;
        }

        /// <summary>
        /// Checks Google Play, then Amazon, then any iOS, and the first match wins. If none
        /// matches, it returns string.Empty rather than null.
        /// </summary>
        public string GetAdUnitInterstitial () {
            if (BuildTarget.IsAndroidGooglePlay ()) { return AdUnitInterstitialAndroidGooglePlay; }
            if (BuildTarget.IsAndroidAmazon     ()) { return AdUnitInterstitialAndroidAmazon; }
            if (BuildTarget.IsAnyIOS            ()) { return AdUnitInterstitialIOS; }
            return string.Empty;
        }

        /// <summary>
        /// Same order and fallback as GetAdUnitInterstitial, applied to the banner units.
        /// </summary>
        public string GetAdUnitBanner () {
            if (BuildTarget.IsAndroidGooglePlay ()) { return AdUnitBannerAndroidGooglePlay; }
            if (BuildTarget.IsAndroidAmazon     ()) { return AdUnitBannerAndroidAmazon; }
            if (BuildTarget.IsAnyIOS            ()) { return AdUnitBannerIOS; }
            return string.Empty;
        }
    }

}
