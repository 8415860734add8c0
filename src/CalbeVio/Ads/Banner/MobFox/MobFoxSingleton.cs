/*
 * Banner singleton whose supported check accepts Google Play Android and any iOS build target. Its
 * start hook only logs, so unlike the in-house singleton it attaches no banner component.
 */
using JetBrains.Annotations;
using JetBrains.Annotations;

using CalbeVio.Logging;
using CalbeVio.Target;
using CalbeVio.Singleton;

using CalbeVio.Ads.Banner;

namespace CalbeVio.Ads.Banner.MobFox
{
	public class MobFoxSingleton : BannerSingletonBase<MobFoxSingleton>
	{
		#region Construction
		public MobFoxSingleton ()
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
			return BuildTarget.IsAndroidGooglePlay (true) || BuildTarget.IsAnyIOS (true);
		}
		#endregion
	}
}
