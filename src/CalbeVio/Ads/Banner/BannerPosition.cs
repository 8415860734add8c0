/*
 * Banner screen placements, centered at either the top or the bottom.
 */
namespace CalbeVio.Ads.Banner
{
	public enum BannerPosition
	{
		TopCenter,
		BottomCenter
	}
}
