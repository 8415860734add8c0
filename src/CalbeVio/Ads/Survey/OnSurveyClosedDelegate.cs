/*
 * Parameterless callback raised when a survey has closed.
 */
namespace CalbeVio.Ads.Survey
{
    public delegate void OnSurveyClosedDelegate();
}
