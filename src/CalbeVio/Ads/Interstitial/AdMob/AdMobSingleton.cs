/*
 * Interstitial singleton for AdMob. On start, when the build target is Google Play Android or any
 * iOS, it adds an AdMob component to its game object and registers the shared settings with it.
 * The AdMob component's own supported check calls back into this singleton.
 */
using JetBrains.Annotations;
using JetBrains.Annotations;

using CalbeVio.Logging;
using CalbeVio.Target;
using CalbeVio.Singleton;

using CalbeVio.Ads.Interstitial;

namespace CalbeVio.Ads.Interstitial.AdMob
{
	public class AdMobSingleton : InterstitialSingletonBase<AdMobSingleton>
	{
		#region Construction
		public AdMobSingleton ()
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
				Interstitial = gameObject.AddComponent<AdMob> ();

				if (IsSupportedPlatformOrEditor () && Interstitial != null && Settings != null)
				{
					Interstitial.RegisterSettings (Settings);
				}
			}
		}

		[PublicAPI]
		public override bool IsSupportedPlatformOrEditor ()
		{
			return BuildTarget.IsAndroidGooglePlay (true) || BuildTarget.IsAnyIOS (true);
		}
		#endregion
	}
}
