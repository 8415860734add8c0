/*
 * "More games" screen service with the same shape as the fullscreen interstitial, including the
 * shared InterstitialSettings type.
 */
using CalbeVio.Ads.Interstitial.InHouseAds;

namespace CalbeVio.Ads.Interstitial
{
	public interface IMoreGamesSingleton
	{
		bool HandlesBackKeyItSelf();
		bool IsMoreGamesOpen();
		bool HasMoreGames();
		bool ShowMoreGames();
		bool IsSupportedPlatformOrEditor();
		void RegisterSettings(InterstitialSettings settings);
	}
}
