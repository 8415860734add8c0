/*
 * Keeps a Google Mobile Ads BannerView loaded but hidden, and shows it only after its AdLoaded
 * event has set BannerAvailable. CacheBanner builds and requests a fresh view. Closing hides the
 * view and swaps in a new hidden one at once, so each show uses a fresh load. A load failure while
 * the banner is on screen closes it and hands over to the next provider in the settings' priority
 * list.
 */
using UnityEngine;



using CalbeVio.Ads.Multipurpose.AdMob;

using CalbeVio.Logging;
using CalbeVio.Threading;



using GoogleMobileAds.Api;

namespace CalbeVio.Ads.Banner.AdMob
{
	public class AdMob : BannerBase
	{
		private BannerView Banner;

		public AdMob() : base()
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
				CacheBanner();
			}
		}

		protected override void InitOnAwake()
		{
			if (Logging.Logging.IsDebugging)
			{
				Logging.Logging.Info(this, "InitOnAwake");
			}

			// Makes BannerBase.Update react to portrait/landscape switches; with the banner
			// closed, that reaction is OrientationChangeCodeWhenNotOpen.
			ReloadOnOrientationChange = true;
		}

		protected override void OrientationChangeCodeWhenNotOpen()
		{
			// Clearing the flag stops CacheBanner's early return, so the view built for the old
			// orientation is freed and a new one is requested.
			BannerAvailable = false;

			CacheBanner();
		}

		protected override void ShowBannerInternal(BannerShownDelegate callbackResult)
		{
			if (Logging.Logging.IsDebugging)
			{
				Logging.Logging.Log(this, "ShowBannerInternal: " + BannerAvailable);
			}

			// BannerAvailable is set only by AdLoaded, so a view that is still loading or has
			// failed reports false here.
			if (IsSupportedPlatform() &&
				BannerAvailable &&
				Banner != null)
			{
				Banner.Show();

				Settings.InvokeBannerOpened();

				BannerOpen = true;

				if (callbackResult != null)
				{
					callbackResult(true, BannerTypes.AdMob);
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
				BannerOpen &&
				Banner != null)
			{
				Banner.Hide();

				if (BannerOpen)
				{
					Settings.InvokeBannerClosed();

					BannerOpen = false;

					// Clearing the flag makes CacheBanner below free the closed view and load a
					// new hidden one for the next show.
					BannerAvailable = false;

					CacheBanner();

					return true;
				} else
				{
					CacheBanner();

					return false;
				}
			}

			return false;
		}

		protected override bool IsSupportedPlatform()
		{
			return AdMobSingleton.Instance.IsSupportedPlatformOrEditor();
		}

		private void FreeBanner()
		{
			if (Banner != null)
			{
				if (Logging.Logging.IsDebugging)
				{
					Logging.Logging.Log(this, "FreeBanner");
				}

				BannerAvailable = false;

				// Detaching the handlers before Destroy keeps the discarded view from reaching
				// AdLoaded or AdFailedToLoad and setting flags for its replacement.
				Banner.AdFailedToLoad -= AdFailedToLoad;
				Banner.AdLoaded -= AdLoaded;
				Banner.AdClosed -= AdClosed;
				Banner.AdOpened -= AdOpened;

				Banner.Destroy();
				Banner = null;
			} else
			{
				if (Logging.Logging.IsDebugging)
				{
					Logging.Logging.Log(this, "FreeBanner no as not available");
				}
			}
		}

		private AdPosition GetPosition()
		{
			if (Settings.BannerPosition == BannerPosition.BottomCenter)
			{
				return AdPosition.Bottom;
			}

			return AdPosition.Top;
		}

		private void CacheBanner()
		{
			// A loaded view is kept. A view that has not loaded yet, or a flag left set without a
			// view, is freed and rebuilt.
			if (BannerAvailable &&
				Banner != null)
			{
				if (Logging.Logging.IsDebugging)
				{
					Logging.Logging.Log(this, "CacheBanner - not as already available");
				}

				return;
			}

			if (Banner != null ||
				BannerAvailable)
			{
				FreeBanner();
			}

			if (Logging.Logging.IsDebugging)
			{
				Logging.Logging.Log(this, "CacheBanner as not available");
			}

			// Settings must already be registered, since the ad unit comes from
			// Settings.AdMobSettings.
			Banner = new BannerView(Settings.AdMobSettings.GetAdUnitBanner(), AdSize.SmartBanner, GetPosition());

			var adBuilder = new AdRequest.Builder();
			var ad = adBuilder.Build();

			Banner.AdFailedToLoad += AdFailedToLoad;
			Banner.AdLoaded += AdLoaded;
			Banner.AdClosed += AdClosed;
			Banner.AdOpened += AdOpened;

			Banner.LoadAd(ad);

			Banner.Hide();
		}

		private void AdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
		{
			if (CalbeVio.Logging.Logging.IsDebugging)
			{
				Logging.Logging.Log(this, "AdFailedToLoad: " + args.Message);
			}

			// Only an open banner triggers the fallback, and it is queued onto the main thread. A
			// failure while hidden just leaves BannerAvailable false.
			if (BannerOpen)
			{
				ThreadingHandler.Instance.QueueOnMainThread(
					() =>
					{
						CloseBannerInternal();
						Settings.ShowNextAvailableBanner(null);
					}
				);
			}
		}

		private void AdLoaded(object sender, System.EventArgs args)
		{
			if (CalbeVio.Logging.Logging.IsDebugging)
			{
				Logging.Logging.Log(this, "AdLoaded");
			}

			BannerAvailable = true;
		}

		private void AdClosed(object sender, System.EventArgs args)
		{

			if (CalbeVio.Logging.Logging.IsDebugging)
			{
				Logging.Logging.Log(this, "AdClosed");
			}
		}

		private void AdOpened(object sender, System.EventArgs args)
		{

			if (CalbeVio.Logging.Logging.IsDebugging)
			{
				Logging.Logging.Log(this, "AdOpened");
			}
		}

		private new void OnDisable()
		{
			if (CalbeVio.Logging.Logging.IsDebugging)
			{
				Logging.Logging.Log(this, "OnDisable");
			}

			FreeBanner();
		}

		private new void OnApplicationPause(bool pauseStatus)
		{
			if (CalbeVio.Logging.Logging.IsDebugging)
			{
				Logging.Logging.Info(this, "OnApplicationPause: " + pauseStatus);
			}

			// On resume (pauseStatus false), a banner is requested again if none has loaded.
			if (IsSupportedPlatform() &&
				!pauseStatus &&
				!BannerAvailable)
			{
				CacheBanner();
			}
		}
	}
}
