/*
 * Joins the fullscreen interstitial and more-games singleton interfaces, adding no members.
 */
namespace CalbeVio.Ads.Interstitial
{
	public interface IFullscreenAndMoreGamesInterstitialSingleton : IFullscreenInterstitialSingleton, IMoreGamesSingleton
	{
	}
}
