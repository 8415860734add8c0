/*
 * Manages a single Google Mobile Ads interstitial, loading one on start, on resume from pause and
 * after each close, and showing it only once the load event has marked it available. The inherited
 * FullscreenAvailable flag means loaded and not yet shown, and FullscreenOpen means currently on
 * screen; the SDK event handlers set both, and CacheFullscreen reads them to avoid a redundant
 * reload. FreeFullscreen unhooks all four handlers before destroying the ad. Opened and closed
 * events are forwarded to the shared settings.
 */
using System;
using JetBrains.Annotations;

using CalbeVio.Ads.Multipurpose.AdMob;
using CalbeVio.Logging;
using CalbeVio.Ads;
using CalbeVio.Ads.Interstitial;
using CalbeVio.Singleton;
using CalbeVio.Threading;

namespace CalbeVio.Ads.Interstitial.AdMob
{
	public class AdMob : InterstitialBase
	{
		#region Members
		private GoogleMobileAds.Api.InterstitialAd Interstitial;
		#endregion

		#region Methods
		protected override void InitOnStart ()
		{
			if (Logging.Logging.IsDebugging)
			{
				Logging.Logging.Info (this, "InitOnStart");
			}

			if (IsSupportedPlatform ())
			{
				string rootId = ThreadingHandler.Instance.tag;

				if (string.IsNullOrEmpty (rootId))
				{
				}

				// Starts the first load; the ad becomes showable only after AdLoaded fires.
				CacheFullscreen ();
			}
		}

		protected override void InitOnAwake ()
		{
			if (Logging.Logging.IsDebugging)
			{
				Logging.Logging.Info (this, "InitOnAwake");
			}
		}

		protected override bool ShowMoreGamesInternal ()
		{
			return false;
		}

		protected override bool ShowFullscreenInternal ()
		{
			if (Logging.Logging.IsDebugging) 
			{
				Logging.Logging.Log (this, "ShowFullscreenInternal: " + FullscreenAvailable + "/" + (Interstitial != null && Interstitial.IsLoaded()));
			}
			
			if (IsSupportedPlatform() && FullscreenAvailable && Interstitial != null && Interstitial.IsLoaded()) 
			{
				// Cleared before showing so a second call cannot show the same ad; AdClosed then
				// loads a fresh one.
				FullscreenAvailable = false;

				Interstitial.Show ();
				return true;
			}
			return false;
		}

		protected override bool IsSupportedPlatform ()
		{
			return AdMobSingleton.Instance.IsSupportedPlatformOrEditor ();
		}

		private void FreeFullscreen ()
		{
			if (Interstitial != null)
			{
				if (Logging.Logging.IsDebugging)
				{
					Logging.Logging.Log (this, "FreeFullscreen");
				}

				FullscreenAvailable = false;

				Interstitial.AdFailedToLoad -= AdFailedToLoad;
				Interstitial.AdLoaded -= AdLoaded;
				Interstitial.AdClosed -= AdClosed;
				Interstitial.AdOpened -= AdOpened;
				// The handlers were removed first, so events from the discarded ad no longer reach
				// this component.
				Interstitial.Destroy ();
				Interstitial = null;
			} else if (Logging.Logging.IsDebugging)
			{
				Logging.Logging.Log (this, "FreeFullscreen no as not available");
			}
		}

		private void CacheFullscreen ()
		{
            // No reload happens while an ad is on screen; AdClosed calls this again once it ends.
            if (FullscreenOpen) {
                if (Logging.Logging.IsDebugging) {
                    Logging.Logging.Log(this, "CacheFullscreen - not as open");
                }

                return;
            }
            
            if (FullscreenAvailable && Interstitial != null) {
                if (Logging.Logging.IsDebugging) {
                    Logging.Logging.Log(this, "CacheFullscreen - not as already available");
                }

                return;
            }

            // Covers the in-between state, such as an ad object whose load failed: that object is
            // freed before a new one is created.
            if (Interstitial != null || FullscreenAvailable) {
                FreeFullscreen();
            }
            
            if (Logging.Logging.IsDebugging) {
                Logging.Logging.Log(this, "CacheFullscreen as not available");
            }

			Interstitial = new GoogleMobileAds.Api.InterstitialAd (Settings.AdMobSettings.GetAdUnitInterstitial ());

			GoogleMobileAds.Api.AdRequest.Builder requestBuilder = new GoogleMobileAds.Api.AdRequest.Builder ();
            
			GoogleMobileAds.Api.AdRequest request = requestBuilder.Build ();

			Interstitial.AdFailedToLoad += AdFailedToLoad;
			Interstitial.AdLoaded += AdLoaded;
			Interstitial.AdClosed += AdClosed;
			Interstitial.AdOpened += AdOpened;

			// Loading is asynchronous, and AdLoaded or AdFailedToLoad reports the outcome.
			Interstitial.LoadAd (request);
		}

		private void AdFailedToLoad (object sender, GoogleMobileAds.Api.AdFailedToLoadEventArgs args)
		{
            if (Logging.Logging.IsDebugging) {
                Logging.Logging.Log(this, "AdFailedToLoad: " + args.Message);
            }
        }

        private void AdLoaded (object sender, EventArgs args)
		{
            if (Logging.Logging.IsDebugging) {
                Logging.Logging.Log(this, "AdLoaded");
            }

            FullscreenAvailable = true;
        }

        private void AdClosed (object sender, EventArgs args)
		{
            if (Logging.Logging.IsDebugging)
			{
				Logging.Logging.Log (this, "AdClosed");
			}

			// Closed is reported only if AdOpened was seen, so each opened notification is paired
			// with one closed notification.
			if (FullscreenOpen)
			{
				Settings.InvokeInterstitialClosed ();
			}

		    FullscreenAvailable = false;
		    FullscreenOpen = false;

			// Requests the next ad right away so one is ready for the following show.
			CacheFullscreen ();
		}

		private void AdOpened (object sender, EventArgs args)
		{
			if (Logging.Logging.IsDebugging)
			{
				Logging.Logging.Log (this, "AdOpened");
			}

			Settings.InvokeInterstitialOpened ();
		    FullscreenOpen = true;
		}

		private void OnDisable ()
		{
			if (Logging.Logging.IsDebugging)
			{
				Logging.Logging.Log (this, "OnDisable");
			}

			// Releases the ad and its handlers when the component is disabled.
			FreeFullscreen ();
		}

		void OnApplicationPause (bool pauseStatus)
		{
			if (Logging.Logging.IsDebugging)
			{
				Logging.Logging.Info (this, "OnApplicationPause: " + pauseStatus);
			}

			// Runs only on resume, when pauseStatus is false; CacheFullscreen skips the reload if
			// an ad is open or already loaded.
			if (IsSupportedPlatform() && !pauseStatus) 
			{
				CacheFullscreen ();
			}
		}
		#endregion
	}
}
