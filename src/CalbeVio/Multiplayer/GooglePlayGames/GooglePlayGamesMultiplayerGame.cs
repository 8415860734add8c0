/*
 * Translates room and peer events of a realtime session into the game-level callbacks of
 * MultiplayerGameSettings. Participants are cached in a dictionary keyed by identifier, and a list
 * of them is handed out to callers; a lookup for an unknown id falls back to a placeholder.
 * Incoming bytes are decoded through the settings' MessageFactory. Status messages only refresh
 * the sender's last-message time, other messages reach the message callback, and failures go to
 * the unknown-message or exception callbacks. Room events set the Running and Finished flags, and
 * a reached match-making timeout takes precedence over the setup-result and room-left callbacks.
 */
using System;
using System.Collections.Generic;

using CalbeVio.Logging;
using CalbeVio.Multiplayer.Game;

namespace CalbeVio.Multiplayer.GooglePlayGames
{
	using Message;

	/// <summary>
	/// Describes a multiplayer game scenario.
	/// </summary>
	public class GooglePlayGamesMultiplayerGame : MultiplayerGameBase
	{
		private const string NAME_UNKNOWN = "?";

		/// <summary>
		/// Keyed by the participant identifier that network events carry.
		/// </summary>
		private Dictionary<string, Participant> KnownParticipantsDictionary = new Dictionary<string, Participant>();

		/// <summary>
		/// GetParticipants returns this list as is, and OnRoomConnected walks it.
		/// </summary>
		private List<Participant> KnownParticipantsList = new List<Participant>();

		/// <summary>
		/// Constructs a new MultiplayerGame.
		/// </summary>
		/// <param name="multiplayerSettings">Network settings like type and factories.</param>
		/// <param name="multiplayerGameSettings">Game settings like callbacks and number of players.</param>
		public GooglePlayGamesMultiplayerGame(MultiplayerSettings multiplayerSettings, MultiplayerGameSettings multiplayerGameSettings) : base(multiplayerSettings, multiplayerGameSettings)
		{
		}

		/// <Summary>
		/// Leave the room, game gets ended.
		/// </Summary>
		public override void Leave()
		{
			// Leaving takes the same path as a left-room event, so callbacks fire and the game is
			// marked finished.
			OnLeftRoom();
		}

		/// <summary>
		/// Return the participants in this game.
		/// </summary>
		/// <value>The room's participants.</value>
		public override List<Participant> GetParticipants()
		{
			if (!IsRunning())
			{
				return new List<Participant>(0);
			}
			// Returns the internal list itself, not a copy, so changes made by a caller alter the
			// cache.
			return KnownParticipantsList;
		}

		protected void RepopulateParticipants()
		{
		}

		protected Participant GetParticipant(string id)
		{
			Participant result = null;

			// On a miss, RepopulateParticipants runs and the lookup is repeated; if that also
			// misses, a placeholder named "?" is returned but not cached, so each call for that id
			// builds a new instance.
			if (!KnownParticipantsDictionary.TryGetValue(id, out result))
			{
				RepopulateParticipants();
				if (!KnownParticipantsDictionary.TryGetValue(id, out result))
				{
					result = new Participant(id, NAME_UNKNOWN);
				}
			}

			return result;
		}

		public override Participant GetMyselfAsParticipent()
		{
			Participant result = null;
			return result;
		}


		/// <summary>
		/// Sends a message to all connected participants.
		/// </summary>
		/// <param name="reliable">If set to <c>true</c> reliable.</param>
		/// <param name="data">Data.</param>
		protected override void SendMessageToAll(bool reliable, byte[] data)
		{
			StoreLastMessageTime(GetMyselfAsParticipent());
		}
		#region Realtime messaging callbacks

		public void OnRoomSetupProgress(float percent)
		{
			MultiplayerGameSettings.InvokeMultiplayerSetupProgress(string.Empty, percent);
		}

		public void OnRoomConnected(bool success)
		{
			RepopulateParticipants();
			// Every known participant gets its last-message time stamped at connection, before the
			// flags are set.
			foreach (Participant participant in KnownParticipantsList)
			{
				StoreLastMessageTime(participant);
			}

			Running = success;
			Finished = !success;

			// For example, a failed setup with the timeout reached and an abnormal exit calls only
			// FireMatchMakeTimeout, while a successful setup after the timeout has already fired
			// reports no result at all.
			if (!success && MatchMakeTimeoutReachedAndAbnormalExit)
			{
				FireMatchMakeTimeout();
			} else if (!MatchMakeTimeoutFired) {
				MultiplayerGameSettings.InvokeMultiplayerSetupResult(success);
			}
		}

		public void OnLeftRoom()
		{
			// This uses the same precedence as OnRoomConnected; the flags are set only after the
			// callbacks, so handlers still see the game as running.
			if (MatchMakeTimeoutReachedAndAbnormalExit)
			{
				FireMatchMakeTimeout();
			} else if (!MatchMakeTimeoutFired) {
				MultiplayerGameSettings.InvokeRoomLeftDelegate();
			}

			Running = false;
			Finished = true;
		}

		public void OnPeersConnected(string[] participantIds)
		{
			// The cache is refreshed once up front so that newly joined ids resolve in the lookups
			// below.
			RepopulateParticipants();
			List<Participant> peers = new List<Participant>();
			foreach (string participantId in participantIds)
			{
				Participant participant = GetParticipant(participantId);
				peers.Add(participant);
				SetOnlineStatus(participantId, true, true);
			}
			MultiplayerGameSettings.InvokePeersConnected(peers);
		}

		public void OnPeersDisconnected(string[] participantIds)
		{
			// Unlike OnPeersConnected, this does not refresh the cache first; unknown ids still
			// resolve to placeholders through GetParticipant.
			List<Participant> peers = new List<Participant>();
			foreach (string participantId in participantIds)
			{
				Participant participant = GetParticipant(participantId);
				peers.Add(participant);
				SetOnlineStatus(participantId, false, true);
			}
			MultiplayerGameSettings.InvokePeersDisconnected(peers);

			// This runs after every peer of this event has been marked offline.
			InvokeAllPeersOfflineIfRequired();
		}


		/// <summary>
		/// Raise the real time message received event.
		/// </summary>
		/// <param name="isReliable">If set to <c>true</c> is reliable.</param>
		/// <param name="senderId">Sender identifier.</param>
		/// <param name="data">Data.</param>
		public void OnRealTimeMessageReceived(bool isReliable, string senderId, byte[] data)
		{
			// Declared outside the try so that both catch blocks can report it; it stays null if
			// the lookup throws.
			Participant sender = null;
			try
			{
				sender = GetParticipant(senderId);
				// The factory reads the type and protocol from the first two bytes and throws
				// MessageException when no class is registered for that pair.
				MessageBase message = MultiplayerSettings.MessageFactory.FromNetwork(data);

				// The time is stamped before the type check, so status messages also count as
				// traffic from the sender.
				StoreLastMessageTime(sender);

				// Status messages (type 0) stop here and never reach the message callback.
				if (StatusMessage.IsStatusMessage(message))
				{
					if (Logging.Logging.IsDebugging)
					{
						Logging.Logging.Log(this, "Status message received from " + senderId);
					}
				}
				else
				{
					MultiplayerGameSettings.InvokeMessageReceived(sender, message, StoreMessageNumberAndDetermineIfInOrder(sender, message), ! IsOffline(sender));
					
					// For example, a ChatMessage, whose IsReliable is true, arriving on an
					// unreliable channel fires the message callback and then this one.
					if (isReliable != message.IsReliable)
					{
						MultiplayerGameSettings.InvokeMessageReceivedWithWrongReliability(sender, message);
					}
				}
			}
			catch (MessageException)
			{
				// A malformed ChatMessage also lands here, because its ReadData throws
				// MessageException when the length field exceeds the remaining bytes.
				MultiplayerGameSettings.InvokeUnknownMessageReceived(sender, data);
			}
			catch (Exception exc)
			{
				// Any other failure lands here, including one thrown by a message callback, since
				// those run inside the try.
				MultiplayerGameSettings.InvokeMessageReceivedWithException(sender, data, exc);
			}
		}
		#endregion

		#region Core callbacks

		public override void OnApplicationPause(bool pauseStatus)
		{
			if (Logging.Logging.IsDebugging)
			{
				Logging.Logging.Info(this, "OnApplicationPause: " + pauseStatus);
			}
			if (!pauseStatus)
			{
				Leave();
			}
		}
		#endregion
	}
}
