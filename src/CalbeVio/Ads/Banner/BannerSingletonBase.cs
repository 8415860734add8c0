/*
 * Base for the provider singletons that front a BannerBase component: ShowBanner, CloseBanner and
 * IsBannerOpen forward to it, and give false results while none exists. Settings registered before
 * the subclass creates the component in InitOnStart are only stored, so Start passes them on
 * afterwards.
 */
using UnityEngine;

using CalbeVio.Logging;

using CalbeVio.Target;

using CalbeVio.Singleton;

namespace CalbeVio.Ads.Banner
{
	public abstract class BannerSingletonBase<T> : Singleton<T>, IBannerSingleton where T : MonoBehaviour
	{
		protected BannerBase Banner;

		protected BannerSettings Settings;

		protected BannerSingletonBase() : base()
		{
		}

		protected abstract void InitOnStart();

		private void Start()
		{
			InitOnStart();

			if (Settings != null)
			{
				RegisterSettings(Settings);
			}
		}

		public virtual void ShowBanner(BannerShownDelegate callbackResult)
		{
			if (Logging.Logging.IsDebugging)
			{
				Logging.Logging.Log(this, "ShowBanner");
			}

			if (Banner != null)
			{
				Banner.ShowBanner(callbackResult);
			} else if (callbackResult != null)
			{
				callbackResult(false, null);
			}
		}

		public virtual bool CloseBanner()
		{
			if (Logging.Logging.IsDebugging)
			{
				Logging.Logging.Log(this, "CloseBanner");
			}

			return Banner != null && Banner.CloseBanner();
		}

		public bool IsBannerOpen()
		{
			return Banner != null && Banner.IsBannerOpen();
		}

		public virtual bool IsSupportedPlatformOrEditor()
		{
			// Default check: any Android or any iOS target; subclasses may narrow it.
			return (BuildTarget.IsAnyAndroid(true) ||
				BuildTarget.IsAnyIOS(true));
		}

		public void RegisterSettings(BannerSettings settings)
		{
			if (Logging.Logging.IsDebugging)
			{
				Logging.Logging.Info(this, "RegisterSettings");
			}

			Settings = settings;

			// The component receives settings only once it exists; Start repeats this call for
			// that case.
			if (IsSupportedPlatformOrEditor() &&
				Banner != null &&
				Settings != null)
			{
				Banner.RegisterSettings(settings);
			}
		}

		private new void OnApplicationPause(bool pauseStatus)
		{
			if (Logging.Logging.IsDebugging)
			{
				Logging.Logging.Info(this, "OnApplicationPause: " + pauseStatus);
			}

			// On resume the priority list may be recomputed; RecomputePrioritiesBanner itself
			// limits this to once per interval.
			if (!pauseStatus)
			{
				Settings.RecomputePrioritiesBanner();
			}
		}
	}
}
