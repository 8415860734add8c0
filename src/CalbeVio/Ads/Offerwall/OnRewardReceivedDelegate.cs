/*
 * Callback that reports an offerwall reward as an int amount.
 */
namespace CalbeVio.Ads.Offerwall
{
    public delegate void OnRewardReceivedDelegate(int amount);
}
