/*
 * Reward service: show a reward by key with a RewardShownDelegate, check support, and register
 * settings.
 */
namespace CalbeVio.Ads.Rewards
{
	public interface IRewardSingleton
	{
		void ShowReward (string rewardKey, RewardShownDelegate result);
		bool IsSupportedPlatformOrEditor ();
		void RegisterSettings(RewardsSettings settings);
	}
}
