// Stands in for the Amazon Mobile Ads plugin (com.amazon.mas.cpt.ads): an ad loads at once; a shown interstitial is dismissed on the next frame. Each show prints an "AD ..." line.
using System;
using System.Collections.Generic;

namespace com.amazon.mas.cpt.ads
{
    public enum AdType { BannerAd, Interstitial }
    public enum Dock { TOP, BOTTOM }
    public enum HorizontalAlign { CENTER }
    public enum AdFit { FIT_AD_SIZE }

    public class Ad
    {
        private static int lastIdentifier;
        public string Identifier = (++lastIdentifier).ToString();
        public AdType AdType;
    }

    public class Placement
    {
        public Dock Dock;
        public HorizontalAlign HorizontalAlign;
        public AdFit AdFit;
    }

    public class ShouldEnable { public bool BooleanValue; }
    public class ApplicationKey { public string StringValue; }
    public class IsReady { public bool BooleanValue; }
    public class LoadingStarted { public bool BooleanValue; }
    public class AdShown { public bool BooleanValue; }

    public interface IAmazonMobileAds
    {
        void EnableLogging(ShouldEnable shouldEnable);
        void EnableTesting(ShouldEnable shouldEnable);
        void EnableGeoLocation(ShouldEnable shouldEnable);
        void SetApplicationKey(ApplicationKey applicationKey);
        void AddAdLoadedListener(Action<Ad> listener);
        void RemoveAdLoadedListener(Action<Ad> listener);
        void AddAdDismissedListener(Action<Ad> listener);
        void RemoveAdDismissedListener(Action<Ad> listener);
        void AddAdFailedToLoadListener(Action<Ad> listener);
        void RemoveAdFailedToLoadListener(Action<Ad> listener);
        Ad CreateInterstitialAd();
        LoadingStarted LoadInterstitialAd();
        IsReady IsInterstitialAdReady();
        AdShown ShowInterstitialAd();
        Ad CreateFloatingBannerAd(Placement placement);
        LoadingStarted LoadAndShowFloatingBannerAd(Ad ad);
        void CloseFloatingBannerAd(Ad ad);
    }

    public class AmazonMobileAdsImpl : IAmazonMobileAds
    {
        public static readonly IAmazonMobileAds Instance = new AmazonMobileAdsImpl();

        private Action<Ad> loaded, dismissed, failedToLoad;
        private Ad interstitial;
        private bool interstitialReady;

        /// <summary>
        /// These four calls set nothing in this stub, so logging, testing, geolocation and the
        /// application key have no effect; the plugin passes them on to the SDK.
        /// </summary>
        public void EnableLogging(ShouldEnable shouldEnable) { }
        public void EnableTesting(ShouldEnable shouldEnable) { }
        public void EnableGeoLocation(ShouldEnable shouldEnable) { }
        public void SetApplicationKey(ApplicationKey applicationKey) { }
        public void AddAdLoadedListener(Action<Ad> listener) { loaded += listener; }
        public void RemoveAdLoadedListener(Action<Ad> listener) { loaded -= listener; }
        public void AddAdDismissedListener(Action<Ad> listener) { dismissed += listener; }
        public void RemoveAdDismissedListener(Action<Ad> listener) { dismissed -= listener; }
        /// <summary>
        /// The failed-to-load listeners are kept but never called here, because every load in this
        /// stub succeeds.
        /// </summary>
        public void AddAdFailedToLoadListener(Action<Ad> listener) { failedToLoad += listener; }
        public void RemoveAdFailedToLoadListener(Action<Ad> listener) { failedToLoad -= listener; }

        public Ad CreateInterstitialAd() { return interstitial = new Ad { AdType = AdType.Interstitial }; }

        public LoadingStarted LoadInterstitialAd()
        {
            if (interstitial == null) return new LoadingStarted();
            interstitialReady = true;
            if (loaded != null) loaded(interstitial);
            return new LoadingStarted { BooleanValue = true };
        }

        public IsReady IsInterstitialAdReady() { return new IsReady { BooleanValue = interstitialReady }; }

        /// <summary>The dismissal comes on the next frame, after the caller has noted the ad as shown.</summary>
        public AdShown ShowInterstitialAd()
        {
            if (!interstitialReady) return new AdShown();
            interstitialReady = false;
            Console.WriteLine("AD AmazonAds interstitial shown");
            Ad ad = interstitial;
            AmazonMobileAdsPump.Later(() => { if (dismissed != null) dismissed(ad); });
            return new AdShown { BooleanValue = true };
        }

        /// <summary>
        /// The placement is ignored here; the plugin uses its dock and alignment to place the
        /// banner.
        /// </summary>
        public Ad CreateFloatingBannerAd(Placement placement) { return new Ad { AdType = AdType.BannerAd }; }

        public LoadingStarted LoadAndShowFloatingBannerAd(Ad ad)
        {
            Console.WriteLine("AD AmazonAds banner shown");
            if (loaded != null) loaded(ad);
            return new LoadingStarted { BooleanValue = true };
        }

        /// <summary>
        /// Closing only prints the line, and the ad argument is ignored.
        /// </summary>
        public void CloseFloatingBannerAd(Ad ad) { Console.WriteLine("AD AmazonAds banner closed"); }
    }

    /// <summary>Runs the SDK's deferred callbacks in the next Update.</summary>
    internal class AmazonMobileAdsPump : UnityEngine.MonoBehaviour
    {
        private static AmazonMobileAdsPump pump;
        private static readonly List<Action> pending = new List<Action>();

        internal static void Later(Action action)
        {
            pending.Add(action);
            if (pump == null)
            {
                pump = new UnityEngine.GameObject("AmazonMobileAds").AddComponent<AmazonMobileAdsPump>();
                DontDestroyOnLoad(pump.gameObject);
            }
        }

        private void Update()
        {
            var actions = pending.ToArray();
            pending.Clear();
            foreach (var action in actions) action();
        }
    }
}
