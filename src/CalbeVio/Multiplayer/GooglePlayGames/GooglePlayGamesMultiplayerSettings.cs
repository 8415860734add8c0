/*
 * Holds the iOS client id, the loud auto sign-in flag and an optional sign-in result callback,
 * which InvokeCallbackAutoSignIn calls only when it is set.
 */
using System;

namespace CalbeVio.Multiplayer.GooglePlayGames
{
	public class GooglePlayGamesMultiplayerSettings
	{
		public GooglePlayGamesMultiplayerSettings(string iosClientId, bool autoSignInLoudly = true, Action<bool, string> callbackAutoSignIn = null)
		{
			if (Logging.Logging.IsDebugging)
			{
				Logging.Logging.Info(this, "ctor");
			}

			IOSClientId = iosClientId;
			AutoSignInLoudly = autoSignInLoudly;
			CallbackAutoSignIn = callbackAutoSignIn;
		}

		public string IOSClientId { get; protected set; }
		public bool AutoSignInLoudly { get; protected set; }
		protected Action<bool, string> CallbackAutoSignIn { get; set; }
		/// <summary>
		/// The singleton calls this with true and an empty message when it finds the player already
		/// logged in.
		/// </summary>
		public void InvokeCallbackAutoSignIn(bool result, string errorMessage)
		{
			if (CallbackAutoSignIn != null)
			{
				CallbackAutoSignIn.Invoke(result, errorMessage);
			}
		}
	}
}
