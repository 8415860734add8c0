/*
 * Five banner ad sources, including the InHouse option.
 */
namespace CalbeVio.Ads.Banner
{
	public enum BannerTypes
	{
		AdMob,
		AmazonAds,
		IAd,
		MobFox,
		InHouse
	}
}
