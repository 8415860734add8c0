/*
 * Parameterless callback raised when a video ad has closed.
 */
namespace CalbeVio.Ads.Video
{
    public delegate void OnVideoClosedDelegate();
}
