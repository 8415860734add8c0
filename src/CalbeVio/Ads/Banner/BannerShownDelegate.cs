/*
 * Banner result callback; a call that omits bannerType passes null for it.
 */
using CalbeVio.Ads.Banner;

namespace CalbeVio.Ads.Banner
{
    public delegate void BannerShownDelegate(bool result, BannerTypes? bannerType = null);
}
