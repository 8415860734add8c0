/*
 * Parameterless callback raised when a reward view has opened.
 */
namespace CalbeVio.Ads.Rewards
{
	public delegate void OnRewardOpenedDelegate();
}
