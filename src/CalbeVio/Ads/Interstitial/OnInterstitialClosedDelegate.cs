/*
 * Parameterless callback raised when an interstitial has closed.
 */
namespace CalbeVio.Ads.Interstitial
{
    public delegate void OnInterstitialClosedDelegate();
}
