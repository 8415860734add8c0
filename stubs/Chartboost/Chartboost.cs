// Stands in for the Chartboost SDK (ChartboostSDK): caching an ad reports it cached at once; showing reports displayed, then dismissed and closed. Each show prints an "AD ..." line.
using System;

namespace ChartboostSDK
{
    public class CBLocation
    {
        public static readonly CBLocation Default = new CBLocation("Default");
        private readonly string name;
        private CBLocation(string name) { this.name = name; }
        public override string ToString() { return name; }
    }

    public enum CBImpressionError
    {
        InternetUnavailable,
        NetworkFailure
    }

    public class CBSettings
    {
        public static readonly CBSettings Instance = new CBSettings();
        private string iOSAppId, androidAppId, iOSAppSecret, androidAppSecret;
        private int androidPlatformIndex;

        public void SetIOSAppId(string id) { iOSAppId = id; }
        public void SetAndroidAppId(string id) { androidAppId = id; }
        public void SetIOSAppSecret(string secret) { iOSAppSecret = secret; }
        public void SetAndroidAppSecret(string secret) { androidAppSecret = secret; }
        public void SetAndroidPlatformIndex(int index) { androidPlatformIndex = index; }
    }

    /// <summary>Once cached, an ad stays available: each show is followed by the next ad at once.</summary>
    public class Chartboost : UnityEngine.MonoBehaviour
    {
        public static event Action<CBLocation> didCacheInterstitial, didDisplayInterstitial, didDismissInterstitial, didCloseInterstitial;
        public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;
        public static event Action<CBLocation> didCacheMoreApps, didDisplayMoreApps, didDismissMoreApps, didCloseMoreApps;
        public static event Action<CBLocation, CBImpressionError> didFailToLoadMoreApps;
        public static event Action<CBLocation> didCacheRewardedVideo, didDisplayRewardedVideo, didDismissRewardedVideo, didCloseRewardedVideo;
        public static event Action<CBLocation, CBImpressionError> didFailToLoadRewardedVideo;
        public static event Action<CBLocation, int> didCompleteRewardedVideo;

        private static bool interstitial, moreApps, rewardedVideo;

        /// <summary>
        /// The location argument is ignored here, so one flag per ad type stands for every
        /// location; the real SDK keeps its cache per location.
        /// </summary>
        public static bool hasInterstitial(CBLocation location) { return interstitial; }
        public static bool hasMoreApps(CBLocation location) { return moreApps; }
        public static bool hasRewardedVideo(CBLocation location) { return rewardedVideo; }

        /// <summary>
        /// Caching succeeds at once with no network request, so this stub never raises any
        /// didFailToLoad event; the real SDK caches asynchronously and reports failures through
        /// those events.
        /// </summary>
        public static void cacheInterstitial(CBLocation location) { interstitial = true; Raise(didCacheInterstitial, location); }
        public static void cacheMoreApps(CBLocation location) { moreApps = true; Raise(didCacheMoreApps, location); }
        public static void cacheRewardedVideo(CBLocation location) { rewardedVideo = true; Raise(didCacheRewardedVideo, location); }

        public static void showInterstitial(CBLocation location)
        {
            if (!interstitial) return;
            Console.WriteLine("AD Chartboost interstitial shown");
            Raise(didDisplayInterstitial, location);
            Raise(didDismissInterstitial, location);
            Raise(didCloseInterstitial, location);
        }

        public static void showMoreApps(CBLocation location)
        {
            if (!moreApps) return;
            Console.WriteLine("AD Chartboost more apps shown");
            Raise(didDisplayMoreApps, location);
            Raise(didDismissMoreApps, location);
            Raise(didCloseMoreApps, location);
        }

        /// <summary>The video plays to its end: completed with a reward of 1 before it is dismissed.</summary>
        public static void showRewardedVideo(CBLocation location)
        {
            if (!rewardedVideo) return;
            Raise(didDisplayRewardedVideo, location);
            if (didCompleteRewardedVideo != null) didCompleteRewardedVideo(location, 1);
            Raise(didDismissRewardedVideo, location);
            Raise(didCloseRewardedVideo, location);
        }

        private static void Raise(Action<CBLocation> handler, CBLocation location) { if (handler != null) handler(location); }
    }
}
