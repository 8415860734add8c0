using CalbeVio.Logging;
using CalbeVio.Singleton;

namespace CalbeVio.Ads.Offerwall.Tapjoy
{
	/// <summary>
	/// Tapjoy offerwall singleton; it adds only a debug log on start to the shared base behaviour.
	/// </summary>
	public class TapjoySingleton : OfferwallSingletonBase<TapjoySingleton>
	{
		//ONLY public methods calls of any kind from the outside (to ensure kill working)

		///iNIT
		protected override void InitOnStart()
		{
			if(Logging.Logging.IsDebugging)Logging.Logging.Info(this,"InitOnStart");
		}
		
	}
}
