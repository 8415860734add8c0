/*
 * App store billing backends, with Unknown for when none applies.
 */
namespace CalbeVio.Billing
{
    public enum BillingSystems
    {
        GooglePlay,
        AmazonAppStore,
        AppleAppStore,
        Unknown
    }
}
