/*
 * The two offerwall providers.
 */
namespace CalbeVio.Ads.Offerwall
{
    public enum OfferwallTypes
    {
        Tapjoy,
        Fyber
    }
}
