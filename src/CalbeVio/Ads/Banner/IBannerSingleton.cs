/*
 * Banner ad service: show with a BannerShownDelegate callback, close, query open state and
 * platform support, and register BannerSettings.
 */
using CalbeVio.Ads.Banner.InHouseAds;

namespace CalbeVio.Ads.Banner
{
	public interface IBannerSingleton
	{
		bool IsBannerOpen();
		void ShowBanner(BannerShownDelegate callbackResult);
		bool IsSupportedPlatformOrEditor();
		bool CloseBanner();
		void RegisterSettings(BannerSettings settings);
	}
}
