/*
 * Holds the survey callbacks, provider configuration and an ordered list of survey types, and
 * links them to the provider singletons. The list comes from a caller-supplied function run in the
 * constructor and again at most hourly through RecomputePriorities, which registers this object on
 * newly listed types. The first GetSurvey call runs Init, registering this object on every listed
 * type, and GetNextAvailableSurvey returns the first singleton in list order that reports a
 * survey.
 */
using System;
using System.Collections.Generic;
using CalbeVio.Logging;
using CalbeVio.Ads.Survey.Pollfish;
using CalbeVio.Threading;
using CalbeVio.Singleton;

namespace CalbeVio.Ads.Survey {
    public class SurveySettings {
        /// <summary>
        /// Minimum gap between recomputations; the check uses &lt;=, so a call exactly 60 minutes
        /// after the last run is still skipped.
        /// </summary>
        private const int MINUTES_RECOMPUTE = 60;

        protected bool Initialized = false;

        private OnSurveyOpenedDelegate OnSurveyOpened;
        private OnSurveyClosedDelegate OnSurveyClosed;
        public OnSurveyFinishedDelegate OnSurveyFinished;

        /// <summary>
        /// Left at its default DateTime.MinValue by the constructor, so the first
        /// RecomputePriorities call passes the time check.
        /// </summary>
        private DateTime LastRecompute;

        public SurveySettings(Func<IList<SurveyTypes>> computePriorities, OnSurveyFinishedDelegate callbackFinished, OnSurveyOpenedDelegate callbackOpened, OnSurveyClosedDelegate callbackClosed, PollfishSettings pollfishSettings = null) {
            if (Logging.Logging.IsDebugging) CalbeVio.Logging.Logging.Info(this, "ctor");

            if (callbackFinished != null) OnSurveyFinished += callbackFinished;
            if (callbackOpened != null) OnSurveyOpened += callbackOpened;
            if (callbackClosed != null) OnSurveyClosed += callbackClosed;

            PollfishSettings = pollfishSettings;
            ComputePriorities = computePriorities;
            // computePriorities must be non-null, since it is called here straight away.
            Priorities = computePriorities();
        }

        public PollfishSettings PollfishSettings { get; set; }

        public IList<SurveyTypes> Priorities { get; protected set; }

        public Func<IList<SurveyTypes>> ComputePriorities { get; protected set; }

        public void InvokeSurveyOpened() {
            // The second null check runs when the queued action executes, because the delegate can
            // change between queuing and running.
            if (OnSurveyOpened != null) ThreadingHandler.Instance.QueueOnMainThread(() => { if (OnSurveyOpened != null) OnSurveyOpened(); });
        }

        public void InvokeSurveyClosed() {
            if (OnSurveyClosed != null) ThreadingHandler.Instance.QueueOnMainThread(() => { if (OnSurveyClosed != null) OnSurveyClosed(); });
        }

        public void InvokeSurveyFinished(int reward) {
            if (OnSurveyFinished != null) ThreadingHandler.Instance.QueueOnMainThread(() => { if (OnSurveyFinished != null) OnSurveyFinished(reward); });
        }

        public void RecomputePriorities() {
            if (Logging.Logging.IsDebugging) Logging.Logging.Info(this, "RecomputePriorities");

            // The timestamp is set before ComputePriorities runs, so a call that throws still
            // blocks further attempts for the hour.
            if (DateTime.UtcNow.Subtract(LastRecompute).TotalMinutes <= MINUTES_RECOMPUTE) return;
            LastRecompute = DateTime.UtcNow;

            IList<SurveyTypes> newPriorities = ComputePriorities();

            IList<SurveyTypes> newThatAreRegistered = newPriorities == null ? new List<SurveyTypes>(0) : new List<SurveyTypes>(newPriorities);
            IList<SurveyTypes> currentPriorities = Priorities == null ? new List<SurveyTypes>(0) : new List<SurveyTypes>(Priorities);

            foreach (SurveyTypes currentSlot in currentPriorities) {
                // List.Remove drops one occurrence per call: with current [Pollfish] and new
                // [Pollfish, Pollfish], one Pollfish is left and gets registered again.
                newThatAreRegistered.Remove(currentSlot);
            }

            foreach (SurveyTypes newSlot in newThatAreRegistered) {
                ISurveySingleton survey = GetSurvey(newSlot);
                if (survey != null) survey.RegisterSettings(this);
            }

            Priorities = newPriorities ?? new List<SurveyTypes>(0);
        }

        public void Init() {
            if (!Initialized) {
                // Set before the loop because GetSurvey calls Init again; without it the two would
                // recurse endlessly.
                Initialized = true;

                foreach (SurveyTypes SlotType in Priorities) {
                    ISurveySingleton singleton = GetSurvey(SlotType);
                    if (singleton != null) singleton.RegisterSettings(this);
                }
            }
        }

        public ISurveySingleton GetNextAvailableSurvey() {
            foreach (SurveyTypes SlotType in Priorities) {
                ISurveySingleton singleton = GetSurvey(SlotType);
                if (singleton != null && singleton.HasSurvey()) {
                    return singleton;
                }
            }

            // An empty list triggers a recompute, subject to the hourly limit.
            if (Priorities.Count == 0) RecomputePriorities();

            return null;
        }

        public ISurveySingleton GetSurvey(SurveyTypes surveyType) {
            Init();

            return surveyType.GetSurvey();
        }
    }
}
