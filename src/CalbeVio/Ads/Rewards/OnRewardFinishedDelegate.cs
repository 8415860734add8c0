/*
 * Callback raised when a reward finishes, carrying the int reward.
 */
namespace CalbeVio.Ads.Rewards
{
    public delegate void OnRewardFinishedDelegate(int reward);
}
