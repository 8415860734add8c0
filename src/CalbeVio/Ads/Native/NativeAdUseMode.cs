/*
 * Mode argument for UseNativeAd, either Forget or MoveToEnd.
 */
namespace CalbeVio.Ads.Native
{
    public enum NativeAdUseMode
    {
        Forget,
        MoveToEnd
    }
}
