/*
 * Base component for one provider's banner. The public ShowBanner and CloseBanner apply the
 * platform check before calling the subclass's internal versions, and Update watches the screen
 * orientation. Subclasses share BannerOpen and BannerAvailable with this class and read Settings,
 * which is stored only on a supported platform.
 */
using UnityEngine;


using CalbeVio.Logging;
using CalbeVio.Threading;

namespace CalbeVio.Ads.Banner
{
	public abstract class BannerBase : MonoBehaviour
	{
		protected BannerSettings Settings;

		protected bool BannerAvailable;

		protected bool BannerOpen;

		protected bool ReloadOnOrientationChange;

		/// <summary>
		/// Starts false, so the first Update in landscape counts as a change.
		/// </summary>
		private bool IsLandscape;

		protected abstract void InitOnStart();

		protected abstract void InitOnAwake();

		protected abstract void ShowBannerInternal(BannerShownDelegate callbackResult);

		protected abstract bool CloseBannerInternal();

		protected abstract bool IsSupportedPlatform();

		private void Start()
		{
			InitOnStart();
		}

		private void Awake()
		{
			InitOnAwake();
		}

		public void ShowBanner(BannerShownDelegate callbackResult)
		{
			if (IsSupportedPlatform())
			{
				ShowBannerInternal(callbackResult);
				return;
			}

			if (callbackResult != null)
			{
				callbackResult(false, null);
			}
		}

		public bool CloseBanner()
		{
			return IsSupportedPlatform() && CloseBannerInternal();
		}

		public bool IsBannerOpen()
		{
			return BannerOpen;
		}

		public void RegisterSettings(BannerSettings settings)
		{
			if (Logging.Logging.IsDebugging)
			{
				Logging.Logging.Info(this, "registerSettings");
			}

			if (IsSupportedPlatform())
			{
				Settings = settings;
			}
		}

		protected virtual void OrientationChangeCodeWhenNotOpen()
		{
			CloseBanner();
		}

		private bool IsLandscapeOrientation()
		{
			// Example: a 1920 by 1080 screen is landscape; a square screen counts as portrait.
			return Screen.width > Screen.height;
		}

		private void Update()
		{
			if (!ReloadOnOrientationChange)
			{
				return;
			}

			bool landscape = IsLandscapeOrientation();

			if (landscape != IsLandscape)
			{
				if (BannerOpen)
				{
					// An open banner is closed, then ShowNextAvailableBanner is queued on the main
					// thread to show a banner again from the top of the priority list.
					CloseBanner();

					ThreadingHandler.Instance.QueueOnMainThread(
						() =>
						{
							Settings.ShowNextAvailableBanner(null);
						}
					);
				} else
				{
					OrientationChangeCodeWhenNotOpen();
				}

				IsLandscape = landscape;
			}
		}
	}
}
