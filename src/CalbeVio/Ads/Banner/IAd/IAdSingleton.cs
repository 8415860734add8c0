/*
 * Singleton limited to iOS targets. Its InitOnStart adds no banner component, so ShowBanner
 * reports false and CloseBanner returns false.
 */
using CalbeVio.Logging;

using CalbeVio.Singleton;

using CalbeVio.Target;

namespace CalbeVio.Ads.Banner.IAd
{
	public class IAdSingleton : BannerSingletonBase<IAdSingleton>
	{
		public IAdSingleton() : base()
		{

		}

		protected override void InitOnStart()
		{
			if (Logging.Logging.IsDebugging)
			{
				Logging.Logging.Info(this, "InitOnStart");
			}
		}

		public override bool IsSupportedPlatformOrEditor()
		{
			return BuildTarget.IsAnyIOS(true);
		}
	}
}
