/*
 * Callback raised when a survey finishes, carrying the int reward.
 */
namespace CalbeVio.Ads.Survey
{
    public delegate void OnSurveyFinishedDelegate(int reward);
}
