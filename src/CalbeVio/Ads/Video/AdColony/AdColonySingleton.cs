using CalbeVio.Logging;

namespace CalbeVio.Ads.Video.AdColony {
    /// <summary>
    /// Thin singleton; it creates no video component.
    /// </summary>
    public class AdColonySingleton : VideoSingletonBase<AdColonySingleton> {
        // allow childs to extend it to get simple singleton instances
        public AdColonySingleton() {
        }

        override protected void InitOnStart() {
            if (Logging.Logging.IsDebugging) CalbeVio.Logging.Logging.Info(this, "InitOnStart");
        }
    }
}
