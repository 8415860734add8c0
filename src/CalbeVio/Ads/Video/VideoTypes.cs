/*
 * The three video ad providers.
 */
namespace CalbeVio.Ads.Video
{
	public enum VideoTypes
	{
		AdColony,
		Chartboost,
		UnityAds
	}
}
