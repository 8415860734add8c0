/*
 * Holds per-store Pollfish developer keys and the reward formula that turns a survey price in
 * cents into a rounded-up, capped reward.
 */
using CalbeVio.Target;
using System;

namespace CalbeVio.Ads.Survey.Pollfish {
    public class PollfishSettings {
        protected String DeveloperKeyAndroidGooglePlay;
        protected String DeveloperKeyAndroidAmazon;
        protected String DeveloperKeyIOS;
        protected float MultiplierPerCent;
        protected int MaxReward;

        public PollfishSettings(String developerKeyAndroidGooglePlay, String developerKeyAndroidAmazon, String developerKeyIOS, float multiplierPerCent, int maxReward) {
            DeveloperKeyAndroidGooglePlay = developerKeyAndroidGooglePlay;
            DeveloperKeyAndroidAmazon = developerKeyAndroidAmazon;
            DeveloperKeyIOS = developerKeyIOS;
            MultiplierPerCent = multiplierPerCent;
            MaxReward = maxReward;
        }

        public String GetDeveloperKey() {
            // Checks run in the order Google Play, Amazon, iOS and the first match wins; an
            // unmatched target gets an empty string.
            if (BuildTarget.IsAndroidGooglePlay(true)) return DeveloperKeyAndroidGooglePlay;
            if (BuildTarget.IsAndroidAmazon(true)) return DeveloperKeyAndroidAmazon;
            if (BuildTarget.IsAnyIOS(true)) return DeveloperKeyIOS;

            return String.Empty;
        }

        public int GetReward(int revenueInCent) {
            // Example: multiplier 1.5 and 7 cents give Ceiling(10.5) = 11, and with MaxReward 10
            // the result is 10; only an upper bound is applied.
            int reward = (int)Math.Ceiling(MultiplierPerCent * revenueInCent);
            reward = Math.Min(MaxReward, reward);

            return reward;
        }
    }
}
