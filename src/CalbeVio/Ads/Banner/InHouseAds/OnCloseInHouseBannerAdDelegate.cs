/*
 * Parameterless callback raised when an in-house banner closes.
 */
namespace CalbeVio.Ads.Banner.InHouseAds
{
    public delegate void OnCloseInHouseBannerAdDelegate();
}
