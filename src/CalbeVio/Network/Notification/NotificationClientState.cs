/*
 * Holds the client-side record for one notification: its JSON, how often it was handled
 * positively, negatively or neutrally, when it was last shown, and its lifecycle state. The JSON
 * is parsed through NotificationFactory into a cached notification object. That object supplies
 * the limits and frequency, and it receives a callback whenever the user handles the notification.
 * Each mutating call except the ...FromPersist setters sets IsDirty so the owner can decide to
 * save. The ...ForPersist getters and ...FromPersist setters convert each field to and from
 * strings.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using MiniJSON;

using CalbeVio.Network.Notification;
using CalbeVio.Network.Notification.Internal;
using CalbeVio.Logging;

namespace CalbeVio.Network.Notification
{
    public class NotificationClientState
    {
        /// <summary>
        /// Passed to Prepare when the notification object is built, so it must be set before the
        /// JSON property is first assigned.
        /// </summary>
        private MonoBehaviour Behaviour;

        /// <summary>
        /// Cached result of parsing _JSON; it is cleared whenever the JSON changes and rebuilt on
        /// the next read of Notification.
        /// </summary>
        private InternalNotificationBase _notification;
        private String _JSON;

        public NotificationClientState(MonoBehaviour behaviour, String json = null,
            Int32 showsPositive = 0, Int32 showsNegative = 0, Int32 showsNeutral = 0, Int64 lastShown = 0L, Int64 lastShownPositive = 0L,
            NotificationStates state = NotificationStates.Finished
        )
        {
            // Assigned first because the JSON setter below immediately builds and prepares the
            // notification, and that reads Behaviour.
            Behaviour = behaviour;

            // _JSON is still null here, so the setter never takes its same-value shortcut during
            // construction and always parses once.
            this.JSON = (json == null ? String.Empty : json);
            ShowsNegative = showsNegative;
            ShowsPositive = showsPositive;
            ShowsNeutral = showsNeutral;
            LastShown = lastShown;
            LastShownPositive = lastShownPositive;

            State = state;
        }

        public InternalNotificationBase Notification
        {
            get
            {
                // Parsing is lazy, and it never yields null here: the factory returns an unknown
                // notification for unreadable JSON instead.
                if (_notification == null)
                {
                    _notification = NotificationFactory.CreateFromJSON(JSON);
                    _notification.Prepare(Behaviour);
                }
                return _notification;
            }
        }
        public String JSON
        {
            get
            {
                return _JSON;
            }
            protected set
            {
                // An equal string keeps the cached notification and whatever Prepare set up, so
                // resending unchanged JSON does not reparse it.
                if (value != null && _JSON != null && value.Equals(_JSON))
                {
                    if (Logging.Logging.IsDebugging) Logging.Logging.Info(this, "Resetting JSON: no, as same");
                    return;
                }
                if (Logging.Logging.IsDebugging) Logging.Logging.Info(this, "Resetting JSON: yes, as different");

                _JSON = value;
                // Dropping the cache before forcing creation makes the next read parse the new
                // value instead of returning the old object.
                _notification = null;
                ForceNotificationCreation();
            }
        }

        /// <summary>
        /// Reads Notification only for its side effect of parsing and preparing straight away; the
        /// value is handed to the empty Dummy method.
        /// </summary>
        private void ForceNotificationCreation()
        {
            var notification = Notification;
            Dummy(notification);
        }
        private void Dummy(InternalNotificationBase @not)
        {
        }

        public Int32 ShowsPositive { get; protected set; }
        public Int32 ShowsNegative { get; protected set; }
        public Int32 ShowsNeutral { get; protected set; }
        public Int64 LastShown { get; protected set; }
        public Int64 LastShownPositive { get; protected set; }
        public NotificationStates State { get; protected set; }
        public bool IsDirty { get; protected set; }

        /// <summary>
        /// Marks the entry dirty even when the JSON was equal and nothing was reparsed.
        /// </summary>
        public void UpdateJSON(String json)
        {
            this.JSON = json;
            this.IsDirty = true;
        }
        public void SetUndirty()
        {
            IsDirty = false;
        }

        public void UpdateState(NotificationStates state)
        {
            State = state;
            IsDirty = true;
        }

        public String GetJSONForPersist()
        {
            return JSON;
        }
        public String GetShowsPositiveForPersist()
        {
            return ShowsPositive.ToString();
        }
        public String GetShowsNegativeForPersist()
        {
            return ShowsNegative.ToString();
        }
        public String GetShowsNeutralForPersist()
        {
            return ShowsNeutral.ToString();
        }
        public String GetLastShownForPersist()
        {
            return LastShown.ToString();
        }
        public String GetLastShownPositiveForPersist()
        {
            return LastShownPositive.ToString();
        }
        public String GetStateForPersist()
        {
            return State.ToString();
        }

        public bool SetJSONFromPersist(String value)
        {
            // A null string is stored as empty and reported through a false result.
            Boolean result = value != null;
            JSON = value == null ? String.Empty : value;
            return result;
        }
        /// <summary>
        /// Each numeric setter parses the persisted text. Null, non-numeric or out-of-range input
        /// resets the field to zero and returns false. For example, "5" gives 5 and true, while
        /// "abc" gives 0 and false.
        /// </summary>
        public bool SetShowsPositiveFromPersist(String value)
        {
            Boolean result = false;
            try
            {
                ShowsPositive = Int32.Parse(value);
                result = true;
            }
            catch (Exception ex)
            {
                ShowsPositive = 0;
            }
            return result;
        }
        public bool SetShowsNegativeFromPersist(String value)
        {
            Boolean result = false;
            try
            {
                ShowsNegative = Int32.Parse(value);
                result = true;
            }
            catch (Exception ex)
            {
                ShowsNegative = 0;
            }
            return result;
        }
        public bool SetShowsNeutralFromPersist(String value)
        {
            Boolean result = false;
            try
            {
                ShowsNeutral = Int32.Parse(value);
                result = true;
            }
            catch (Exception ex)
            {
                ShowsNeutral = 0;
            }
            return result;
        }
        public bool SetLastShownFromPersist(String value)
        {
            Boolean result = false;
            try
            {
                LastShown = Int64.Parse(value);
                result = true;
            }
            catch (Exception ex)
            {
                LastShown = 0;
            }
            return result;
        }
        public bool SetLastShownPositiveFromPersist(String value)
        {
            Boolean result = false;
            try
            {
                LastShownPositive = Int64.Parse(value);
                result = true;
            }
            catch (Exception ex)
            {
                LastShownPositive = 0;
            }
            return result;
        }
        /// <summary>
        /// Enum.Parse accepts the names written by GetStateForPersist. Anything it rejects,
        /// including null, falls back to Finished and returns false.
        /// </summary>
        public bool SetStateFromPersist(String value)
        {
            Boolean result = false;
            try
            {
                State = (NotificationStates)Enum.Parse(typeof(NotificationStates), value);
                result = true;
            }
            catch (Exception ex)
            {
                State = NotificationStates.Finished;
            }
            return result;
        }

        /// <summary>
        /// Delegates to the notification object, passing this state and the configuration; the
        /// handler uses the result to decide whether to save.
        /// </summary>
        public virtual bool HandleWaitingState(NotificationConfiguration notificationConfiguration)
        {
            return Notification.HandleWaitingState(this, notificationConfiguration);
        }

        /// <summary>
        /// Checks run in a fixed order, and the first failing one returns false. Both calls into
        /// the notification object happen before any return, so they run on every call. Any one
        /// counter reaching its total finishes an Active entry; for example, with
        /// TotalShowsPositive 1, a single positive handling sets State to Finished. Timing:
        /// FrequencyInSeconds 60 gives 60 × 10,000,000 = 600,000,000 ticks, so the entry is due
        /// once more than a minute has passed since LastShown. A LastShown of 0 puts the threshold
        /// near year one, so the wait is already over.
        /// </summary>
        public virtual bool UpdateAndDetermineIfShouldBeShown(Dictionary<String, NotificationClientState> currentState)
        {
            var finishedDueToPrioCount = false;
            {
                finishedDueToPrioCount |= ShowsPositive >= Notification.TotalShowsPositive;
                finishedDueToPrioCount |= ShowsNegative >= Notification.TotalShowsNegative;
                finishedDueToPrioCount |= ShowsNeutral >= Notification.TotalShowsNeutral;
            }

            var predecessorFinished = true;
            // A predecessor key blocks showing until that key exists in currentState with state
            // Finished; while the key is absent, the entry stays blocked.
            if (String.IsNullOrEmpty(Notification.PredecessorFinishedKey) == false)
            {
                predecessorFinished = false;
                if (currentState.ContainsKey(Notification.PredecessorFinishedKey) && currentState[Notification.PredecessorFinishedKey].State == NotificationStates.Finished)
                {
                    predecessorFinished = true;
                }
            }

            var shownDueToFrequency = Notification.UpdateAndDetermineIfShouldBeShown(this);
            var needToBeShownDueToUpdateLogic = Notification.IsReadyToBeShown();

            var ticksNow = DateTime.UtcNow.Ticks;
            var ticksWait = (TimeSpan.TicksPerSecond * Notification.FrequencyInSeconds);
            var ticksThreshold = (LastShown + ticksWait);
            if (Logging.Logging.IsDebugging) Logging.Logging.Info(this, "UpdateAndDetermineIfShouldBeShown: the state: " + Notification.Key + "/" + (finishedDueToPrioCount && State == NotificationStates.Active) + "/" + predecessorFinished + "/" + (ticksNow > ticksThreshold) + "/" + shownDueToFrequency + Environment.NewLine + this);
            if (finishedDueToPrioCount && State == NotificationStates.Active)
            {
                State = NotificationStates.Finished;
                return false;
            }
            if (predecessorFinished == false)
            {
                return false;
            }
            if (shownDueToFrequency == false)
            {
                return false;
            }
            if (needToBeShownDueToUpdateLogic == false)
            {
                return false;
            }
            if (ticksNow > ticksThreshold)
            {
                return true;
            }

            return false;
        }

        public void WasShown()
        {
            // Stored as UTC ticks, the unit that the frequency threshold in
            // UpdateAndDetermineIfShouldBeShown compares against.
            LastShown = DateTime.UtcNow.Ticks;
            IsDirty = true;
        }
        public void WasHandledPositive()
        {
            // The counter is raised before the callback, so the notification object sees the new
            // count through this state.
            ShowsPositive++;
            LastShownPositive = DateTime.UtcNow.Ticks;
            Notification.WasHandledPositive(this);
            IsDirty = true;
        }
        public void WasHandledNegative()
        {
            ShowsNegative++;
            Notification.WasHandledNegative(this);
            IsDirty = true;
        }
        public void WasHandledNeutral()
        {
            ShowsNeutral++;
            Notification.WasHandledNeutral(this);
            IsDirty = true;
        }

        public override String ToString()
        {
            // Slash-separated summary used in the debug output of
            // UpdateAndDetermineIfShouldBeShown.
            return ShowsPositive + "/" + ShowsNegative + "/" + ShowsNeutral + "/" + LastShown + "/" + LastShownPositive + "/" + State + "/" + Notification.Key;
        }
    }
}
