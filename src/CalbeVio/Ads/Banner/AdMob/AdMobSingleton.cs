/*
 * Adds the AdMob banner component to its own GameObject at Start and passes on any settings
 * already registered.
 */
using CalbeVio.Logging;

using CalbeVio.Singleton;

using CalbeVio.Target;

namespace CalbeVio.Ads.Banner.AdMob
{
	public class AdMobSingleton : BannerSingletonBase<AdMobSingleton>
	{
		public AdMobSingleton() : base()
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
				Banner = gameObject.AddComponent<AdMob>();

				if (IsSupportedPlatformOrEditor() &&
					Banner != null &&
					Settings != null)
				{
					Banner.RegisterSettings(Settings);
				}
			}
		}

		public override bool IsSupportedPlatformOrEditor()
		{
			// This check is narrower than the base one: it accepts Android only for the Google
			// Play target, plus any iOS target.
			return (BuildTarget.IsAndroidGooglePlay(true) ||
				BuildTarget.IsAnyIOS(true));
		}
	}
}
