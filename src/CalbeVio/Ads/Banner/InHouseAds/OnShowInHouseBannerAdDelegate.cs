/*
 * Callback raised when an in-house banner shows, with its BannerPosition.
 */
namespace CalbeVio.Ads.Banner.InHouseAds
{
    public delegate void OnShowInHouseBannerAdDelegate(BannerPosition position);
}
