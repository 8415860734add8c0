using System;
using System.Collections.Generic;
using CalbeVio.Logging;
using CalbeVio.Target;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace CalbeVio.Social.EditorDummy
{
	/// <summary>
	/// Same shape as GameCenterSettings: achievement and leaderboard mappings, plus an auto sign-in
	/// flag and a callback that may be null.
	/// </summary>
	public class EditorSocialSettings : MapableSocialSettings
	{
		public EditorSocialSettings(IDictionary<string, string> mappingAchievements,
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

	/// <summary>
	/// A plain property bag that fills Unity's IAchievementDescription and has no behavior.
	/// </summary>
	class DummyAchievementDescription : IAchievementDescription
	{
		public string id
		{
			get;
			set;
		}

		public string title
		{
			get;
			set;
		}

		public Texture2D image
		{
			get;
			set;
		}

		public string achievedDescription
		{
			get;
			set;
		}

		public string unachievedDescription
		{
			get;
			set;
		}

		public bool hidden
		{
			get;
			set;
		}

		public int points
		{
			get;
			set;
		}
	}

	/// <summary>
	/// Reports success to the callback without storing or sending anything.
	/// </summary>
	class DummyAchievement : IAchievement
	{
		public void ReportProgress(Action<bool> callback)
		{
			if (callback != null)
			{
				callback(true);
			}
		}

		public string id
		{
			get;
			set;
		}

		public double percentCompleted
		{
			get;
			set;
		}

		public bool completed
		{
			get;
			set;
		}

		public bool hidden
		{
			get;
			set;
		}

		public DateTime lastReportedDate
		{
			get;
			set;
		}
	}


	// This is a dummy for use in editor mode, actually no magic happening here (no logging in dialog), but it
	// needs to support all the methods provided.
	// Note that this singleton is using the Unity-default singleton, but doesn't generate a GameObject if it doesn't already exist.
	// Note that this Singleton is an instance - it can be accessed statically via "Instance"
	public class EditorSocialSingleton : SocialSingletonBase<EditorSocialSingleton>
	{
		/// <summary>
		/// Set on the first settings registration and never reset. This dummy attempts no actual
		/// login.
		/// </summary>
		private bool AttemptedAutoLogin;

		/// <summary>
		/// Empty and never filled. The same instance goes to every caller, so entries a caller adds
		/// are seen by all later callers.
		/// </summary>
		private List<SocialFeatures> Features = new List<SocialFeatures>(0);


		protected override void InitOnStart()
		{
			if (Logging.Logging.IsDebugging)
			{
				Logging.Logging.Info(this, "InitOnStart");
			}
		}

		private void AttemptAutoLogInIfRequired()
		{
			if (!AttemptedAutoLogin)
			{
				AttemptedAutoLogin = true;
			}
		}

		public override void RegisterSettings(SocialSettings settings)
		{
			base.RegisterSettings(settings);
			AttemptAutoLogInIfRequired();
		}

		// Will also return false if platform not compatible
		public override bool IsLoggedIn()
		{
			// In the editor every query and action below reports failure or returns null, so
			// calling code takes its not-logged-in paths.
			return false;
		}

		// Only makes sense to call when there was no auto login enabled at start, as it might otherwise
		// be possible that the user has not yet decided to login or not.
		// also: will fail if platform is not compatible
		public override bool LogIn(Action<bool, string> callback)
		{
			return false;
		}

		// LogOut is a bogus function to reset all internal states (as otherwise, for example a player might login 
		// as John Doe and subsequently change to Jack Foobar, but it succeeds directly as it has verified Jack Foobar at 
		// the start, but not with each method invocation)
		// I also could imagine netgames where players can change their account and you wouldn't want the rest of the game to wait
		// for Facebook (not an example, as the other platforms don't support account change) - so you just need to call
		// IsLoggedIn() periodically, in which case the platform might also have changed, in which IsLoggedIn() would return false
		// If you wonder why one would want to switch accounts, this is for your information:
		// http://android-developers.blogspot.de/2013/03/new-version-of-google-apis-for-android.html
		public override bool LogOut()
		{
			return false;
		}

		public override bool LoadAchievementDescriptions(Action<IAchievementDescription[]> callback)
		{
			return false;
		}

		public override bool LoadAchievementsWithProgress(Action<IAchievement[]> callback)
		{
			return false;
		}

		public override bool ReportAchievementObtained(string achievementId, Action<bool, string> callback)
		{
			return false;
		}

		public override bool ShowAchievementsUI()
		{
			return false;
		}

		public override bool ReportLeaderboardScore(string leaderboardId, long score, Action<bool, string> callback)
		{
			return false;
		}

		public override bool ShowLeaderboardsUI()
		{
			return false;
		}

		public override bool ShowLeaderboardsUI(string leaderboardId)
		{
			return false;
		}

		// can happen that we're not logged in, then this fails of course. Or not supported by platform
		public override ISocialUser GetUser()
		{
			return null;
		}

		// e.g. FB_
		public override string GetUserIdPrefix()
		{
			// Differs from the "FB" and "ApGaCe" prefixes used by the other singletons, so editor
			// ids stay apart from theirs.
			return "EdDu"; // need a prefix if combined with other persistence, so that the userids don't collide. 4 chars are enough
		}


		// Warning: Might take a while to complete (depending on network access etc.)
		// Can happen that we're not logged in, then this fails of course. Or not supported by platform
		public override bool GetFriends(Action<ISocialUser[]> callback)
		{
			return false;
		}

		// will fail if platform is not compatible or not logged in or <insert further potential causes here>
		public override bool PostScreenshot(string message = null, Action<bool, string> callback = null, byte[] pngImageData = null)
		{
			return false;
		}

		// Will fail if platform is not compatible
		public override bool PostMessage(string message = null, Action<bool, string> callback = null)
		{
			return false;
		}

		public override List<SocialFeatures> GetSupportedFeatures()
		{
			return Features;
		}
	}
}
