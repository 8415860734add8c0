/*
 * Provides an interstitial that the game draws itself, on Android and iOS builds. At start the
 * singleton adds an InHouseInterstitialAds component to its own game object and passes it any
 * settings already registered. The base Start then registers them once more. A show raises the
 * opened event, marks the ad open and hands CloseFullscreen to the game's delegate held in
 * InHouseInterstitialAdsSettings. When the game calls that back, the closed event is queued and
 * the flag cleared.
 */
using System;

using UnityEngine;

using CalbeVio.Logging;
using CalbeVio.Singleton;
using CalbeVio.Target;

namespace CalbeVio.Ads.Interstitial.InHouseAds {

    public class InHouseInterstitialAds : InterstitialBase {

        public InHouseInterstitialAds() : base() {
        }

        protected override void InitOnStart () {
            if (Logging.Logging.IsDebugging) { Logging.Logging.Info (this, "InitOnStart"); }
            // Set once at start and not cleared here, so HasFullscreen reports true from then on,
            // whatever the game has to show.
            FullscreenAvailable = true;
        }

        protected override void InitOnAwake () {
            if (Logging.Logging.IsDebugging) { Logging.Logging.Info (this, "InitOnAwake"); }
        }

        protected override bool ShowMoreGamesInternal () {
            return false;
        }

        public override bool HandlesBackKeyItSelf () {
            return false;
        }

        // ############################################################################
        // Delegates and callbacks
        // ############################################################################

        private void CloseFullscreen () {
            // Guarded by the open flag, so if the game calls this callback twice for one show, the
            // closed event is raised only once.
            if (FullscreenOpen) { Settings.InvokeInterstitialClosed (); }
            FullscreenOpen = false;
        }

        protected override bool ShowFullscreenInternal () {
            if (Logging.Logging.IsDebugging) { Logging.Logging.Log (this, "ShowFullscreenInternal: " + IsFullscreenOpen ()); }

            if (IsSupportedPlatform ()) {
                // Opened is raised and the open flag set before the request, whether or not the
                // game's delegate actually shows anything, so a close called at once clears them.
                Settings.InvokeInterstitialOpened ();
                FullscreenOpen = true;

                // Needs registered Settings with InHouseSettings set. CloseFullscreen is the
                // callback the game must invoke when its ad is dismissed.
                Settings.InHouseSettings.InvokeShowInterstitialAd(CloseFullscreen);
                return true;
            } else {
                return false;
            }
        }
        protected override bool IsSupportedPlatform () {
            // Defers to the singleton, so the component and the singleton share one Android-or-iOS
            // rule. That rule also gates RegisterSettings in the base.
            return InHouseInterstitialAdsSingleton.Instance.IsSupportedPlatformOrEditor ();
        }

    }

    public class InHouseInterstitialAdsSettings {

        protected OnShowInHouseInterstitialAdDelegate ShowInterstitialAd;

        public InHouseInterstitialAdsSettings (
            OnShowInHouseInterstitialAdDelegate showInterstitialAd
        ) {
            this.ShowInterstitialAd = showInterstitialAd;
        }

        public void InvokeShowInterstitialAd (Action onClose) {
            // Without a delegate nothing is shown and onClose is never called.
            if (ShowInterstitialAd != null) { ShowInterstitialAd (onClose); }
        }
    }

    public class InHouseInterstitialAdsSingleton : InterstitialSingletonBase<InHouseInterstitialAdsSingleton> {

        public InHouseInterstitialAdsSingleton() : base() {
        }

        protected override void InitOnStart () {
            if (Logging.Logging.IsDebugging) { Logging.Logging.Info (this, "InitOnStart"); }

            // On other platforms no component is created, Interstitial stays null and every query
            // on this singleton returns false.
            if (IsSupportedPlatformOrEditor ()) {
                Interstitial = gameObject.AddComponent<InHouseInterstitialAds>();
                if (IsSupportedPlatformOrEditor () && Interstitial != null && Settings != null) {
                    Interstitial.RegisterSettings (Settings);
                }
            }
        }

        public override bool ShowFullscreen () {
            if (Logging.Logging.IsDebugging) { Logging.Logging.Log (this, "ShowFullscreen"); }

            return Interstitial != null && Interstitial.ShowFullscreen ();
        }

        public override bool IsSupportedPlatformOrEditor () {
            return (BuildTarget.IsAnyAndroid () || BuildTarget.IsAnyIOS ());
        }

    }

}
