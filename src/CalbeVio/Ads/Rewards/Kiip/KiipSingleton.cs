using CalbeVio.Logging;
using CalbeVio.Target;
using CalbeVio.Singleton;

namespace CalbeVio.Ads.Rewards.Kiip
{
	/// <summary>
	/// Kiip singleton; it narrows supported platforms to Google Play and iOS.
	/// </summary>
	public class KiipSingleton : RewardSingletonBase<KiipSingleton>
	{
		//ONLY public methods calls of any kind from the outside (to ensure kill working)

		///iNIT
		protected override void InitOnStart()
		{
			if(Logging.Logging.IsDebugging)Logging.Logging.Info(this,"InitOnStart");
		}


		public override bool IsSupportedPlatformOrEditor()
		{	
			// Amazon Android is excluded, so the Kiip component gets no settings there.
			return BuildTarget.IsAndroidGooglePlay() || BuildTarget.IsAnyIOS();
		}
	}
}
