/*
 * Holds Unity Ads game ids per store plus the availability retry interval, retry limit and test
 * mode flag, defaulting to 2 seconds, 10 tries and test mode off.
 */
using CalbeVio.Target;
using System;

namespace CalbeVio.Ads.Video.UnityAds {
    public class UnityAdsSettings {
        protected String GameIdGooglePlay;
        protected String GameIdAmazon;
        protected String GameIdIOS;

        public UnityAdsSettings(String gameIdGooglePlay, String gameIdAmazon, String gameIdIOS, int availabilityTryIntervalInSeconds = 2, int maxAvailabilityTries = 10, bool testMode = false) {
            GameIdGooglePlay = gameIdGooglePlay;
            GameIdAmazon = gameIdAmazon;
            GameIdIOS = gameIdIOS;

            AvailabilityTryIntervalInSeconds = availabilityTryIntervalInSeconds;
            MaxAvailabilityTries = maxAvailabilityTries;
            TestMode = testMode;
        }

        public int AvailabilityTryIntervalInSeconds { get; protected set; }
        public int MaxAvailabilityTries { get; protected set; }
        public bool TestMode { get; protected set; }

        public String GetGameId() {
            if (BuildTarget.IsAndroidGooglePlay(true)) return GameIdGooglePlay;
            if (BuildTarget.IsAndroidAmazon(true)) return GameIdAmazon;
            if (BuildTarget.IsAnyIOS(true)) return GameIdIOS;

            // Unlike the other settings classes shown, an unmatched target falls back to the
            // Google Play id instead of an empty string.
            return GameIdGooglePlay;
        }
    }
}
