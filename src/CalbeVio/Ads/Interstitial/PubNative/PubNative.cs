/*
 * Provides an interstitial backed by the PubNative native-ad singleton. The settings object
 * resolves that singleton from NativeSettings when built. The component asks it whether a native
 * interstitial is ready. A show raises the opened event, marks the ad open and hands
 * CloseFullscreen to the game's delegate. The singleton takes its platform rule from the native
 * singleton through Settings, so settings must be registered before its Start.
 */
using System;

using UnityEngine;

using CalbeVio.Ads.Native;
using CalbeVio.Logging;
using CalbeVio.Target;

namespace CalbeVio.Ads.Interstitial.PubNative {
    public class PubNativeInterstitialAds : InterstitialBase {

        public PubNativeInterstitialAds() : base() {
        }

        protected override void InitOnStart () {
            if (Logging.Logging.IsDebugging) { Logging.Logging.Info (this, "InitOnStart"); }
        }

        public override bool HasFullscreen() {
            // Requires registered Settings whose PubNativeSettings holds a resolved native
            // singleton.
            return Settings.PubNativeSettings.PubNative.HasNative (NativeAdType.Interstitial);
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
            // Guarded by the open flag, so repeated calls for one show raise the closed event
            // once.
            if (FullscreenOpen) { Settings.InvokeInterstitialClosed (); }
            FullscreenOpen = false;
        }

        protected override bool ShowFullscreenInternal () {
            if (Logging.Logging.IsDebugging) { Logging.Logging.Log (this, "ShowFullscreenInternal: " + IsFullscreenOpen ()); }

            // Unlike the in-house ad, a show also needs a ready native interstitial. Otherwise no
            // event is raised and false is returned.
            if (IsSupportedPlatform () && HasFullscreen ()) {
                // Treated as opened before the delegate is invoked, even if no display delegate was
                // supplied, so a close called at once clears it.
                Settings.InvokeInterstitialOpened ();
                FullscreenOpen = true;

                Settings.PubNativeSettings.InvokeShowInterstitialAd (CloseFullscreen);
                return true;
            } else {
                return false;
            }
        }
        protected override bool IsSupportedPlatform () {
            // Accepts Google Play Android or any iOS target. This gates RegisterSettings and
            // showing on the component, separately from the singleton's own check.
            return BuildTarget.IsAndroidGooglePlay () || BuildTarget.IsAnyIOS ();
        }

    }


    public class PubNativeInterstitialAdsSettings {

        protected OnShowPubNativeInterstitialAdDelegate ShowInterstitialAd;
        public INativeSingleton PubNative;

        public PubNativeInterstitialAdsSettings (
            OnShowPubNativeInterstitialAdDelegate   showInterstitialAd,
            NativeSettings                          nativeSettings
        ) {
            this.ShowInterstitialAd = showInterstitialAd;
            // Looked up once at construction and kept for the life of these settings.
            // nativeSettings must not be null.
            this.PubNative          = nativeSettings.GetNative (NativeTypes.PubNative);
        }

        public void InvokeShowInterstitialAd (Action onClose) {
            // Without a delegate nothing is shown and onClose is never called.
            if (ShowInterstitialAd != null) { ShowInterstitialAd (onClose); }
        }
    }

    public class PubNativeInterstitialAdsSingleton : InterstitialSingletonBase<PubNativeInterstitialAdsSingleton> {

        public PubNativeInterstitialAdsSingleton () : base() {
        }

        protected override void InitOnStart () {
            if (Logging.Logging.IsDebugging) { Logging.Logging.Info (this, "InitOnStart"); }

            if (IsSupportedPlatformOrEditor ()) {
                // Settings are forwarded here only if already registered. The base Start then
                // registers them once more after this method returns.
                Interstitial = gameObject.AddComponent<PubNativeInterstitialAds>();
                if (Interstitial != null && Settings != null) {
                    Interstitial.RegisterSettings (Settings);
                }
            }
        }

        public override bool ShowFullscreen () {
            if (Logging.Logging.IsDebugging) { Logging.Logging.Log (this, "ShowFullscreen: " + Interstitial); }

            return Interstitial != null && Interstitial.ShowFullscreen ();
        }

        public override bool IsSupportedPlatformOrEditor () {
            // Dereferences Settings and its PubNative entry, so settings must be stored before
            // Start calls InitOnStart.
            return Settings.PubNativeSettings.PubNative.IsSupportedPlatformOrEditor ();
        }
    }
}
