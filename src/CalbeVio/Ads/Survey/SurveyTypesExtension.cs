/*
 * Maps each SurveyTypes value to its singleton; only Pollfish is mapped, and other values give
 * null or false, which SurveySettings skips.
 */
using CalbeVio.Ads.Survey.Pollfish;
using CalbeVio.Singleton;

namespace CalbeVio.Ads.Survey {
    static class SurveyTypesExtension {
        public static ISurveySingleton GetSurvey(this SurveyTypes surveyType) {
            switch (surveyType) {
                case SurveyTypes.Pollfish:
                    return PollfishSingleton.Instance;
                default:
                    return null;
            }
        }

        public static bool IsInstantiated(this SurveyTypes surveyType) {
            switch (surveyType) {
                case SurveyTypes.Pollfish:
                    // Reports whether the instance exists without going through Instance.
                    return PollfishSingleton.HasInstance;
                default:
                    return false;
            }
        }
    }
}
