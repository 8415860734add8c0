/*
 * Bridges the Amazon mobile ads SDK to per-ad-type callbacks held in static fields.
 * InitOnStartInternal configures the SDK once from an AmazonAdsSettings and subscribes AdLoaded,
 * AdDismissed and AdFailedToLoad as SDK listeners. Those three read the ad's AdType and forward
 * each event to the matching banner or interstitial handler. The Set*Handler methods may run
 * before or after init, because the handlers are read when an event arrives. DestroyInternal
 * unsubscribes and clears the Inited flag, so a later InitOnStartInternal configures and
 * subscribes again.
 */
using System;
using CalbeVio.Logging;
using com.amazon.mas.cpt.ads;

namespace CalbeVio.Ads.Multipurpose.AmazonAds
{
    public class AmazonAdsBase
    {
        /// <summary>
        /// Process-wide guard shared by init and destroy. It is true while the three SDK listeners
        /// are registered, which keeps repeated InitOnStartInternal calls from adding them a second
        /// time.
        /// </summary>
        static bool Inited;

        /// <summary>
        /// Each handler field holds a single delegate: a Set call replaces the previous one, and
        /// setting null turns that callback off.
        /// </summary>
        protected static Action<Ad> BannerLoadedHandler;
        protected static Action<Ad> BannerFailedToLoadHandler;

        protected static Action<Ad> InterstitialLoadedHandler;
        protected static Action<Ad> InterstitialFailedToLoadHandler;
        protected static Action<Ad> InterstitialDismissedHandler;

        public static void DestroyInternal()
        {
            if (AmazonAdsBase.Inited)
            {
                AmazonAdsBase.Inited = false;

                // Passing the same static method groups as at registration produces delegates that
                // compare equal to the ones passed when the listeners were added.
                AmazonMobileAdsImpl.Instance.RemoveAdLoadedListener(AmazonAdsBase.AdLoaded);
                AmazonMobileAdsImpl.Instance.RemoveAdDismissedListener(AmazonAdsBase.AdDismissed);
                AmazonMobileAdsImpl.Instance.RemoveAdFailedToLoadListener(AmazonAdsBase.AdFailedToLoad);
            }
        }

		public static void InitOnStartInternal(AmazonAdsSettings settings)
        {
            if (Logging.Logging.IsDebugging)
            {
                Logging.Logging.Info("AmazonAdsBase", "InitOnStartInternal: " + AmazonAdsBase.Inited);
            }

            if (!AmazonAdsBase.Inited)
            {
                AmazonAdsBase.Inited = true;

                AmazonMobileAdsImpl.Instance.EnableLogging(new ShouldEnable {BooleanValue = settings.Logging});
                AmazonMobileAdsImpl.Instance.EnableTesting(new ShouldEnable {BooleanValue = settings.Testing});
                // Geo-location is switched off regardless of the settings; only logging and
                // testing come from AmazonAdsSettings.
                AmazonMobileAdsImpl.Instance.EnableGeoLocation(new ShouldEnable {BooleanValue = false});
                // GetAppKey picks the key by build target and yields an empty string on unmatched
                // targets.
                AmazonMobileAdsImpl.Instance.SetApplicationKey(new ApplicationKey {StringValue = settings.GetAppKey()});

                AmazonMobileAdsImpl.Instance.AddAdLoadedListener(AmazonAdsBase.AdLoaded);
                AmazonMobileAdsImpl.Instance.AddAdDismissedListener(AmazonAdsBase.AdDismissed);
                AmazonMobileAdsImpl.Instance.AddAdFailedToLoadListener(AmazonAdsBase.AdFailedToLoad);
            }
        }
		
        public static void SetBannerLoadedHandler(Action<Ad> handler)
        {
            AmazonAdsBase.BannerLoadedHandler = handler;
        }
		
        public static void SetBannerFailedToLoadHandler(Action<Ad> handler)
        {
            AmazonAdsBase.BannerFailedToLoadHandler = handler;
        }

        public static void SetInterstitialLoadedHandler(Action<Ad> handler)
        {
            AmazonAdsBase.InterstitialLoadedHandler = handler;
        }
		
        public static void SetInterstitialFailedToLoadHandler(Action<Ad> handler)
        {
            AmazonAdsBase.InterstitialFailedToLoadHandler = handler;
        }

        public static void SetInterstitialDismissedHandler(Action<Ad> handler)
        {
            AmazonAdsBase.InterstitialDismissedHandler = handler;
        }


        /// <summary>
        /// SDK listener. A loaded banner goes to BannerLoadedHandler and a loaded interstitial goes
        /// to InterstitialLoadedHandler; other ad types, or a handler left unset, are dropped.
        /// </summary>
        protected static void AdLoaded(Ad ad)
        {
			if (Logging.Logging.IsDebugging)
            {
                Logging.Logging.Log("AmazonAdsBase", "AdLoaded: " + ad.Identifier);
            }

            if (ad != null)
            {
                if (ad.AdType == AdType.BannerAd && AmazonAdsBase.BannerLoadedHandler != null)
                {
                    AmazonAdsBase.BannerLoadedHandler.Invoke(ad);
                }
                else if (ad.AdType == AdType.Interstitial && AmazonAdsBase.InterstitialLoadedHandler != null)
                {
                    AmazonAdsBase.InterstitialLoadedHandler.Invoke(ad);
                }
            }
        }

        /// <summary>
        /// Only interstitial dismissals are forwarded; a dismissed banner raises no callback.
        /// </summary>
        protected static void AdDismissed(Ad ad)
        {
			if (Logging.Logging.IsDebugging)
            {
                Logging.Logging.Log("AmazonAdsBase", "AdDismissed: " + ad.Identifier);
            }

            if (ad != null && ad.AdType == AdType.Interstitial && AmazonAdsBase.InterstitialDismissedHandler != null)
            {
                AmazonAdsBase.InterstitialDismissedHandler.Invoke(ad);
            }
        }

        /// <summary>
        /// Uses the same dispatch as AdLoaded but sends to the failed-to-load handlers. For
        /// example, a failed interstitial reaches InterstitialFailedToLoadHandler, and a failed
        /// banner with no handler set is ignored.
        /// </summary>
        protected static void AdFailedToLoad(Ad ad)
        {
			if (Logging.Logging.IsDebugging)
            {
                Logging.Logging.Log("AmazonAdsBase", "AdFailedToLoad: " + ad.Identifier);
            }
			
            if (ad != null)
            {
                if (ad.AdType == AdType.BannerAd && AmazonAdsBase.BannerFailedToLoadHandler != null)
                {
                    AmazonAdsBase.BannerFailedToLoadHandler.Invoke(ad);
                }
                else if (ad.AdType == AdType.Interstitial && AmazonAdsBase.InterstitialFailedToLoadHandler != null)
                {
                    AmazonAdsBase.InterstitialFailedToLoadHandler.Invoke(ad);
                }
            }
			
        }
    }
}
