/*
 * Interstitial singleton whose supported check always returns false and whose start hook only
 * logs, so it attaches no interstitial component and supports no build target.
 */
using JetBrains.Annotations;
using JetBrains.Annotations;

using CalbeVio.Logging;
using CalbeVio.Target;
using CalbeVio.Singleton;

using CalbeVio.Ads.Interstitial;

namespace CalbeVio.Ads.Interstitial.AppLovinTVOSNative
{
	public class AppLovinTVOSNativeSingleton : InterstitialSingletonBase<AppLovinTVOSNativeSingleton>
	{
		#region Construction
		public AppLovinTVOSNativeSingleton ()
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
		}

		[PublicAPI]
		public override bool IsSupportedPlatformOrEditor ()
		{
			return false;
		}
		#endregion
	}
}
