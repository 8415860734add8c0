/*
 * Parameterless callback raised when a banner has closed.
 */
using CalbeVio.Ads.Banner;

namespace CalbeVio.Ads.Banner
{
    public delegate void OnBannerClosedDelegate();
}
