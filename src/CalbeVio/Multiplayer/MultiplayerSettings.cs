/*
 * Gathers the per-platform settings and builds the MessageFactory for a multiplayer session. The
 * constructor registers each supported message prototype and then StatusMessage, so status
 * messages always decode. Init runs once, guarded by Initialized, and hands these settings to the
 * singleton that GetMultiplayer returns.
 */
using System.Collections.Generic;

using CalbeVio.Logging;
using CalbeVio.Multiplayer.Message;

namespace CalbeVio.Multiplayer
{
	using GooglePlayGames;
	using Message;
	using Multiplayer.EditorDummy;
	using CalbeVio.Multiplayer.Game;
	/// <summary>
	/// Wrapper for Google Games Multiplayer Game Services settings.
	/// </summary>
	public class MultiplayerSettings
	{
		protected bool Initialized = false;

		public MultiplayerSettings(
			GooglePlayGamesMultiplayerSettings googlePlayGamesSettings, 
			EditorMultiplayerSettings editorMultiplayerSettings,
			List<MessageBase> supportedMessages)
		{
			if (Logging.Logging.IsDebugging)
			{
				Logging.Logging.Info(this, "ctor");
			}

			GooglePlayGamesMultiplayerSettings = googlePlayGamesSettings;
			EditorMultiplayerSettings = editorMultiplayerSettings;
			MessageFactory = new MessageFactory();
			// Each instance serves only as a prototype: the factory keeps its class, keyed by
			// MessageType and ProtocolVersion, and a later entry with the same pair replaces an
			// earlier one.
			foreach (MessageBase message in supportedMessages)
			{
				MessageFactory.Register(message);
			}
			// This is registered last, so it replaces any supplied class that uses type 0 with
			// protocol 0.
			MessageFactory.Register(new StatusMessage());
		}

		public GooglePlayGamesMultiplayerSettings GooglePlayGamesMultiplayerSettings { get; protected set; }

		public EditorMultiplayerSettings EditorMultiplayerSettings { get; protected set; }

		public void Init()
		{
			if (! Initialized)
			{
				// The flag is set before GetMultiplayer runs, because GetMultiplayer calls Init
				// again; the flag stops that re-entry.
				Initialized = true;
				IMultiplayerSingleton mp = GetMultiplayer();
				if (mp != null)
				{
					mp.RegisterSettings(this);
				}
			}
		}

		// public call needs to do initialisation.
		public IMultiplayerSingleton GetMultiplayer()
		{
			Init();
			return GetMultiplayerInternal();
		}

		private IMultiplayerSingleton GetMultiplayerInternal()
		{
			return null;
		}

		public MessageFactory MessageFactory { get; protected set; }
	}
}
