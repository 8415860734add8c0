/*
 * Declares the MobFox interstitial. The component's platform check returns false, so its public
 * show methods return false without reaching the internal ones, which also return false. The
 * singleton reports Google Play Android or iOS as supported but never creates the component, so
 * Interstitial stays null and its queries return false.
 */
using UnityEngine;

using CalbeVio.Logging;
using CalbeVio.Target;

namespace CalbeVio.Ads.Interstitial.MobFox {

    public class MobFox : InterstitialBase {

        public MobFox() : base() {
        }

        protected override void InitOnStart () {
            if (Logging.Logging.IsDebugging) { Logging.Logging.Info (this, "InitOnStart"); }
        }

        protected override void InitOnAwake () {
            if (Logging.Logging.IsDebugging) { Logging.Logging.Info (this, "InitOnAwake"); }
        }

        protected override bool ShowMoreGamesInternal () {
            return false;
        }

        protected override bool ShowFullscreenInternal () {
            return false;
        }

        /// <summary>
        /// Returning false here also makes RegisterSettings on this component ignore any settings.
        /// </summary>
        protected override bool IsSupportedPlatform () {
            return false;
        }

        void CacheFullscreen () {
            if (Logging.Logging.IsDebugging) { Logging.Logging.Log (this, "CacheFullscreen"); }
        }

    }

    public class MobFoxSingleton : InterstitialSingletonBase<MobFoxSingleton> {

        public MobFoxSingleton () : base() {
        }

        protected override void InitOnStart () {
            if (Logging.Logging.IsDebugging) { Logging.Logging.Info (this, "InitOnStart"); }
        }

        public override bool IsSupportedPlatformOrEditor () {
            return BuildTarget.IsAndroidGooglePlay () || BuildTarget.IsAnyIOS ();
        }

    }

}
