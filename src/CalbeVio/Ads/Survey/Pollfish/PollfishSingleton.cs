/*
 * Singleton entry point for the Pollfish survey; the generic base supplies show, availability,
 * reward and settings handling.
 */
using CalbeVio.Logging;
using CalbeVio.Singleton;

namespace CalbeVio.Ads.Survey.Pollfish {
    public class PollfishSingleton : SurveySingletonBase<PollfishSingleton> {
        // allow childs to extend it to get simple singleton instances
        public PollfishSingleton() {
        }

        override protected void InitOnStart() {
            if (Logging.Logging.IsDebugging) CalbeVio.Logging.Logging.Log(this, "InitOnStart");
        }

        public bool BackKeyPressed() {
            // Survey must be a Pollfish here, since the explicit cast throws InvalidCastException
            // for any other SurveyBase.
            return Survey != null && ((Pollfish)Survey).BackKeyPressed();
        }
    }
}
