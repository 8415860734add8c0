using System;
using System.Collections.Generic;
using CalbeVio.Logging;

namespace CalbeVio.Social.GameCircle
{
	/// <summary>
	/// Maps achievement and leaderboard ids like the other MapableSocialSettings, but carries a
	/// loud sign-in flag instead of a plain one.
	/// </summary>
	public class GameCircleSettings : MapableSocialSettings
	{
		// AutoSignInLoudly: will log in loudly if we transition from Local to Amazon store app and are not logged in
		// Presumes that the Amazon local data is already persisted from a previous app run
		public GameCircleSettings(IDictionary<string, string> mappingAchievements,
			IDictionary<string, string> mappingLeaderboards,
			 bool autoSignInLoudly = true, Action<bool, string> callbackAutoSignIn = null)
			: base(mappingAchievements, mappingLeaderboards)
		{
			AutoSignInLoudly = autoSignInLoudly;
			// May be null, because the default passes no callback.
			CallbackAutoSignIn = callbackAutoSignIn;
		}

		public bool AutoSignInLoudly
		{
			get;
			protected set;
		}

		public Action<bool, string> CallbackAutoSignIn
		{
			get;
			protected set;
		}
	}
}
