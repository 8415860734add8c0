/*
 * Generic base for survey singletons that fronts one SurveyBase in Survey and forwards show,
 * availability, reward and settings calls to it, answering false or 0 while Survey is null.
 * Settings are stored even before Survey exists and passed on again in Start after the subclass
 * hook runs, and each resume from pause asks them to recompute priorities.
 */
using CalbeVio.Logging;
using CalbeVio.Singleton;
using CalbeVio.Target;
using UnityEngine;

namespace CalbeVio.Ads.Survey {
    public abstract class SurveySingletonBase<T> : Singleton<T>, ISurveySingleton where T : MonoBehaviour {
        protected SurveyBase Survey = null;

        protected SurveySettings Settings = null;

        // allow childs to extend it to get simple singleton instances
        protected SurveySingletonBase() {
        }

        private void Start() {
            InitOnStart();

            // Hands settings given before Start to a Survey created in InitOnStart.
            if (Settings != null) RegisterSettings(Settings);
        }

        protected abstract void InitOnStart();

        public bool ShowSurvey() {
            if (Logging.Logging.IsDebugging) CalbeVio.Logging.Logging.Log(this, "ShowSurvey");

            return Survey != null && Survey.ShowSurvey();
        }

        public bool HasSurvey() {
            if (Logging.Logging.IsDebugging) CalbeVio.Logging.Logging.Info(this, "HasSurvey");

            return Survey != null && Survey.HasSurvey();
        }

        public bool IsSupportedPlatformOrEditor() {
            return BuildTarget.IsAnyAndroid(true) || BuildTarget.IsAnyIOS(true);
        }

        public void RegisterSettings(SurveySettings settings) {
            if (Logging.Logging.IsDebugging) Logging.Logging.Info(this, "RegisterSettings");

            this.Settings = settings;

            // Forwarding needs a supported target and an existing Survey; otherwise the settings
            // are only kept for the Start pass.
            if (IsSupportedPlatformOrEditor() && Survey != null) Survey.RegisterSettings(settings);
        }

        public int GetPotentialReward() {
            return Survey != null ? Survey.GetPotentialReward() : 0;
        }

        private void OnApplicationPause(bool pauseStatus) {
            if (Logging.Logging.IsDebugging) CalbeVio.Logging.Logging.Info(this, "OnApplicationPause: " + pauseStatus);

            // Only a resume (pauseStatus false) triggers the recompute, which SurveySettings
            // limits to once an hour.
            if (!pauseStatus && Settings != null) {
                Settings.RecomputePriorities();
            }
        }
    }
}
