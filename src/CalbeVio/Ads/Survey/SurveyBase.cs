/*
 * Abstract MonoBehaviour for one survey provider: Unity's Awake, Start and OnApplicationPause
 * messages are routed to subclass hooks, and Available and Open hold the state subclasses update.
 */
using CalbeVio.Logging;
using UnityEngine;

namespace CalbeVio.Ads.Survey {
    public abstract class SurveyBase : MonoBehaviour {
        protected SurveySettings Settings;
        protected bool Available = false;
        protected bool Open = false;

        public abstract int GetPotentialReward();

        abstract protected bool IsSupportedPlatform();

        abstract protected void OnApplicationPauseInternal(bool pauseStatus);

        private void Start() {
            InitOnStart();
        }

        abstract protected void InitOnStart();

        private void Awake() {
            InitOnAwake();
        }

        abstract protected void InitOnAwake();

        private void OnApplicationPause(bool pauseStatus) {
            if (Logging.Logging.IsDebugging) CalbeVio.Logging.Logging.Info(this, "OnApplicationPause: " + pauseStatus);

            OnApplicationPauseInternal(pauseStatus);
        }

        public bool ShowSurvey() {
            // Short-circuits, so ShowSurveyInternal never runs on an unsupported platform.
            return IsSupportedPlatform() && ShowSurveyInternal();
        }

        abstract protected bool ShowSurveyInternal();

        public bool HasSurvey() {
            return Available;
        }

        public void RegisterSettings(SurveySettings settings) {
            if (Logging.Logging.IsDebugging) Logging.Logging.Info(this, "registerSettings");

            // On unsupported platforms Settings stays null, so subclass code that reads it must
            // only run where IsSupportedPlatform is true.
            if (IsSupportedPlatform()) Settings = settings;
        }
    }
}
