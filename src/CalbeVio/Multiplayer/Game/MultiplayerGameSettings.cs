/*
 * Bundles the match-making numbers and the optional event callbacks that one multiplayer game is
 * started with. The constructor copies every argument into a read-only property or a protected
 * delegate field. The game then reports events through the Invoke methods, each of which calls its
 * delegate only when it is set, so an omitted callback turns that event into a no-op. Values can
 * change after construction only through a subclass, since all setters and fields are protected.
 */
using System;
using System.Collections.Generic;

namespace CalbeVio.Multiplayer.Game
{
	using Message;

	/// <summary>
	/// Settings for starting a multiplayer game, like eg match making criteria, timeouts and callbacks.
	/// </summary>
	public class MultiplayerGameSettings
	{
		/// <summary>
		/// Callback slots; each stays null unless a delegate was passed to the constructor or a
		/// subclass assigns one.
		/// </summary>
		protected OnMessageReceivedWithWrongReliabilityDelegate MessageReceivedWithWrongReliability;
		protected OnMessageReceivedDelegate MessageReceived;
		protected OnUnknownMessageReceivedDelegate UnknownMessageReceivedDelegate;
		protected OnMessageSentWithExceptionDelegate MessageSentWithException;
		protected OnMessageReceivedWithExceptionDelegate MessageReceivedWithExceptionDelegate;
		protected OnRoomLeftDelegate RoomLeftDelegate;
		protected OnAllPlayersOfflineDelegate AllPlayersOffline;
		protected OnPeersConnectedDelegate PeersConnected;
		protected OnPeersDisconnectedDelegate PeersDisconnected;
		protected OnMultiplayerSetupProgressDelegate SetupProgress;
		protected OnMultiplayerSetupResultDelegate SetupResult;
		protected OnMultiplayerSetupTimeoutDelegate SetupTimeout;

		/// <summary>
		/// The defaults set MinOpponents and MaxOpponents to 1, which means exactly one opponent, a
		/// 30 second match-making timeout, 15 and 5 seconds for the abnormal-exit values, and 5
		/// seconds for status messages; no range check is made, so a minimum above the maximum or
		/// zero seconds pass through unchanged.
		/// </summary>
		public MultiplayerGameSettings(
				int minOpponents = 1, int maxOpponents = 1, int gameVariant = 0,
				int timeoutMatchmakeInSeconds = 30,
				int considerAbnormalExitIfNoMessageArrivedInSeconds = 15, int checkAbnormalExitInSeconds = 5, int sendStatusMessageIfRequiredInSeconds = 5,
				OnMessageSentWithExceptionDelegate messageSentWithExceptionDelegate = null,
				OnMessageReceivedDelegate messageReceivedDelegate = null,
				OnUnknownMessageReceivedDelegate unknownMessageReceivedDelegate = null,
				OnMessageReceivedWithExceptionDelegate messageReceivedWithExceptionDelegate = null,
				OnRoomLeftDelegate roomLeftDelegate = null,
				OnPeersConnectedDelegate peersConnectedDelegate = null,
				OnPeersDisconnectedDelegate peersDisconnectedDelegate = null,
				OnAllPlayersOfflineDelegate allPlayersOfflineDelegate = null,
				OnMessageReceivedWithWrongReliabilityDelegate messageReceivedWithWrongReliabilityDelegate = null,
				OnMultiplayerSetupProgressDelegate setupProgressDelegate = null,
				OnMultiplayerSetupResultDelegate setupResultDelegate = null,
				OnMultiplayerSetupTimeoutDelegate setupTimeoutDelegate = null
			)
		{
			MinOpponents = minOpponents;
			MaxOpponents = maxOpponents;
			GameVariant = gameVariant;
			TimeoutMatchmakeInSeconds = timeoutMatchmakeInSeconds;
			ConsiderAbnormalExitIfNoMessageArrivedInSeconds = considerAbnormalExitIfNoMessageArrivedInSeconds;
			CheckAbnormalExitInSeconds = checkAbnormalExitInSeconds;
			SendStatusMessageIfRequiredInSeconds = sendStatusMessageIfRequiredInSeconds;
			MessageSentWithException = messageSentWithExceptionDelegate;
			MessageReceived = messageReceivedDelegate;
			UnknownMessageReceivedDelegate = unknownMessageReceivedDelegate;
			MessageReceivedWithExceptionDelegate = messageReceivedWithExceptionDelegate;
			RoomLeftDelegate = roomLeftDelegate;
			PeersConnected = peersConnectedDelegate;
			PeersDisconnected = peersDisconnectedDelegate;
			AllPlayersOffline = allPlayersOfflineDelegate;
			MessageReceivedWithWrongReliability = messageReceivedWithWrongReliabilityDelegate;
			SetupProgress = setupProgressDelegate;
			SetupResult = setupResultDelegate;
			SetupTimeout = setupTimeoutDelegate;
		}

		/// <summary>
		/// Callers can only read these; only this class or a subclass can change them after
		/// construction.
		/// </summary>
		public int MinOpponents { get; protected set; }
		public int MaxOpponents { get; protected set; }
		public int GameVariant { get; protected set; }
		public int ConsiderAbnormalExitIfNoMessageArrivedInSeconds { get; protected set; }
		public int CheckAbnormalExitInSeconds { get; protected set; }
		public int SendStatusMessageIfRequiredInSeconds { get; protected set; }
		public int TimeoutMatchmakeInSeconds { get; protected set; }

		/// <summary>
		/// The game calls this when a message arrives on a channel whose reliability differs from
		/// the message's own IsReliable.
		/// </summary>
		public void InvokeMessageReceivedWithWrongReliability(Participant sender, IMessage message)
		{
			if (MessageReceivedWithWrongReliability != null)
			{
				MessageReceivedWithWrongReliability.Invoke(sender, message);
			}
		}

		/// <summary>
		/// The caller computes inOrder and playerOnline; the Google Play game derives them from the
		/// sender's stored message number and online status.
		/// </summary>
		public void InvokeMessageReceived(Participant sender, IMessage message, bool inOrder, bool playerOnline)
		{
			if (MessageReceived != null)
			{
				MessageReceived.Invoke(sender, message, inOrder, playerOnline);
			}
		}

		/// <summary>
		/// Receives only the raw bytes because no registered message class could decode them.
		/// </summary>
		public void InvokeUnknownMessageReceived(Participant sender, byte[] message)
		{
			if (UnknownMessageReceivedDelegate != null)
			{
				UnknownMessageReceivedDelegate.Invoke(sender, message);
			}
		}

		public void InvokeMessageSentWithException(IMessage message, Exception exception)
		{
			if (MessageSentWithException != null)
			{
				MessageSentWithException.Invoke(message, exception);
			}
		}

		/// <summary>
		/// The sender is null when the failure happened while the sender was being looked up.
		/// </summary>
		public void InvokeMessageReceivedWithException(Participant sender, byte[] message, Exception exception)
		{
			if (MessageReceivedWithExceptionDelegate != null)
			{
				MessageReceivedWithExceptionDelegate.Invoke(sender, message, exception);
			}
		}

		/// <summary>
		/// The room-left event is skipped whenever a match-making timeout takes precedence.
		/// </summary>
		public void InvokeRoomLeftDelegate()
		{
			if (RoomLeftDelegate != null)
			{
				RoomLeftDelegate.Invoke();
			}
		}

		public void InvokeAllPlayersOffline()
		{
			if (AllPlayersOffline != null)
			{
				AllPlayersOffline.Invoke();
			}
		}

		/// <summary>
		/// The Google Play game builds a fresh list for each event, so a handler may keep it.
		/// </summary>
		public void InvokePeersConnected(List<Participant> peers)
		{
			if (PeersConnected != null)
			{
				PeersConnected.Invoke(peers);
			}
		}

		public void InvokePeersDisconnected(List<Participant> peers)
		{
			if (PeersDisconnected != null)
			{
				PeersDisconnected.Invoke(peers);
			}
		}

		/// <summary>
		/// The Google Play game passes its percent value unchanged, with an empty message.
		/// </summary>
		public void InvokeMultiplayerSetupProgress(string message, float progress)
		{
			if (SetupProgress != null)
			{
				SetupProgress.Invoke(message, progress);
			}
		}

		/// <summary>
		/// The Google Play game skips this call once a match-making timeout has fired.
		/// </summary>
		public void InvokeMultiplayerSetupResult(bool success)
		{
			if (SetupResult != null)
			{
				SetupResult.Invoke(success);
			}
		}

		public void InvokeMultiplayerSetupTimeout()
		{
			if (SetupTimeout != null)
			{
				SetupTimeout.Invoke();
			}
		}
	}
}
