/*
 * Holds Google Play Games options on top of the achievement and leaderboard id mappings kept by
 * MapableSocialSettings: whether auto sign-in is loud, and an optional callback for its outcome.
 */
using System;
using System.Collections.Generic;

namespace CalbeVio.Social.GooglePlayGames
{
	/// <summary>
	/// Specific settings for Google Play Games .
	/// </summary>
	public class GooglePlayGamesSettings: MapableSocialSettings
	{
		#region Propertys
		public bool AutoSignInLoudly { get; protected set;}

		protected Action<bool, string> CallbackAutoSignIn { get; set;}
		#endregion Propertys

		public GooglePlayGamesSettings
		(
			IDictionary<string, string> mappingAchievements, IDictionary<string, string> mappingLeaderboards,
			bool autoSignInLoudly = true, Action<bool, string> callbackAutoSignIn = null
		):
			base(mappingAchievements, mappingLeaderboards)
		{
			AutoSignInLoudly = autoSignInLoudly;
			CallbackAutoSignIn = callbackAutoSignIn;
		}

		#region Interface
		/// <summary>
		/// Passes the sign-in result and error text to the stored callback; if none was given, the
		/// call does nothing.
		/// </summary>
		public void InvokeCallbackAutoSignIn(bool result, string errorMessage)
		{
			if(CallbackAutoSignIn != null)
			{
				CallbackAutoSignIn(result, errorMessage);
			}
		}
		#endregion Interface
	}
}
