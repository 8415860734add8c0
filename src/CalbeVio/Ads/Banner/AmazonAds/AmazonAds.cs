/*
 * Shows an Amazon floating banner whose result arrives later through BannerAdLoaded or
 * BannerFailedToLoadAd. Both report to the callback stored by the last ShowBannerInternal. After
 * each successful load, a timed reload is queued. If the banner is still open when the reload
 * fires, it is closed and the priority list is walked again.
 */
using UnityEngine;


using CalbeVio.Ads.Multipurpose.AmazonAds;

using CalbeVio.Logging;

using com.amazon.mas.cpt.ads;

using CalbeVio.Threading;

namespace CalbeVio.Ads.Banner.AmazonAds
{
	public class AmazonAds : BannerBase
	{
		private Ad Ad;

		/// <summary>
		/// The callback is kept after use, so every later load or failure event reports to it until
		/// the next ShowBannerInternal replaces it.
		/// </summary>
		private BannerShownDelegate CallbackLastLoadResult;

		/// <summary>
		/// True while a ReloadBanner call is queued, so repeated loads schedule only one.
		/// </summary>
		private bool HasReload;

		public AmazonAds() : base()
		{

		}

		protected override void InitOnStart()
		{
			if (Logging.Logging.IsDebugging)
			{
				Logging.Logging.Info(this, "InitOnStart");
			}

			if (IsSupportedPlatform())
			{
				AmazonAdsBase.InitOnStartInternal(Settings.AmazonAdsSettings);

				AmazonAdsBase.SetBannerLoadedHandler(BannerAdLoaded);
				AmazonAdsBase.SetBannerFailedToLoadHandler(BannerFailedToLoadAd);

				// Created once at start, centered and docked to the top or bottom according to
				// Settings.BannerPosition.
				Ad = AmazonMobileAdsImpl.Instance.CreateFloatingBannerAd(new Placement()
					{
						HorizontalAlign = HorizontalAlign.CENTER,
					Dock = GetPosition(),
					AdFit = AdFit.FIT_AD_SIZE
					});
			}
		}

		protected override void InitOnAwake()
		{
			if (Logging.Logging.IsDebugging)
			{
				Logging.Logging.Info(this, "InitOnAwake");
			}
		}

		private Dock GetPosition()
		{
			if (Settings.BannerPosition == BannerPosition.BottomCenter)
			{
				return Dock.BOTTOM;
			}

			return Dock.TOP;
		}

		protected override void ShowBannerInternal(BannerShownDelegate callbackResult)
		{
			if (Logging.Logging.IsDebugging)
			{
				Logging.Logging.Log(this, "ShowBannerInternal ");
			}

			if (IsSupportedPlatform())
			{
				CallbackLastLoadResult = callbackResult;

				// Any banner still open is closed first, which also raises the closed event.
				CloseBanner();

				LoadingStarted loadingStarted = AmazonMobileAdsImpl.Instance.LoadAndShowFloatingBannerAd(Ad);

				// When loading does not start, the failure is reported at once; otherwise the
				// outcome comes later through the load handlers.
				if (!loadingStarted.BooleanValue)
				{
					if (CallbackLastLoadResult != null)
					{
						CallbackLastLoadResult(false, null);
					}
				}

				return;
			}

			if (callbackResult != null)
			{
				callbackResult(false, null);
			}
		}

		protected override bool CloseBannerInternal()
		{
			if (Logging.Logging.IsDebugging)
			{
				Logging.Logging.Log(this, "CloseBannerInternal: " + BannerOpen);
			}

			if (IsSupportedPlatform() &&
				BannerOpen)
			{
				AmazonMobileAdsImpl.Instance.CloseFloatingBannerAd(Ad);

				BannerOpen = false;

				Settings.InvokeBannerClosed();

				return true;
			}

			return false;
		}

		private void HandleReload()
		{
			if (Logging.Logging.IsDebugging)
			{
				Logging.Logging.Log(this, "HandleReload");
			}

			HasReload = true;

			ThreadingFromLoom.QueueOnMainThread(ReloadBanner, Settings.AmazonAdsSettings.RefreshRateBannerInSeconds);
		}

		private void ReloadBanner()
		{
			// If the banner was closed before the timer fired, only the flag is cleared, and the
			// next load schedules a new reload.
			if (!BannerOpen)
			{
				HasReload = false;

				return;
			}

			if (BannerOpen)
			{
				HasReload = false;

				CalbeVio.Threading.ThreadingHandler.Instance.QueueOnMainThread(
					() =>
					{
						if (BannerOpen)
						{
							// ShowNextAvailableBanner walks the priority list from its first
							// entry, so it can pick this provider again.
							CloseBannerInternal();
							Settings.ShowNextAvailableBanner(null);
						}
					}
				);
			} else
			{
				HasReload = false;
			}
		}

		protected override bool IsSupportedPlatform()
		{
			return AmazonAdsSingleton.Instance.IsSupportedPlatformOrEditor();
		}

		private void OnApplicationQuit()
		{
			if (IsSupportedPlatform())
			{
				AmazonAdsBase.DestroyInternal();
			}
		}
		public void BannerAdLoaded(Ad ad)
		{
			if (CalbeVio.Logging.Logging.IsDebugging)
			{
				CalbeVio.Logging.Logging.Log(this, "BannerAdLoaded: " + ad.Identifier);
			}

			// The loaded ad replaces the one created in InitOnStart, so later close calls target
			// it.
			Ad = ad;

			BannerOpen = true;

			Settings.InvokeBannerOpened();

			if (CallbackLastLoadResult != null)
			{
				CallbackLastLoadResult(true, BannerTypes.AmazonAds);
			}

			if (!HasReload)
			{
				HandleReload();
			}
		}

		public void BannerFailedToLoadAd(Ad ad)
		{
			if (CalbeVio.Logging.Logging.IsDebugging)
			{
				CalbeVio.Logging.Logging.Log(this, "BannerFailedToLoadAd: " + ad.Identifier);
			}

			BannerOpen = false;

			if (CallbackLastLoadResult != null)
			{
				CallbackLastLoadResult(false, null);
			}
		}
	}
}
