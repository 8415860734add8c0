/*
 * Extends the mappable social settings with a Game Center auto sign-in flag and callback. The
 * achievement and leaderboard mappings go straight to the base constructor, and sign-in defaults
 * to on with no callback.
 */
using System;
using System.Collections.Generic;
using CalbeVio.Logging;
using CalbeVio.Target;


namespace CalbeVio.Social.GameCenter
{
	public class GameCenterSettings : MapableSocialSettings
	{
		public GameCenterSettings(IDictionary<string, string> mappingAchievements,
			IDictionary<string, string> mappingLeaderboards,
			bool autoSignIn = true, Action<bool, string> callbackAutoSignIn = null)
			: base(mappingAchievements, mappingLeaderboards)
		{
			AutoSignIn = autoSignIn;
			CallbackAutoSignIn = callbackAutoSignIn;
		}

		public bool AutoSignIn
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
