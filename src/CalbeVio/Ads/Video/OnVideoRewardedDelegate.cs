/*
 * Parameterless callback raised when a video ad grants its reward.
 */
namespace CalbeVio.Ads.Video
{
    public delegate void OnVideoRewardedDelegate();
}
