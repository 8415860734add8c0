/*
 * Provides the banner singleton for in-house ads. On start, when the Android or iOS build-target
 * check passes, it adds an InHouseAds component to its own game object and registers the shared
 * settings with it. Later show and close requests are forwarded to that component.
 */
using JetBrains.Annotations;

using CalbeVio.Logging;
using CalbeVio.Target;
using CalbeVio.Singleton;

using CalbeVio.Ads.Banner;

namespace CalbeVio.Ads.Banner.InHouseAds
{
	public class InHouseBannerAdsSingleton : BannerSingletonBase<InHouseBannerAdsSingleton>
	{
		#region Construction
		public InHouseBannerAdsSingleton ()
		{
		}
		#endregion

		#region Overrides/Implementations
		protected override void InitOnStart ()
		{
			if (Logging.Logging.IsDebugging)
			{
				Logging.Logging.Info (this, "InitOnStart");
			}

			if (IsSupportedPlatformOrEditor ())
			{
				Banner = gameObject.AddComponent<InHouseAds> ();

				if (IsSupportedPlatformOrEditor () && Banner != null && Banner != null)
				{
					Banner.RegisterSettings (Settings);
				}
			}

		}

		public override void ShowBanner (BannerShownDelegate callbackResult)
		{
			if (Logging.Logging.IsDebugging)
			{
				Logging.Logging.Log (this, "ShowBanner");
			}

			if (Banner != null)
			{
				Banner.ShowBanner (callbackResult);
			} else
			{
				if (callbackResult != null)
				{
					// With no banner component attached, the caller is still answered, with false
					// and a null result.
					callbackResult (false, null);
				}
			}
		}

		public override bool CloseBanner ()
		{
			if (Logging.Logging.IsDebugging)
			{
				Logging.Logging.Log (this, "CloseBanner");
			}

			// Returns false when no component exists; otherwise returns the component's own
			// result.
			return Banner != null && Banner.CloseBanner();
		}

		public override bool IsSupportedPlatformOrEditor ()
		{
			return BuildTarget.IsAnyAndroid (true) || BuildTarget.IsAnyIOS (true);
		}
		#endregion
	}
}
