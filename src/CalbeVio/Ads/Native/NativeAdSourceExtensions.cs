/*
 * Maps a NativeAdSource to the singleton that should serve an ad.
 */
using CalbeVio.Ads.Native.InHouseAds;
using CalbeVio.Ads.Native.PubNative;

namespace CalbeVio.Ads.Native
{
    public static class NativeAdSourceExtensions
    {
        public static INativeSingleton GetNative(this NativeAdSource nativeAdSource, NativeSettings nativeSettings, NativeAdType adType)
        {
            switch (nativeAdSource)
            {
                case NativeAdSource.PubNative:
                    return nativeSettings.GetNative(NativeTypes.PubNative);

                case NativeAdSource.InHouse:
                    return nativeSettings.GetNative(NativeTypes.InHouseAds);

                // NativeAdConfiguration and any unlisted value ask the settings for the next
                // available source for adType; the two fixed cases ignore adType.
                case NativeAdSource.NativeAdConfiguration:
                default:
                    return nativeSettings.GetNextAvailableNative(adType);
            }
        }
    }
}
