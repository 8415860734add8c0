/*
 * Parameterless callback raised when the offerwall has opened.
 */
namespace CalbeVio.Ads.Offerwall
{
    public delegate void OnOfferwallOpenedDelegate();
}
