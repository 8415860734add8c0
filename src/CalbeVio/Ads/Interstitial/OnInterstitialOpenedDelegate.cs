/*
 * Parameterless callback raised when an interstitial has opened.
 */
namespace CalbeVio.Ads.Interstitial
{
    public delegate void OnInterstitialOpenedDelegate();
}
