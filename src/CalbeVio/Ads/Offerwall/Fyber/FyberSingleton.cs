using CalbeVio.Logging;
using CalbeVio.Singleton;

namespace CalbeVio.Ads.Offerwall.Fyber
{
	/// <summary>
	/// Fyber offerwall singleton; it adds only a debug log on start to the shared base behaviour.
	/// </summary>
	public class FyberSingleton : OfferwallSingletonBase<FyberSingleton>
	{
		//ONLY public methods calls of any kind from the outside (to ensure kill working)

		///iNIT
		protected override void InitOnStart()
		{
			if(Logging.Logging.IsDebugging)Logging.Logging.Info(this,"FyberSingleton.Start");
		}
	}
}
