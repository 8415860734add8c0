/*
 * The two native ad backends, one of them in-house.
 */
namespace CalbeVio.Ads.Native
{
    public enum NativeTypes
    {
        PubNative,
        InHouseAds
    }
}
