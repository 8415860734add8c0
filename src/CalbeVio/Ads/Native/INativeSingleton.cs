/*
 * Native ad service: check whether an ad of a NativeAdType exists, take one with UseNativeAd under
 * a NativeAdUseMode, keep an ad with MemorizeAd, and register NativeSettings.
 */
namespace CalbeVio.Ads.Native
{
    public interface INativeSingleton
    {
        bool HasNative(NativeAdType adType);
        bool IsSupportedPlatformOrEditor();
        NativeAdBase UseNativeAd(NativeAdUseMode useMode, NativeAdType adType);
        void RegisterSettings(NativeSettings settings);
        void MemorizeAd(NativeAdBase ad);
    }
}
