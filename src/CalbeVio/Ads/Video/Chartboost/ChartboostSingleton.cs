/*
 * Singleton that adds the Chartboost video component to its own GameObject on supported targets
 * and hands it any settings already known.
 */
using CalbeVio.Ads.Multipurpose.Chartboost;
using CalbeVio.Logging;

namespace CalbeVio.Ads.Video.Chartboost {
    public class ChartboostSingleton : VideoSingletonBase<ChartboostSingleton> {
        // allow childs to extend it to get simple singleton instances
        public ChartboostSingleton() {
        }

        override protected void InitOnStart() {
            if (Logging.Logging.IsDebugging) CalbeVio.Logging.Logging.Info(this, "InitOnStart");
            if (IsSupportedPlatformOrEditor()) {
                Video = gameObject.AddComponent<Chartboost>();

                // Unity runs Awake inside AddComponent but Start later, so settings given here are
                // in place when Chartboost.InitOnStart reads them.
                if (IsSupportedPlatformOrEditor() && Video != null && Settings != null) {
                    Video.RegisterSettings(Settings);
                }
            }
        }
    }
}
