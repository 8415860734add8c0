/*
 * Parameterless callback raised when the offerwall has closed.
 */
namespace CalbeVio.Ads.Offerwall
{
    public delegate void OnOfferwallClosedDelegate();
}
