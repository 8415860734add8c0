/*
 * Shows an in-house banner by asking InHouseAdsSettings to display it at the configured position,
 * so success is reported at once with no load step. Each show queues a ReloadBanner call with the
 * in-house refresh rate, unless one is already pending. If the banner is still open when that call
 * runs, it is closed and the priority list is walked again.
 */
using CalbeVio.Ads.Multipurpose.AdMob;

using CalbeVio.Logging;
using CalbeVio.Threading;

namespace CalbeVio.Ads.Banner.InHouseAds {
	public class InHouseAds : BannerBase {
		/// <summary>
		/// True while a ReloadBanner call is queued, so repeated shows schedule only one.
		/// </summary>
		private bool HasReload;

		public InHouseAds() : base()
		{

		}

		protected override void InitOnStart()
		{
			if (Logging.Logging.IsDebugging)
			{
				Logging.Logging.Info(this, "InitOnStart");
			}
		}

		protected override void InitOnAwake()
		{
			if (Logging.Logging.IsDebugging)
			{
				Logging.Logging.Info(this, "InitOnAwake");
			}
		}

		protected override void ShowBannerInternal(BannerShownDelegate callbackResult)
		{
			if (Logging.Logging.IsDebugging)
			{
				Logging.Logging.Log(this, "ShowBannerInternal: " + BannerAvailable);
			}

			if (IsSupportedPlatform())
			{
				// Needs Settings.InHouseAdsSettings to be set; the display itself happens outside
				// this class.
				Settings.InHouseAdsSettings.InvokeShowBannerAd(Settings.BannerPosition);
				Settings.InvokeBannerOpened();

				BannerOpen = true;

				if (callbackResult != null) {
					callbackResult(true, BannerTypes.InHouse);
				}

				if (!HasReload) {
					HandleReload();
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

			if (IsSupportedPlatform())
			{
				// Only an open banner is closed, so the closed event fires once per show.
				if (BannerOpen) {
					Settings.InHouseAdsSettings.InvokeCloseBannerAd();

					Settings.InvokeBannerClosed();

					BannerOpen = false;

					return true;
				} else {
					return false;
				}
			}

			return false;
		}

		protected override bool IsSupportedPlatform()
		{
			return InHouseBannerAdsSingleton.Instance.IsSupportedPlatformOrEditor();
		}

		private void HandleReload()
		{
			if (Logging.Logging.IsDebugging)
			{
				Logging.Logging.Log(this, "HandleReload");
			}

			HasReload = true;

			ThreadingFromLoom.QueueOnMainThread(ReloadBanner, Settings.InHouseAdsSettings.RefreshRateInSeconds);
		}

		private void ReloadBanner()
		{
			// If the banner was closed before the timer fired, the flag is cleared and the next
			// show schedules a fresh reload.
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
	}
}
