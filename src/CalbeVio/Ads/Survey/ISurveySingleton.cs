/*
 * Survey service: potential reward, availability, showing, platform support and SurveySettings
 * registration.
 */
namespace CalbeVio.Ads.Survey
{
	public interface ISurveySingleton
	{
		int GetPotentialReward();
		bool HasSurvey();
		bool ShowSurvey();
		bool IsSupportedPlatformOrEditor();
		void RegisterSettings(SurveySettings settings);
	}
}
