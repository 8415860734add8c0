/*
 * Adds the AmazonAds banner component to its own GameObject at Start and forwards any settings
 * already registered. It keeps the base platform check, which accepts any Android or any iOS
 * target.
 */
using CalbeVio.Logging;

using CalbeVio.Singleton;

namespace CalbeVio.Ads.Banner.AmazonAds
{
	public class AmazonAdsSingleton : BannerSingletonBase<AmazonAdsSingleton>
	{
		public AmazonAdsSingleton() : base()
		{

		}

		protected override void InitOnStart()
		{
			if (Logging.Logging.IsDebugging)
			{
				Logging.Logging.Info(this, "InitOnStart");
			}

			if (IsSupportedPlatformOrEditor())
			{
				Banner = gameObject.AddComponent<AmazonAds>();

				if (IsSupportedPlatformOrEditor() &&
					Banner != null &&
					Settings != null)
				{
					Banner.RegisterSettings(Settings);
				}
			}
		}
	}
}
