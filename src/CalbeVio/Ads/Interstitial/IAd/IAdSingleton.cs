/*
 * Declares the iOS interstitial singleton. Its platform check accepts any iOS build target. Its
 * start hook and pause handler only log. It never assigns Interstitial, so the inherited show and
 * query methods of the base singleton all report false.
 */
using UnityEngine;

using CalbeVio.Logging;
using CalbeVio.Target;

namespace CalbeVio.Ads.Interstitial.IAd {

    public class IAdSingleton : InterstitialSingletonBase<IAdSingleton> {

        public IAdSingleton() : base() {
        }

        protected override void InitOnStart () {
            if (Logging.Logging.IsDebugging) { Logging.Logging.Info (this, "InitOnStart"); }
        }

        public override bool IsSupportedPlatformOrEditor () {
            return BuildTarget.IsAnyIOS ();
        }

        // ############################################################################
        // Event functions
        // ############################################################################

        private void OnApplicationPause (bool pauseStatus) {
            if (Logging.Logging.IsDebugging) { Logging.Logging.Info (this, "OnApplicationPause: " + pauseStatus); }
            return;
        }

    }

}
