/*
 * Shared match logic for multiplayer games; subclasses supply the transport, participant lists and
 * leaving. Outgoing messages get increasing numbers before they are serialized and sent. Incoming
 * ones are checked per sender for order and arrival time, which feed an online-status table.
 * Update, called regularly by the owner, checks the matchmaking deadline and leaves when logged
 * out or when matchmaking timed out before the game ran. While the game runs, Update also sweeps
 * for silent peers and sends status messages. SetMatchMakeTimeout must be called before the first
 * Update.
 */
using CalbeVio.Logging;
using CalbeVio.Multiplayer.Message;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CalbeVio.Multiplayer.Game
{
    public abstract class MultiplayerGameBase : IMultiplayerGame
    {
        /// <summary>
        /// Starts at 1, and a number is used up even when serialization or sending then fails.
        /// </summary>
        private uint MyNextMessageNumber;
        /// <summary>
        /// key: MessageNumber and sender
        /// </summary>
        /// <see cref="MultiplayerGameSettings.ConsiderAbnormalExitIfNoMessageArrivedInSeconds"/>
        protected Dictionary<string, uint> LastMessageNumbersHandled = new Dictionary<string, uint>();
        /// <summary>
        /// Keyed by participant identifier and holding Time.realtimeSinceStartup of the last
        /// handled message. Update reads the local participant's entry to pace status messages.
        /// </summary>
        protected Dictionary<string, float> LastMessageTimesHandled = new Dictionary<string, float>();
        /// <summary>
        /// Maps identifier to online flag; IsOffline treats an identifier with no entry as offline.
        /// </summary>
        private Dictionary<string, bool> ParticipantsOnlineStatus = new Dictionary<string, bool>();
        /// <summary>
        /// Starts at zero, so the first timeout sweep runs once realtimeSinceStartup exceeds
        /// CheckAbnormalExitInSeconds.
        /// </summary>
        private float LastUpdateTime;
        private bool MatchMakeTimeoutReached;

        public MultiplayerGameBase(MultiplayerSettings multiplayerSettings, MultiplayerGameSettings multiplayerGameSettings)
        {
            MultiplayerSettings = multiplayerSettings;
            MultiplayerGameSettings = multiplayerGameSettings;
            MyNextMessageNumber = 1;
        }

        protected MultiplayerSettings MultiplayerSettings { get; private set; }
        protected MultiplayerGameSettings MultiplayerGameSettings { get; private set; }

        /// <summary>
        /// Is this multiplayer game started yet?.
        /// </summary>
        protected bool Running { get; set; }

        /// <summary>
        /// Is this multiplayer game running?.
        /// </summary>
        public bool IsRunning()
        {
            return Running;
        }

        /// <summary>
        /// Is this multiplayer game finished?.
        /// </summary>
        protected bool Finished { get; set; }

        /// <summary>
        /// Is this multiplayer game finished?.
        /// </summary>
        public bool IsFinished()
        {
            return Finished;
        }

        /// <summary>
        /// Send a message to all participants (except myself).
        /// </summary>
        public void SendMessageToAll(IMessage message)
        {
            // When the game is not running, the failure is reported through the settings callback,
            // if there is one, and no message number is used.
            if (!IsRunning())
            {
                if (MultiplayerGameSettings != null)
                {
                    MultiplayerGameSettings.InvokeMessageSentWithException(message, new MessageException("Cannot send message as no multiplayer game is running"));
                }
                return;
            }

            try
            {
                // Post-increment: the first message gets 1, the next gets 2, and so on.
                message.MessageNumber = MyNextMessageNumber++;
                byte[] data = message.ToNetwork();
                SendMessageToAll(message.IsReliable, data);
            }
            catch (Exception exception)
            {
                // Exceptions from serialization or the transport are reported, never rethrown;
                // without game settings they are dropped.
                if (MultiplayerGameSettings != null)
                {
                    MultiplayerGameSettings.InvokeMessageSentWithException(message, exception);
                }
            }
        }

        /// <summary>
        /// Set the MessageNumber to the given sender if this is the first MessageNumber send by him
        /// or his last send messageNumber is smaller than the currently recevied one (messages in order).
        /// </summary>
        /// <returns>true if MessageNumber is stored else false if it is older</returns>
        protected bool StoreMessageNumberAndDetermineIfInOrder(Participant sender, IMessage message)
        {
            bool inOrder;
            uint lastMessageNumber;
            // Example: with 5 stored for sender A, message 6 is in order and is stored, while a
            // repeated 6 or a 4 is rejected and 5 stays. A sender's first message is always
            // accepted.
            if (LastMessageNumbersHandled.TryGetValue(sender.Identifier, out lastMessageNumber))
            {
                inOrder = message.MessageNumber > lastMessageNumber;
            }
            else
            {
                inOrder = true;
            }
            if (inOrder)
            {
                LastMessageNumbersHandled[sender.Identifier] = message.MessageNumber;
            }

            return inOrder;
        }

        /// <summary>
        /// Store the current time into LastMessageTimesHandled (for keeping track of last).
        /// </summary>
        protected void StoreLastMessageTime(Participant sender)
        {
            // realtimeSinceStartup keeps running regardless of Time.timeScale, so slowing or
            // pausing game time does not cause false timeouts.
            LastMessageTimesHandled[sender.Identifier] = Time.realtimeSinceStartup;
        }

        /// <summary>
        /// Checks all LastMessageTimesHandled on timeout.
        /// </summary>
        protected void CheckParticipantTimeouts()
        {
            float now = Time.realtimeSinceStartup;
            foreach (KeyValuePair<string, float> pair in LastMessageTimesHandled)
            {
                // The local participant is never timed out.
                if (pair.Key.Equals(GetMyselfAsParticipent().Identifier))
                {
                    continue;
                }

                // Example: a last message at 100 s, a threshold of 10 s and now at 111 s mark the
                // sender offline, forcing the flag to false regardless of earlier reports.
                if (pair.Value + MultiplayerGameSettings.ConsiderAbnormalExitIfNoMessageArrivedInSeconds < now)
                {
                    SetOnlineStatus(pair.Key, false, true);
                    if (Logging.Logging.IsDebugging)
                    {
                        Logging.Logging.Log(this, "CheckParticipantTimeouts: " + pair.Key);
                    }
                }
            }
        }

        /// <summary>
        /// With resetToOnline, the status is written as given; this is the only way an identifier
        /// gets back to true once it is false. Otherwise the first report is stored and later
        /// reports can only lower it: true then false gives false, and a further true keeps false.
        /// </summary>
        protected void SetOnlineStatus(string participantId, bool status, bool resetToOnline)
        {
            if (resetToOnline)
            {
                ParticipantsOnlineStatus[participantId] = status;
                return;
            }

            if (ParticipantsOnlineStatus.ContainsKey(participantId))
            {
                if (!status) // AND-verknuepfung...zu allem ein 'not online' reicht aus
                {
                    ParticipantsOnlineStatus[participantId] = status;
                }
            }
            else
            {
                ParticipantsOnlineStatus[participantId] = status;
            }
        }

        protected bool IsOffline(Participant sender)
        {
            bool isOnline;
            if (ParticipantsOnlineStatus.TryGetValue(sender.Identifier, out isOnline))
            {
                return !isOnline;
            }
            return true;
        }

        protected void InvokeAllPeersOfflineIfRequired()
        {
            int countOnlinePeers = 0;
            foreach (KeyValuePair<string, bool> pair in ParticipantsOnlineStatus)
            {
                if (pair.Value && !pair.Key.Equals(GetMyselfAsParticipent().Identifier))
                {
                    countOnlinePeers++;
                }
            }
            // Raised on every sweep while no peer is online, including before any status has been
            // recorded.
            if (countOnlinePeers == 0)
            {
                MultiplayerGameSettings.InvokeAllPlayersOffline();
            }
        }

        /// <summary>
        /// Leave game.
        /// </summary>
        public abstract void Leave();

        /// <summary>
        /// Get all participants (except myself).
        /// </summary>
        public abstract List<Participant> GetParticipants();

        /// <summary>
        /// Get myself as participant.
        /// </summary>
        public abstract Participant GetMyselfAsParticipent();

        /// <summary>
        /// Send the message to all participants (except myself).
        /// </summary>
        /// <param name="reliable">true... guaranteed order and shipment (overhead)</param>
        /// <param name="data">the data as byte array</param>
        protected abstract void SendMessageToAll(bool reliable, byte[] data);

        public abstract void OnApplicationPause(bool pauseStatus);

        public void Update()
        {
            CheckMatchMakeTimeout();

            if (!MultiplayerSettings.GetMultiplayer().IsLoggedIn())
            {
                Leave();
                return;
            }

            // Leaves when the matchmaking deadline passed before the game was running, unless
            // FireMatchMakeTimeout has cleared the abnormal flag.
            if (MatchMakeTimeoutReached && MatchMakeTimeoutReachedAndAbnormalExit)
            {
                Leave();
                return;
            }

            if (Running && !Finished)
            {
                float now = Time.realtimeSinceStartup;

                // Throttle: with CheckAbnormalExitInSeconds at 5 and the last sweep at 100 s, the
                // next sweep runs once now passes 105 s.
                if (now - MultiplayerGameSettings.CheckAbnormalExitInSeconds > LastUpdateTime)
                {
                    LastUpdateTime = now;
                    CheckParticipantTimeouts();
                    InvokeAllPeersOfflineIfRequired();
                }

                // Status message
                float lastMyStatusTime;
                bool sendStatusMessage = true;
                // A status message goes out when no time is recorded for the local identifier, or
                // when the recorded time is older than SendStatusMessageIfRequiredInSeconds.
                // Sending it does not itself record a time here.
                if (LastMessageTimesHandled.TryGetValue(GetMyselfAsParticipent().Identifier, out lastMyStatusTime))
                {
                    sendStatusMessage = lastMyStatusTime + MultiplayerGameSettings.SendStatusMessageIfRequiredInSeconds < now;
                }
                if (sendStatusMessage)
                {
                    if (Logging.Logging.IsDebugging)
                    {
                        Logging.Logging.Log(this, "Sending status message");
                    }
                    SendMessageToAll(new StatusMessage());
                }
            }
        }

        protected bool MatchMakeTimeoutReachedAndAbnormalExit { get; set; }
        protected bool MatchMakeTimeoutFired { get; set; }
        /// <summary>
        /// Zero until SetMatchMakeTimeout runs, so a check made before that marks the timeout
        /// reached at once.
        /// </summary>
        private float MatchMakeTimeout;

        public void SetMatchMakeTimeout()
        {
            // Example: called at 30 s with TimeoutMatchmakeInSeconds at 60, the deadline is 90 s.
            MatchMakeTimeout = Time.realtimeSinceStartup + MultiplayerGameSettings.TimeoutMatchmakeInSeconds;
        }

        protected void CheckMatchMakeTimeout()
        {
            // Latched: once the timeout is reached, later calls return early and the flags are not
            // recomputed. A game that starts running afterwards therefore keeps
            // MatchMakeTimeoutReachedAndAbnormalExit as it was set.
            if (MatchMakeTimeoutReached)
            {
                return;
            }

            float now = Time.realtimeSinceStartup;
            if (now > MatchMakeTimeout)
            {
                MatchMakeTimeoutReached = true;
                if (MatchMakeTimeoutReached && !IsRunning())
                {
                    MatchMakeTimeoutReachedAndAbnormalExit = true;
                }
            }
        }

        /// <summary>
        /// Clearing the abnormal flag stops Update from leaving over the deadline, and the
        /// settings' setup-timeout event tells listeners instead.
        /// </summary>
        protected void FireMatchMakeTimeout()
        {
            MatchMakeTimeoutFired = true;
            MatchMakeTimeoutReachedAndAbnormalExit = false;
            MultiplayerGameSettings.InvokeMultiplayerSetupTimeout();
        }
    }
}
