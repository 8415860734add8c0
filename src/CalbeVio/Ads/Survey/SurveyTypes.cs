/*
 * Survey providers, which hold one value.
 */
namespace CalbeVio.Ads.Survey
{
	public enum SurveyTypes
	{
		Pollfish
	}
}
