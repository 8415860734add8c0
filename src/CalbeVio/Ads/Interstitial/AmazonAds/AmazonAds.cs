/*
 * Drives Amazon interstitials through the AmazonAdsBase helpers and the AmazonMobileAdsImpl
 * singleton. On start it initialises with the Amazon settings, registers the loaded, failed and
 * dismissed handlers, creates the interstitial and requests a load. FullscreenAvailable is set by
 * the loaded handler and cleared on show, failure and dismissal. AdShown records a successful show
 * so that the closed notification is sent once, on dismissal or on resume from pause. Every
 * dismissal or resume triggers a new load.
 */
using System;
using JetBrains.Annotations;

using com.amazon.mas.cpt.ads;

using CalbeVio.Ads.Multipurpose.AmazonAds;
using CalbeVio.Logging;
using CalbeVio.Ads;
using CalbeVio.Singleton;

using CalbeVio.Ads.Interstitial;

namespace CalbeVio.Ads.Interstitial.AmazonAds
{
	public class AmazonAds : InterstitialBase
	{
		#region Members
		private bool AdShown;
		#endregion

		#region Methods
		protected override void InitOnStart ()
		{
			if (Logging.Logging.IsDebugging)
			{
				Logging.Logging.Info (this, "InitOnStart");
			}

			if (IsSupportedPlatform())
			{
				AmazonAdsBase.InitOnStartInternal (Settings.AmazonAdsSettings);

				AmazonAdsBase.SetInterstitialLoadedHandler (InterstitialAdLoaded);
				AmazonAdsBase.SetInterstitialFailedToLoadHandler (InterstitialFailedToLoadAd);
				AmazonAdsBase.SetInterstitialDismissedHandler (InterstitialAdDismissed);

				AmazonMobileAdsImpl.Instance.CreateInterstitialAd ();

				CacheInterstitial ();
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
				Logging.Logging.Log (this, "ShowInterstitialInternal: " + FullscreenAvailable);
			}

			if (IsSupportedPlatform())
			{
				// Reset before the attempt, so a failed show leaves no closed notification
				// pending.
				AdShown = false;

				// The local flag and the SDK's ready state must both be true before showing.
				if (FullscreenAvailable && AmazonMobileAdsImpl.Instance.IsInterstitialAdReady().BooleanValue) 
				{
					FullscreenAvailable = false;

					com.amazon.mas.cpt.ads.AdShown showResult = AmazonMobileAdsImpl.Instance.ShowInterstitialAd(); 

					if (showResult.BooleanValue) 
					{
						if (Logging.Logging.IsDebugging) 
						{
							Logging.Logging.Log (this, "ShowInterstitialInternal: Opened");
						}

						Settings.InvokeInterstitialOpened ();
						AdShown = true;
						return true;
				    }
				}

                // Reached when the ad was not ready or the SDK reported that the show failed; the
                // flag is cleared in either case.
                FullscreenAvailable = false;

                return false;
            }

			return false;
		}

		protected override bool IsSupportedPlatform ()
		{
			return AmazonAdsSingleton.Instance.IsSupportedPlatformOrEditor ();
		}

		private void CacheInterstitial ()
		{
			if (Logging.Logging.IsDebugging) 
			{
				Logging.Logging.Log (this, "CacheInterstitial");
			}

			try
			{
			    // Skips the load when an ad is already known to be ready.
			    if (FullscreenAvailable && AmazonMobileAdsImpl.Instance.IsInterstitialAdReady ().BooleanValue)
			    {
					if (Logging.Logging.IsDebugging)
					{
						Logging.Logging.Log (this, "CacheInterstitial -- not as available");
					}

                    return;
				}

				if (!AmazonMobileAdsImpl.Instance.LoadInterstitialAd ().BooleanValue)
				{
					if (Logging.Logging.IsDebugging)
					{
						Logging.Logging.Log (this, "CacheInterstitial: load failed");
					}

					// When the SDK rejects the load request, the flag falls back to the SDK's own
					// ready state.
					FullscreenAvailable = AmazonMobileAdsImpl.Instance.IsInterstitialAdReady ().BooleanValue;
				}
			} catch (Exception e)
			{
				if (Logging.Logging.IsDebugging)
				{
					Logging.Logging.Log (this, "CacheInterstitial error: " + e.Message);
				}

				// Any SDK exception leaves the interstitial marked unavailable instead of
				// propagating.
				FullscreenAvailable = false;
			}
		}

		void OnApplicationQuit()
		{
			if (IsSupportedPlatform ())
			{
				// Releases the Amazon SDK state when the application quits.
				AmazonAdsBase.DestroyInternal ();
			}
		}

		public void InterstitialAdLoaded (Ad ad)
		{
			FullscreenAvailable = true;

			if (Logging.Logging.IsDebugging)
			{
				Logging.Logging.Log (this, "InterstitialAdLoaded: " + ad.Identifier);
			}
		}

		public void InterstitialAdDismissed (Ad ad)
		{
			if (Logging.Logging.IsDebugging)
			{
				Logging.Logging.Log (this, "InterstitialAdDismissed: " + ad.Identifier);
			}

			// Closed is reported only for an ad this component showed successfully; clearing
			// AdShown first stops a later resume from reporting it again.
			if (AdShown)
			{
				AdShown = false;
				Settings.InvokeInterstitialClosed ();
			}

			FullscreenAvailable = false;
			CacheInterstitial ();
		}

		public void InterstitialFailedToLoadAd (Ad ad)
		{
			FullscreenAvailable = false;

			if (Logging.Logging.IsDebugging)
			{
				Logging.Logging.Log (this, "InterstitialFailedToLoadAd: " + ad.Identifier);
			}
		}

		void OnApplicationPause (bool pauseStatus)
		{
			if (Logging.Logging.IsDebugging) 
			{
				Logging.Logging.Log (this, "OnApplicationPause: " + pauseStatus);
			}

			if (IsSupportedPlatform() && !pauseStatus) 
			{
				// A resume after a successful show also sends the closed notification, and
				// clearing AdShown keeps it to one.
				if (AdShown)
				{
					Settings.InvokeInterstitialClosed ();
					AdShown = false;
				}

				FullscreenAvailable = false;
				CacheInterstitial ();
			}
		}
		#endregion
	}
}
