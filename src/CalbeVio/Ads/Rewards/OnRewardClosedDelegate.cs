/*
 * Parameterless callback raised when a reward view has closed.
 */
namespace CalbeVio.Ads.Rewards
{
	public delegate void OnRewardClosedDelegate();
}
