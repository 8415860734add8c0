/*
 * Lazily creates and caches settings objects for text filtering and multiplayer in static fields,
 * so all callers share one instance of each. On first use, each public getter builds the settings
 * it depends on, constructs the aggregate and calls its Init once. Later calls return the cached
 * object.
 */
using System.Collections.Generic;
using CalbeVio.Multiplayer;
using CalbeVio.Multiplayer.EditorDummy;
using CalbeVio.Multiplayer.GooglePlayGames;
using CalbeVio.Multiplayer.Message;
using CalbeVio.Text;
using CalbeVio.Text.Crosstales;
using System;

namespace CalbeVio.Tanks
{
	public class Helper
	{
		private static CrosstalesSettings CrosstalesSettings;
		private static TextSettings TextSettings;

		private static GooglePlayGamesMultiplayerSettings GooglePlayGamesMultiplayerSettings;
		private static EditorMultiplayerSettings EditorMultiplayerSettings;
		private static MultiplayerSettings MultiplayerSettings;

		#region DI
		private static CrosstalesSettings GetTextSettingsCrosstales()
		{
			if(CrosstalesSettings == null)
			{
				// Bad-word resource names for left-to-right, right-to-left and global text, in the
				// order CrosstalesSettings takes them.
				CrosstalesSettings = new CrosstalesSettings("en", "ar", "global");
			}
			return CrosstalesSettings;
		}

		/// <summary>
		/// Gets the come data with settings.
		/// </summary>
		/// <returns>The come data with settings.</returns>
		public static TextSettings GetTextSettings()
		{
			// Init runs only here, when the instance is first created, so repeated calls never
			// initialize it twice.
			if(TextSettings == null)
			{
				TextSettings = new TextSettings(
					GetTextSettingsCrosstales());

				TextSettings.Init();
			}
			return TextSettings;
		}
		#endregion DI
		#region DI Multiplayer
		/// <summary>
		/// As with the public getter, the arguments of the first call fix the cached instance.
		/// </summary>
		private static GooglePlayGamesMultiplayerSettings GetGooglePlayGamesMultiplayerSettings(Action<bool, string> callbackAutoSignin, bool autoSignInLoudlyGooglePlay)
		{
			if(GooglePlayGamesMultiplayerSettings == null)
			{
				GooglePlayGamesMultiplayerSettings = new GooglePlayGamesMultiplayerSettings(
					"YOUR_GOOGLE_CLIENT_ID.apps.googleusercontent.com",
					autoSignInLoudlyGooglePlay,
					callbackAutoSignin);
			}
			return GooglePlayGamesMultiplayerSettings;
		}

		private static EditorMultiplayerSettings GetEditorMultiplayerSettings()
		{
			if(EditorMultiplayerSettings == null)
			{
				EditorMultiplayerSettings = new EditorMultiplayerSettings();
			}
			return EditorMultiplayerSettings;
		}

		/// <summary>
		/// Gets the multiplayer settings.
		/// </summary>
		/// <returns>The multiplayer settings.</returns>
		/// <param name="callbackAutoSignin">Callback autosignin.</param>
		/// <param name="messages">Local message factory with all message implementations.</param>
		/// <param name="autoSignInLoudlyGooglePlay"></param>
		public static MultiplayerSettings GetMultiplayerSettings(Action<bool, string> callbackAutoSignin, List<MessageBase> messages, bool autoSignInLoudlyGooglePlay = false)
		{
			// Only the first call's callback, message list and auto sign-in flag are used; later
			// calls get the cached settings, and their arguments are ignored.
			if(MultiplayerSettings == null)
			{
				MultiplayerSettings = new MultiplayerSettings(
					GetGooglePlayGamesMultiplayerSettings(callbackAutoSignin, autoSignInLoudlyGooglePlay),
					GetEditorMultiplayerSettings(),
					messages);

				MultiplayerSettings.Init();
			}
			return MultiplayerSettings;
		}
		#endregion DI
	}
}
