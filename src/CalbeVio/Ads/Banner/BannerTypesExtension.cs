/*
 * Maps each BannerTypes value to its provider singleton and reports whether that singleton already
 * exists. GetBanner goes through each class's Instance, while IsInstantiated only reads
 * HasInstance, which lets CloseAllBanners skip providers that were never set up. Values not listed
 * give null and false.
 */
using CalbeVio.Ads.Banner.AdMob;
using CalbeVio.Ads.Banner.AmazonAds;
using CalbeVio.Ads.Banner.IAd;
using CalbeVio.Ads.Banner.MobFox;
using CalbeVio.Ads.Banner.InHouseAds;

using CalbeVio.Logging;
using CalbeVio.Singleton;


namespace CalbeVio.Ads.Banner
{
	internal static class BannerTypesExtension
	{
		public static IBannerSingleton GetBanner(this BannerTypes bannerType)
		{
			switch (bannerType)
			{
				case BannerTypes.AdMob:
					{
						return AdMobSingleton.Instance;
					}

				case BannerTypes.AmazonAds:
					{
						return AmazonAdsSingleton.Instance;
					}

				case BannerTypes.IAd:
					{
						return IAdSingleton.Instance;
					}

				case BannerTypes.MobFox:
					{
						return MobFoxSingleton.Instance;
					}

				case BannerTypes.InHouse:
					{
						return InHouseBannerAdsSingleton.Instance;
					}

				default:
					{
						// Callers such as ShowNextAvailableBanner treat null as a failed provider.
						return null;
					}
			}
		}

		public static bool IsInstantiated(this BannerTypes bannerType)
		{
			switch (bannerType)
			{
				case BannerTypes.AdMob:
					{
						return AdMobSingleton.HasInstance;
					}

				case BannerTypes.AmazonAds:
					{
						return AmazonAdsSingleton.HasInstance;
					}

				case BannerTypes.IAd:
					{
						return IAdSingleton.HasInstance;
					}

				case BannerTypes.MobFox:
					{
						return MobFoxSingleton.HasInstance;
					}

				case BannerTypes.InHouse:
					{
						return InHouseBannerAdsSingleton.HasInstance;
					}

				default:
					{
						return false;
					}
			}
		}
	}
}
