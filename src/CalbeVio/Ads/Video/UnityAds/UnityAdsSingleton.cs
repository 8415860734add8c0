using CalbeVio.Logging;

namespace CalbeVio.Ads.Video.UnityAds {
    /// <summary>
    /// Thin singleton; it creates no video component.
    /// </summary>
    public class UnityAdsSingleton : VideoSingletonBase<UnityAdsSingleton> {
        // allow childs to extend it to get simple singleton instances
        public UnityAdsSingleton() {
        }

        override protected void InitOnStart() {
            if (Logging.Logging.IsDebugging) CalbeVio.Logging.Logging.Info(this, "InitOnStart");
        }
    }
}
