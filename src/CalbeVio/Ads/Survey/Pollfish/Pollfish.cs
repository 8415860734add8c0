/*
 * Keeps the state of one Pollfish survey slot and turns survey events, which arrive as calls to
 * its private handlers with string payloads, into SurveySettings notifications. surveyReceived
 * parses the payload into AvailableCharacteristics and raises Available. surveyOpened and
 * surveyClosed toggle Open and queue the matching callbacks, and surveyCompleted pays out
 * GetPotentialReward and clears the slot. Several handlers read Settings, so it must be registered
 * through SurveyBase.RegisterSettings before events come in.
 */
using CalbeVio.Infrastructure;
using CalbeVio.Logging;
using CalbeVio.Singleton;
using UnityEngine;
using System;

namespace CalbeVio.Ads.Survey.Pollfish {
    public class Pollfish : SurveyBase {
        /// <summary>
        /// Parsed type and price of the survey on offer; null means no price is known, which makes
        /// GetPotentialReward return 0.
        /// </summary>
        private SurveyCharacteristics AvailableCharacteristics = null;

        public Pollfish() {
        }

        override protected void InitOnStart() {
            if (Logging.Logging.IsDebugging) CalbeVio.Logging.Logging.Info(this, "InitOnStart");
        }

        override protected void InitOnAwake() {
            String name = gameObject.name;

            if (Logging.Logging.IsDebugging) CalbeVio.Logging.Logging.Log(this, "InitOnAwake: " + name);
        }

        private void InitPollfish() {
            Open = false;
            Available = false;
            AvailableCharacteristics = null;
        }

        override protected bool ShowSurveyInternal() {
            return false;
        }

        override protected void OnApplicationPauseInternal(bool pauseStatus) {
            if (Logging.Logging.IsDebugging) CalbeVio.Logging.Logging.Log(this, "OnApplicationPauseInternal: " + pauseStatus);
        }

        override protected bool IsSupportedPlatform() {
            return false;
        }

        private void shouldQuit() {
            if (Logging.Logging.IsDebugging) CalbeVio.Logging.Logging.Log(this, "shouldQuit");

            Singleton<BackKeyHandler>.Instance.InvokeApplicationBackKeyHandler();
        }

        private void surveyNotAvailable() {
            if (Logging.Logging.IsDebugging) CalbeVio.Logging.Logging.Log(this, "surveyNotAvailable");

            Available = false;
            AvailableCharacteristics = null;
        }

        private void surveyClosed() {
            if (Logging.Logging.IsDebugging) CalbeVio.Logging.Logging.Log(this, "surveyClosed");

            // The Open check keeps a close that had no prior open from raising OnSurveyClosed.
            if (Open) {
                Settings.InvokeSurveyClosed();
                Open = false;
            }
            else if (Logging.Logging.IsDebugging) Logging.Logging.Log(this, "surveyClosed must have been called on init");
        }

        private void surveyOpened() {
            if (Logging.Logging.IsDebugging) CalbeVio.Logging.Logging.Log(this, "surveyOpened");

            Settings.InvokeSurveyOpened();
            Open = true;
        }

        private void surveyReceived(String shortSurveyAndSurveyPrice) {
            SurveyCharacteristics sc = SurveyCharacteristics.parse(shortSurveyAndSurveyPrice);

            if (Logging.Logging.IsDebugging) CalbeVio.Logging.Logging.Log(this, "surveyReceived (" + shortSurveyAndSurveyPrice + "):" + (sc != null ? sc.ShortSurvey + "/" + sc.Price : "null"));

            // Stored even when parsing failed, so a bad payload clears the stored price; Available
            // is only raised here, so a null result leaves it as it was.
            AvailableCharacteristics = sc;
            if (sc != null) Available = true;
        }

        private void surveyCompleted(String shortSurveyAndSurveyPrice) {
            SurveyCharacteristics sc = SurveyCharacteristics.parse(shortSurveyAndSurveyPrice);

            if (Logging.Logging.IsDebugging) CalbeVio.Logging.Logging.Log(this, "surveyCompleted: " + (sc != null ? sc.ShortSurvey + "/" + sc.Price : "null"));

            // The reward comes from the characteristics kept by surveyReceived, not from sc, which
            // is only logged, so it must be read before the next line clears them; the delegate is
            // called directly rather than queued like the open and close callbacks.
            if (Settings.OnSurveyFinished != null) Settings.OnSurveyFinished(GetPotentialReward());
            AvailableCharacteristics = null;
            Available = false;
        }

        override public int GetPotentialReward() {
            // Example: Price 40 with a multiplier of 0.5 gives Ceiling(20.0) = 20, then capped by
            // MaxReward.
            return AvailableCharacteristics == null ? 0 : Settings.PollfishSettings.GetReward(AvailableCharacteristics.Price);
        }

        public bool BackKeyPressed() {
            return false;
        }
    }
}
