/*
 * Parameterless callback raised when a survey has opened.
 */
namespace CalbeVio.Ads.Survey
{
    public delegate void OnSurveyOpenedDelegate();
}
