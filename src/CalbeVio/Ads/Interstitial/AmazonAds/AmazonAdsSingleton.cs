using JetBrains.Annotations;
using JetBrains.Annotations;

using CalbeVio.Logging;
using CalbeVio.Target;
using CalbeVio.Singleton;

using CalbeVio.Ads.Interstitial;

namespace CalbeVio.Ads.Interstitial.AmazonAds
{
	public class AmazonAdsSingleton : InterstitialSingletonBase<AmazonAdsSingleton>
	{
		#region Construction
		public AmazonAdsSingleton ()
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
				// Added on any platform where the base check passes; availability is also checked
				// inside AmazonAds itself.
				Interstitial = gameObject.AddComponent<AmazonAds> ();

				if (IsSupportedPlatformOrEditor () && Interstitial != null && Settings != null)
				{
					Interstitial.RegisterSettings (Settings);
				}
			}
		}
		#endregion
	}
}
