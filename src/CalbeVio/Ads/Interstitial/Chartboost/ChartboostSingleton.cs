/*
 * Interstitial singleton for Chartboost. On start, if its inherited supported check passes, it
 * adds a Chartboost component to its game object and registers the shared settings with it. The
 * component's own supported check refers back to this singleton.
 */
using JetBrains.Annotations;
using JetBrains.Annotations;

using CalbeVio.Logging;
using CalbeVio.Target;
using CalbeVio.Singleton;

using CalbeVio.Ads.Interstitial;

namespace CalbeVio.Ads.Interstitial.Chartboost
{
	public class ChartboostSingleton : InterstitialSingletonBase<ChartboostSingleton>
	{
		#region Construction
		public ChartboostSingleton ()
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
				Interstitial = gameObject.AddComponent<Chartboost> ();

				if (IsSupportedPlatformOrEditor () && Interstitial != null && Settings != null)
				{
					Interstitial.RegisterSettings (Settings);
				}
			}
		}
		#endregion
	}
}
