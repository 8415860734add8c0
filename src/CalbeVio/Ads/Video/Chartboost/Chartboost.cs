/*
 * Rewarded video provider built on the Chartboost SDK for one location. Start initializes the SDK
 * through ChartboostBase with Settings.ChartboostSettings, subscribes to the SDK's rewarded video
 * events and tries a first cache two seconds later, so Settings must already be registered by
 * then. Available tracks whether a video is ready: a cache event sets it, showing or a load
 * failure clears it, and each close or dismiss calls CacheVideo for the next one. A network-caused
 * load failure sets RetryVideoLoad, and the next resume starts one delayed cache attempt.
 */
using CalbeVio.Ads.Multipurpose.Chartboost;
using CalbeVio.Logging;
using System.Collections;
using UnityEngine;

namespace CalbeVio.Ads.Video.Chartboost {
    public class Chartboost : VideoBase {
        private ChartboostSDK.CBLocation Location = ChartboostSDK.CBLocation.Default;
        /// <summary>
        /// Set by a network-related load failure and consumed by the next resume, so at most one
        /// retry is pending.
        /// </summary>
        private bool RetryVideoLoad = false;

        public Chartboost() {
        }

        /// <summary>
        /// Seconds waited before a cache attempt, both at start and on the retry after resume.
        /// </summary>
        private static int DELAY_FOR_CACHE_IN_SECONDS = 2;

        override protected void InitOnStart() {
            if (Logging.Logging.IsDebugging) CalbeVio.Logging.Logging.Info(this, "InitOnStart");

            if (IsSupportedPlatform()) {
                ChartboostBase.InitOnStartInternal(this, Settings.ChartboostSettings);

                ChartboostSDK.Chartboost.didCacheRewardedVideo += DidCacheRewardedVideo;
                ChartboostSDK.Chartboost.didDisplayRewardedVideo += DidDisplayRewardedVideo;
                ChartboostSDK.Chartboost.didFailToLoadRewardedVideo += DidFailToLoadRewardedVideo;
                ChartboostSDK.Chartboost.didCompleteRewardedVideo += DidCompleteRewardedVideo;
                ChartboostSDK.Chartboost.didDismissRewardedVideo += DidDismissRewardedVideo;
                ChartboostSDK.Chartboost.didCloseRewardedVideo += DidCloseRewardedVideo;

                StartCoroutine(CacheVideoDelayed());
            }
        }

        override protected void InitOnAwake() {
            if (Logging.Logging.IsDebugging) CalbeVio.Logging.Logging.Info(this, "InitOnAwake");
        }

        override protected bool ShowVideoInternal() {
            if (Logging.Logging.IsDebugging) CalbeVio.Logging.Logging.Log(this, "ShowVideoInternal: " + Available + "/" + ChartboostSDK.Chartboost.hasRewardedVideo(Location));

            // Both checks are needed: Available is the local view, while hasRewardedVideo asks the
            // SDK whether the location really has a video.
            if (IsSupportedPlatform() && Available && ChartboostSDK.Chartboost.hasRewardedVideo(Location)) {
                // Cleared at show time, so the close or dismiss handler caches the next video.
                Available = false;
                ChartboostSDK.Chartboost.showRewardedVideo(Location);

                return true;
            }

            return false;
        }

        override protected bool IsSupportedPlatform() {
            return ChartboostSingleton.Instance.IsSupportedPlatformOrEditor();
        }


        private IEnumerator CacheVideoDelayed() {
            yield return new WaitForSeconds(DELAY_FOR_CACHE_IN_SECONDS);
            CacheVideo();
        }

        private void CacheVideo() {
            // Three cases: already available does nothing; a video the SDK already holds only sets
            // Available; otherwise a cache is requested and DidCacheRewardedVideo sets Available
            // when it arrives.
            if (Available) {
                if (Logging.Logging.IsDebugging) CalbeVio.Logging.Logging.Log(this, "CacheVideo -- not as available");
                return;
            }

            Available = ChartboostSDK.Chartboost.hasRewardedVideo(Location);

            if (Available) {
                if (Logging.Logging.IsDebugging) CalbeVio.Logging.Logging.Log(this, "CacheVideo -- not as has and now available");
                return;
            }

            if (Logging.Logging.IsDebugging) CalbeVio.Logging.Logging.Log(this, "CacheVideo -- as not available");

            // still preparing - let's cache it!
            ChartboostSDK.Chartboost.cacheRewardedVideo(Location);
        }

        private void DidDismissRewardedVideo(ChartboostSDK.CBLocation location) {
            if (Logging.Logging.IsDebugging) CalbeVio.Logging.Logging.Log(this, "DidDismissRewardedVideo: " + location);

            // Open guards the close notification so that, if both dismiss and close fire for one
            // video, it is sent only once.
            if (Open)
            {
                Settings.InvokeVideoClosed();
            }
            CacheVideo();
            Open = false;
        }

        private void DidCloseRewardedVideo(ChartboostSDK.CBLocation location) {
            if (Logging.Logging.IsDebugging) CalbeVio.Logging.Logging.Log(this, "DidCloseRewardedVideo: " + location);

            if (Open)
            {
                Settings.InvokeVideoClosed();
            }
            CacheVideo();
            Open = false;
        }

        private void DidCacheRewardedVideo(ChartboostSDK.CBLocation location) {
            if (Logging.Logging.IsDebugging) CalbeVio.Logging.Logging.Log(this, "DidCacheRewardedVideo: " + location);

            // Set for whatever location is reported; location is only logged.
            Available = true;
        }

        private void DidDisplayRewardedVideo(ChartboostSDK.CBLocation location) {
            if (Logging.Logging.IsDebugging) CalbeVio.Logging.Logging.Log(this, "DidDisplayRewardedVideo: " + location);

            Open = true;
            Settings.InvokeVideoOpened();
        }

        private void DidFailToLoadRewardedVideo(ChartboostSDK.CBLocation location, ChartboostSDK.CBImpressionError error) {
            if (Logging.Logging.IsDebugging) CalbeVio.Logging.Logging.Log(this, "DidFailToLoadRewardedVideo: " + location + "/" + error);

            Available = false;
            // Only InternetUnavailable and NetworkFailure schedule a retry; other errors leave the
            // next cache attempt to a later close or dismiss.
            if (error == ChartboostSDK.CBImpressionError.InternetUnavailable || error == ChartboostSDK.CBImpressionError.NetworkFailure) {
                RetryVideoLoad = true;
            }
        }

        private void DidCompleteRewardedVideo(ChartboostSDK.CBLocation location, int amount) {
            if (Logging.Logging.IsDebugging) CalbeVio.Logging.Logging.Log(this, "DidCompleteRewardedVideo: " + location + "/" + amount);

            // amount is only logged; the reward callback runs directly on the current thread.
            if (Settings.OnVideoRewarded != null) Settings.OnVideoRewarded();
        }

        private void OnApplicationPause(bool pauseStatus) {
            if (Logging.Logging.IsDebugging) CalbeVio.Logging.Logging.Info(this, "OnApplicationPause: " + pauseStatus);

            if (IsSupportedPlatform() && !pauseStatus && RetryVideoLoad) {
                // Cleared first so later resumes don't start more coroutines for the same failure.
                RetryVideoLoad = false;
                StartCoroutine(CacheVideoDelayed());
            }
        }
    }
}
