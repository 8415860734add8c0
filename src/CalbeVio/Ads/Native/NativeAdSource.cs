/*
 * Serializable choice of where native ad content comes from, one of three sources.
 */
namespace CalbeVio.Ads.Native
{
    [System.Serializable]
    public enum NativeAdSource
    {
        NativeAdConfiguration,
        PubNative,
        InHouse
    }
}
