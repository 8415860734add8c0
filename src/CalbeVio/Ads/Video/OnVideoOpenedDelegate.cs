/*
 * Parameterless callback raised when a video ad has opened.
 */
namespace CalbeVio.Ads.Video
{
    public delegate void OnVideoOpenedDelegate();
}
