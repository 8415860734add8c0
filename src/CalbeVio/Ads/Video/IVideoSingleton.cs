/*
 * Video ad service: query open state and availability, show, check support, and register
 * VideoSettings.
 */
namespace CalbeVio.Ads.Video
{
	public interface IVideoSingleton
	{
		bool IsVideoOpen();
		bool HasVideo();
		bool ShowVideo();
		bool IsSupportedPlatformOrEditor();
		void RegisterSettings(VideoSettings settings);
	}
}
