/*
 * Google Play Games backend of the multiplayer singleton. After the base class stores the
 * settings, it makes a single auto sign-in check and reports an existing login through the Google
 * Play settings callback.
 */
using System;

using CalbeVio;
using CalbeVio.Multiplayer;
using CalbeVio.Multiplayer.Game;
using CalbeVio.Logging;


namespace CalbeVio.Multiplayer.GooglePlayGames
{
	public class GooglePlayGamesMultiplayerSingleton : MultiplayerSingletonBase<GooglePlayGamesMultiplayerSingleton>
	{
		public GooglePlayGamesMultiplayerSingleton() : base()
		{
		}

		protected override void InitOnStart()
		{
			if (Logging.Logging.IsDebugging)
			{
				Logging.Logging.Info(this, "InitOnStart");
			}
		}

		/// <summary>
		/// Set on the first RegisterSettings, so later registrations, including the one made from
		/// Start, do not check again.
		/// </summary>
		private bool AttemptedAutoLogin = false;

		private void AttemptAutoLogInIfRequired()
		{
			if (! AttemptedAutoLogin)
			{
				AttemptedAutoLogin = true;
				if (IsLoggedIn())
				{
					Settings.GooglePlayGamesMultiplayerSettings.InvokeCallbackAutoSignIn(true, string.Empty);
					return;
				}
			}
		}

		public override void RegisterSettings(MultiplayerSettings settings)
		{
			base.RegisterSettings(settings);
			// Order matters: base.RegisterSettings must store Settings first, because the attempt
			// reads it.
			AttemptAutoLogInIfRequired();
		}

		public override bool LogIn(Action<bool, string> callback)
		{
			return false;
		}

		public override bool LogOut()
		{
			return false;
		}

		public override bool IsLoggedIn()
		{
			return false;
		}

		public override IMultiplayerGame StartMultiplayerGame(MultiplayerGameSettings multiplayerGameSettings)
		{
			return null;
		}
	}
}
