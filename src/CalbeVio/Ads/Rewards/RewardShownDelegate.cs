/*
 * Reward result callback; a call that omits rewardType passes null for it.
 */
namespace CalbeVio.Ads.Rewards
{
    public delegate void RewardShownDelegate(bool result, RewardTypes? rewardType = null);
}
