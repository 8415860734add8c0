/*
 * Holds AdColony app and zone ids for Google Play, Amazon and iOS plus an app version, and picks
 * the ids matching the current build target.
 */
using CalbeVio.Target;
using System;

namespace CalbeVio.Ads.Video.AdColony {
    public class AdColonySettings {
        protected String AppIdAndroidGooglePlay;
        protected String ZoneIdAndroidGooglePlay;
        protected String AppIdAndroidAmazon;
        protected String ZoneIdAndroidAmazon;
        protected String AppIdIOS;
        protected String ZoneIdIOS;
        protected String AppVersion;

        public AdColonySettings(String appIdAndroidGooglePlay, String zoneIdAndroidGooglePlay, 
            String appIdAndroidAmazon, String zoneIdAndroidAmazon, 
            String appIdIOS, String zoneIdIOS, String appVersion) {

            AppIdIOS = appIdIOS;
            AppIdAndroidGooglePlay = appIdAndroidGooglePlay;
            AppIdAndroidAmazon = appIdAndroidAmazon;

            ZoneIdIOS = zoneIdIOS;
            ZoneIdAndroidGooglePlay = zoneIdAndroidGooglePlay;
            ZoneIdAndroidAmazon = zoneIdAndroidAmazon;

            AppVersion = appVersion;
        }

        public String GetAppId() {
            // Checks run in the order Google Play, Amazon, iOS and the first match wins, with no
            // match giving an empty string; GetZoneId uses the same order, so both ids come from
            // the same store.
            if (BuildTarget.IsAndroidGooglePlay(true)) return AppIdAndroidGooglePlay;
            if (BuildTarget.IsAndroidAmazon(true)) return AppIdAndroidAmazon;
            if (BuildTarget.IsAnyIOS(true)) return AppIdIOS;

            return String.Empty;
        }

        public String GetZoneId() {
            if (BuildTarget.IsAndroidGooglePlay(true)) return ZoneIdAndroidGooglePlay;
            if (BuildTarget.IsAndroidAmazon(true)) return ZoneIdAndroidAmazon;
            if (BuildTarget.IsAnyIOS(true)) return ZoneIdIOS;

            return String.Empty;
        }

        public String GetAppVersion() {
            // Returned as passed in, with no per-store choice.
            return AppVersion;
        }
    }
}
