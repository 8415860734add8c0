/*
 * Keeps one NotificationClientState per notification key, syncs these entries with the server and
 * decides which notifications to show. InjectPersistentState loads saved rows, then queries the
 * server if the requery interval has passed. Server responses add or update entries and finish any
 * Active ones the server no longer sends. GetNotifications filters Active entries through their
 * own checks and orders them by configured type priority. Saving flattens all entries into
 * parallel string lists and hands them to the configuration's persist event.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using CalbeVio.Network.Notification.Internal;
using CalbeVio.Network.Notification;
using CalbeVio.Network.Request;
using CalbeVio.Logging;

namespace CalbeVio.Network
{
    public class NotificationHandler
    {
        protected NetworkHandler NetworkHandler;
        protected NotificationConfiguration Configuration;

        /// <summary>
        /// Keyed by notification key. The same entries feed display, the exclude list sent to the
        /// server, and persistence.
        /// </summary>
        protected Dictionary<String, NotificationClientState> KeysToStatePersisted;

        /// <summary>
        /// Set while a settings request is in flight so that repeated calls do not start a second
        /// one. It is cleared in the callback on both success and error.
        /// </summary>
        protected bool IsQuerying;
        /// <summary>
        /// Zero ticks means "never queried", which forces a query on the next check.
        /// </summary>
        protected DateTime LastQueryTime = new DateTime(0L, DateTimeKind.Utc);

        public NotificationHandler(NetworkHandler networkHandler, NotificationConfiguration configuration)
        {
            this.NetworkHandler = networkHandler;
            this.Configuration = configuration;
            this.KeysToStatePersisted = new Dictionary<String, NotificationClientState>();
        }

        private void QueryServerIfRequired()
        {
            if (Logging.Logging.IsDebugging) Logging.Logging.Log(this, "QueryServerIfRequired: " + IsQuerying);
            if (IsQuerying)
            {
                return;
            }

            // Example: with RequeryIntervalInSeconds 3600, a last query 59 minutes ago skips the
            // request, while one 60 minutes ago sends it.
            if (LastQueryTime.Ticks == 0L || DateTime.UtcNow.Subtract(LastQueryTime).TotalSeconds >= Configuration.RequeryIntervalInSeconds)
            {
                if (Logging.Logging.IsDebugging) Logging.Logging.Log(this, "QueryServerIfRequired: yes");

                IsQuerying = true;

                NetworkHandler.ExecuteNotificationsSettingsRequest(
                    response =>
                    {
                        if (response.HasError() == false)
                        {
                            if (Logging.Logging.IsDebugging) Logging.Logging.Log(this, "QueryServerIfRequired: yes, no error: " + response.Notifications.Length);

                            var notificationsFromServer = new HashSet<String>();
                            foreach (var notificationFromServer in response.Notifications)
                            {
                                HandleNotificationFromServer(notificationFromServer);
                                notificationsFromServer.Add(notificationFromServer.Key);
                            }

                            // An Active entry whose key is absent from the response is finished,
                            // so it stops being shown and is excluded from later requests; entries
                            // that are not Active are left alone.
                            foreach (var statePersisted in KeysToStatePersisted.Values)
                            {
                                if (statePersisted.State == NotificationStates.Active && !notificationsFromServer.Contains(statePersisted.Notification.Key))
                                {
                                    statePersisted.UpdateState(NotificationStates.Finished);
                                    if (Logging.Logging.IsDebugging) Logging.Logging.Info(this, "QueryServerIfRequired: set to finished as not from server: " + statePersisted.Notification.Key);
                                }
                            }

                            // Updated only on success, so after an error the next call retries
                            // straight away.
                            LastQueryTime = DateTime.UtcNow;

                            HandleWaitingNotifications();
                            SavePersistentState();
                        }
                        else
                        {
                            if (Logging.Logging.IsDebugging) Logging.Logging.Info(this, "QueryServerIfRequired: yes, error: " + response.Error.Message);
                        }

                        IsQuerying = false;
                    },
                    GetExcludes());
            }
        }

        private List<NotificationClientState> GetNotifications(NotificationStates theState)
        {
            var result = new List<NotificationClientState>();
            foreach (var state in KeysToStatePersisted.Values)
            {
                if (state.State == theState)
                {
                    result.Add(state);
                }
            }
            return result;
        }
        /// <summary>
        /// Keys of every entry that is waiting or finished, passed along with the settings request.
        /// </summary>
        private String[] GetExcludes()
        {
            var result = new List<String>();
            foreach (var state in KeysToStatePersisted.Values)
            {
                if (state.State != NotificationStates.Active)
                {
                    result.Add(state.Notification.Key);
                }
            }
            return result.ToArray();
        }

        private void HandleNotificationFromServer(InternalNotificationBase notificationFromServer)
        {
            // A known key keeps its counters and state; only the JSON is replaced, and the entry
            // is marked dirty.
            if (KeysToStatePersisted.ContainsKey(notificationFromServer.Key))
            {
                var known = KeysToStatePersisted[notificationFromServer.Key];
                known.UpdateJSON(notificationFromServer.JSON);
                if (Logging.Logging.IsDebugging) Logging.Logging.Info(this, "HandleNotificationFromServer: already known: " + notificationFromServer.Key);
            }
            else
            {
                // New entries start Active with zero counts and a LastShown of 0, so their
                // frequency wait is already over.
                var state = new NotificationClientState(NetworkHandler, notificationFromServer.JSON, 0, 0, 0, 0, 0, NotificationStates.Active);
                KeysToStatePersisted.Add(notificationFromServer.Key, state);
                if (Logging.Logging.IsDebugging) Logging.Logging.Info(this, "HandleNotificationFromServer: not known: " + notificationFromServer);
            }
        }

        /// <summary>
        /// Expects up to nine parallel lists: keys, JSON, positive, negative and neutral counts,
        /// last shown, last shown positive, state, and a single last-query tick value. This is the
        /// order SavePersistentState writes. Missing lists count as empty, and existing entries are
        /// discarded first.
        /// </summary>
        public void InjectPersistentState(List<List<String>> state)
        {
            KeysToStatePersisted.Clear();

            var keys = (state == null || state.Count <= 0) ? new List<String>(0) : state[0];

            var json = (state == null || state.Count <= 1) ? new List<String>(0) : state[1];
            var showsPositive = (state == null || state.Count <= 2) ? new List<String>(0) : state[2];
            var showsNegative = (state == null || state.Count <= 3) ? new List<String>(0) : state[3];
            var showsNeutral = (state == null || state.Count <= 4) ? new List<String>(0) : state[4];
            var lastShown = (state == null || state.Count <= 5) ? new List<String>(0) : state[5];
            var lastShownPositive = (state == null || state.Count <= 6) ? new List<String>(0) : state[6];
            var states = (state == null || state.Count <= 7) ? new List<String>(0) : state[7];

            var lastQuery = (state == null || state.Count <= 8) ? new List<String>(0) : state[8];

            // Rows are read up to the shortest of these lists; for example, three keys but only
            // two states load two entries.
            var minCount = Math.Min(keys.Count, Math.Min(json.Count, Math.Min(showsPositive.Count, Math.Min(showsNegative.Count, Math.Min(showsNeutral.Count, Math.Min(lastShown.Count, states.Count))))));
            for (var index = 0; index < minCount; index++)
            {
                // The constructor already parses the JSON, so SetJSONFromPersist finds an equal
                // string and does not parse again. Unreadable counters and states fall back to
                // their defaults.
                var persistedState = new NotificationClientState(NetworkHandler, json[index], 0, 0, 0, 0, 0, NotificationStates.Finished);
                persistedState.SetJSONFromPersist(json[index]);
                persistedState.SetShowsPositiveFromPersist(showsPositive[index]);
                persistedState.SetShowsNegativeFromPersist(showsNegative[index]);
                persistedState.SetShowsNeutralFromPersist(showsNeutral[index]);
                persistedState.SetLastShownFromPersist(lastShown[index]);
                persistedState.SetLastShownPositiveFromPersist(lastShownPositive[index]);
                persistedState.SetStateFromPersist(states[index]);
                // A repeated key in the saved data makes Dictionary.Add throw an
                // ArgumentException.
                KeysToStatePersisted.Add(keys[index], persistedState);
            }

            {
                var ticks = 0L;
                // A missing or unreadable value leaves zero ticks, which QueryServerIfRequired
                // treats as never queried.
                if (lastQuery.Count > 0 && Int64.TryParse(lastQuery[0], out ticks) == false)
                {
                    ticks = 0L;
                }
                LastQueryTime = new DateTime(ticks, DateTimeKind.Utc);
            }

            // Runs after loading so that the exclude list and the interval check reflect the saved
            // state.
            QueryServerIfRequired();
            HandleWaitingNotifications();
        }

        private List<CalbeVio.Network.Notification.External.ShowableNotification> GetAllOfType(List<CalbeVio.Network.Notification.External.ShowableNotification> notifications, CalbeVio.Network.Notification.NotificationTypes type)
        {
            var result = new List<CalbeVio.Network.Notification.External.ShowableNotification>();
            foreach(var notification in notifications)
            {
                if (notification.NotificationType == type)
                {
                    result.Add(notification);
                }
            }
            return result;
        }
        /// <summary>
        /// Starts a query if one is due, then returns the Active entries whose own checks pass,
        /// ordered by Configuration.Priorities. Example: priorities InstallApp then Text, with
        /// candidates Text, TextAction and InstallApp, give InstallApp, Text. TextAction is dropped
        /// because its type is not listed, and a type listed twice would appear twice.
        /// </summary>
        public CalbeVio.Network.Notification.External.ShowableNotification[] GetNotifications()
        {
            QueryServerIfRequired();

            var notificationsFromPersist = GetNotifications(NotificationStates.Active);

            var notificationsUnprioritized = new List<CalbeVio.Network.Notification.External.ShowableNotification>();
            foreach (var notificationFromPersist in notificationsFromPersist)
            {
                // This call may also move an Active entry to Finished once its show limits are
                // reached.
                if (notificationFromPersist.UpdateAndDetermineIfShouldBeShown(KeysToStatePersisted))
                {
                    notificationsUnprioritized.Add(new CalbeVio.Network.Notification.External.ShowableNotification(notificationFromPersist));
                }
            }

            var notificationsPrioritized = new List<CalbeVio.Network.Notification.External.ShowableNotification>();
            foreach (var priority in Configuration.Priorities)
            {
                notificationsPrioritized.AddRange(GetAllOfType(notificationsUnprioritized, priority));
            }

            if (Logging.Logging.IsDebugging) Logging.Logging.Info(this, "GetNotifications: count unprio / prio: " + notificationsUnprioritized.Count + "/" + notificationsPrioritized.Count);
            return notificationsPrioritized.ToArray();
        }

        public void HandleWaitingNotifications()
        {
            // Saves only when at least one waiting entry reports a change.
            bool statesChanged = false;

            var waitingStates = GetNotifications(NotificationStates.WaitingToFinish);
            foreach (var waitingState in waitingStates)
            {
                statesChanged |= waitingState.HandleWaitingState(Configuration);
            }

            if (statesChanged)
            {
                SavePersistentState();
            }
        }

        public void OnApplicationPause(Boolean pauseStatus)
        {
            if (Logging.Logging.IsDebugging) Logging.Logging.Info(this, "OnApplicationPause: " + pauseStatus);
            // False means the app is resuming, which is when waiting entries are rechecked.
            if (pauseStatus == false)
            {
                HandleWaitingNotifications();
            }
        }

        /// <summary>
        /// One dirty entry is enough, because the whole state is written and every flag cleared;
        /// that is why the loop stops at the first hit.
        /// </summary>
        public void SavePersistentStateIfDirty()
        {
            foreach (var notificationStatePersisted in KeysToStatePersisted.Values)
            {
                if (notificationStatePersisted.IsDirty)
                {
                    SavePersistentState();
                    break;
                }
            }
        }
        /// <summary>
        /// All entries are written in one pass, so index i of each list belongs to the same key,
        /// matching the layout InjectPersistentState reads.
        /// </summary>
        protected void SavePersistentState()
        {
            if (Logging.Logging.IsDebugging) Logging.Logging.Log(this, "SavePersistentState");
            var result = new List<List<String>>(8);

            var keys = new List<String>();
            var jsons = new List<String>();
            var showsPositive = new List<String>();
            var showsNegative = new List<String>();
            var showsNeutral = new List<String>();
            var lastShown = new List<String>();
            var lastShownPositive = new List<String>();
            var states = new List<String>();

            var lastQuery = new List<String>();

            foreach (var key in KeysToStatePersisted.Keys)
            {
                var state = KeysToStatePersisted[key];

                keys.Add(key);

                jsons.Add(state.GetJSONForPersist());
                showsPositive.Add(state.GetShowsPositiveForPersist());
                showsNegative.Add(state.GetShowsNegativeForPersist());
                showsNeutral.Add(state.GetShowsNeutralForPersist());
                lastShown.Add(state.GetLastShownForPersist());
                lastShownPositive.Add(state.GetLastShownPositiveForPersist());
                states.Add(state.GetStateForPersist());

                // Flags are cleared as each entry is written, before the persist event is raised.
                state.SetUndirty();
            }

            // One-element list holding the last query time as UTC ticks.
            lastQuery.Add(LastQueryTime.ToUniversalTime().Ticks.ToString());

            result.Add(keys);

            result.Add(jsons);
            result.Add(showsPositive);
            result.Add(showsNegative);
            result.Add(showsNeutral);
            result.Add(lastShown);
            result.Add(lastShownPositive);
            result.Add(states);

            result.Add(lastQuery);

            Configuration.InvokePersistRequested(result);
        }
    }
}
