/*
 * Reward providers, which hold one value.
 */
namespace CalbeVio.Ads.Rewards
{
	public enum RewardTypes
	{
		Kiip
	}
}
