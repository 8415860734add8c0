/*
 * Fullscreen interstitial service: show it, check availability and open state, report whether it
 * handles the back key itself, and register InterstitialSettings.
 */
using CalbeVio.Ads.Interstitial.InHouseAds;

namespace CalbeVio.Ads.Interstitial
{
	public interface IFullscreenInterstitialSingleton
	{
		bool HandlesBackKeyItSelf();
		bool IsFullscreenOpen();
		bool HasFullscreen();
		bool ShowFullscreen();
		bool IsSupportedPlatformOrEditor();
		void RegisterSettings(InterstitialSettings settings);
	}
}
