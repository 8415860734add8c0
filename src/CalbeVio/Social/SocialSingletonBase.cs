using System;
using System.Collections.Generic;
using CalbeVio.Logging;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using CalbeVio.Singleton;

namespace CalbeVio.Social
{
    /// <summary>
    /// Social singleton base implementation.
    /// </summary>
    public abstract class SocialSingletonBase<T>: Singleton.Singleton<T>, ISocialSingleton where T : MonoBehaviour
    {
		#region Members
		/// <summary>
		/// Settings for this social.
		/// </summary>
		protected SocialSettings Settings;
		#endregion Members

        #region Override
        private void Start()
        {
			// Init the social stuff
			InitOnStart();

			// If there are already settings set, register them
			if(Settings != null)
			{
				RegisterSettings(Settings);
			}
        }

        /// <summary>
        /// Registers settings for this social. Do initialization here.
        /// </summary>
        /// <param name="settings">Settings.</param>
        public virtual void RegisterSettings(SocialSettings settings)
        {
			#if CALBEVIO_DEBUG // or CALBEVIO_DISTRIBUTION
			if(Logging.Logging.IsDebugging) Logging.Logging.Info(this, "RegisterSettings");
			#endif // CALBEVIO_DEBUG

			Settings = settings;
        }
	    #endregion Override

	    #region ISocialSingleton
	    /// <summary>
	    /// Initializes the player on load.
	    /// </summary>
		protected abstract void InitOnStart();

	    /// <summary>
	    /// Determines whether is logged in.
	    /// </summary>
	    /// <returns><c>true</c> if logged in; otherwise, <c>false</c>.</returns>
		public abstract bool IsLoggedIn();

		/// <summary>
		/// Login the specified callback.
		/// </summary>
		/// <param name="callback">Callback.</param>
		public abstract bool LogIn(Action<bool, string> callback);

		/// <summary>
		/// Logs out.
		/// </summary>
		/// <returns><c>true</c>, if out was logged, <c>false</c> otherwise.</returns>
		public abstract bool LogOut();

		/// <summary>
		/// Loads the achievement descriptions.
		/// </summary>
		/// <param name="callback">Callback.</param>
		public abstract bool LoadAchievementDescriptions(Action<IAchievementDescription[]> callback);

		/// <summary>
		/// Loads the achievements with progress.
		/// </summary>
		/// <param name="callback">Callback.</param>
		public abstract bool LoadAchievementsWithProgress(Action<IAchievement[]> callback);

		/// <summary>
		/// Reports the achievement obtained.
		/// </summary>
		/// <returns><c>true</c>, if achievement obtained was reported, <c>false</c> otherwise.</returns>
		/// <param name="achievementId">Achievement identifier.</param>
		/// <param name="callback">Callback.</param>
		public abstract bool ReportAchievementObtained(string achievementId, Action<bool, string> callback);

		/// <summary>
		/// Shows the achievements.
		/// </summary>
		public abstract bool ShowAchievementsUI();

		/// <summary>
		/// Reports the leaderboard score.
		/// </summary>
		/// <param name="leaderboardId">Leaderboard identifier.</param>
		/// <param name="score">Score.</param>
		/// <param name="callback">Callback.</param>
		public abstract bool ReportLeaderboardScore(string leaderboardId, long score, Action<bool, string> callback);

		/// <summary>
		/// Shows the leaderboards.
		/// </summary>
		public abstract bool ShowLeaderboardsUI();

		/// <summary>
		/// Shows the leaderboards UI.
		/// </summary>
		/// <param name="leaderboardId">Leaderboard identifier.</param>
		public abstract bool ShowLeaderboardsUI(string leaderboardId);

		/// <summary>
		/// Gets the id of the local social user, prefixed with the user id prefix of this social.
		/// </summary>
		/// <returns>The user id, or null if there is none.</returns>
		public string GetUserId()
		{
			ISocialUser localUser = GetUser();
			if(string.IsNullOrEmpty((localUser != null) ? localUser.id : null))
			{
				return null;
			}
			else
			{
				return GetUserIdPrefix() + ":" + localUser.id;
			}
		}

		/// <summary>
		/// Gets the local social user.
		/// </summary>
		/// <returns>The user.</returns>
		public abstract ISocialUser GetUser();

		/// <summary>
		/// Gets a unique prefix for the current user. This is e.g. useful to construct an id that is unique to the current device or social platform.
		/// </summary>
		/// <returns>The user identifier prefix.</returns>
		public abstract string GetUserIdPrefix();

		/// <summary>
		/// Get friends.
		/// </summary>
		/// <param name="callback">Callback.</param>
		public abstract bool GetFriends(Action<ISocialUser[]> callback);

		/// <summary>
		/// Posts a screenshot.
		/// </summary>
		/// <param name="message">Message.</param>
		/// <param name="callback">Callback.</param>
		/// <param name="pngImageData">The image of the screenshot, in PNG format (can be obtained by ToPngImageData()).</param>
		public abstract bool PostScreenshot(string message = null, Action<bool, string> callback = null, byte[] pngImageData = null);

		/// <summary>
		/// Posts a message.
		/// </summary>
		/// <param name="message">Message.</param>
		/// <param name="callback">Callback.</param>
		public abstract bool PostMessage(string message = null, Action<bool, string> callback = null);

		/// <summary>
		/// Gets the list of supported features.
		/// </summary>
		/// <returns>The list of supported features.</returns>
		public abstract List<SocialFeatures> GetSupportedFeatures();

		/// <summary>
		/// Determins whether the given social supports logging out (e.g. Social.localUser.logout).
		/// </summary>
		/// <returns><c>true</c> if supports logout; otherwise, <c>false</c>.</returns>
		public bool SupportsLogout()
		{
			return GetSupportedFeatures().Contains(SocialFeatures.Logout);
		}

		/// <summary>
		/// Determins whether the given social supports the loading and filering of achievements (e.g. LoadAchievementsWithProgress).
		/// </summary>
		/// <returns><c>true</c> if supports load achievements; otherwise, <c>false</c>.</returns>
		public bool SupportsLoadAchievements()
		{
			return GetSupportedFeatures().Contains(SocialFeatures.LoadAchievements);
		}

		/// <summary>
		/// Determins whether the given social supports the fetching of friends (e.g. Social.localUser.friends).
		/// </summary>
		/// <returns><c>true</c> if supports friends; otherwise, <c>false</c>.</returns>
		public bool SupportsFriends()
		{
			return GetSupportedFeatures().Contains(SocialFeatures.Friends);
		}

		/// <summary>
		/// Determins whether the given social supports the posting of screenshots (e.g. Social.localUser.PostScreenshot).
		/// </summary>
		/// <returns><c>true</c> if supports screenshot posting; otherwise, <c>false</c>.</returns>
		public bool SupportsScreenshotPosting()
		{
			return GetSupportedFeatures().Contains(SocialFeatures.ScreenshotPosting);
		}

		/// <summary>
		/// Determins whether the given social supports the posting of messages (e.g. Social.localUser.PostMessage).
		/// </summary>
		/// <returns><c>true</c> if supports message posting; otherwise, <c>false</c>.</returns>
		public bool SupportsMessagePosting()
		{
			return GetSupportedFeatures().Contains(SocialFeatures.MessagePosting);
		}

		/// <summary>
		/// Determines whether the given social supports use images (e.g. Social.localUser.image).
		/// </summary>
		/// <returns><c>true</c> if supports user images; otherwise, <c>false</c>.</returns>
		public bool SupportsUserImages()
		{
			return GetSupportedFeatures().Contains(SocialFeatures.UserImages);
		}
		#endregion ISocialSingleton

		#region Load
		/// <summary>
		/// Gets the local user of UnitySocial.
		/// </summary>
		/// <returns>The user.</returns>
		protected ILocalUser GetUserUnitySocial()
		{
			return UnityEngine.Social.localUser;
		}

		/// <summary>
		/// Gets the friends of UnitySocial.
		/// </summary>
		/// <returns>The user.</returns>
		protected ISocialUser[] GetFriendsUnitySocial()
		{
			SocialUser[] socialFriends = null;

			ILocalUser localUser = GetUserUnitySocial();
			if(localUser != null)
			{
				// Convert to internal friends
				if(localUser.friends != null)
				{
					socialFriends = new SocialUser[localUser.friends.Length];
					for(int i = 0; i < localUser.friends.Length; ++i)
					{
						socialFriends[i] = new SocialUser(localUser.friends[i]);
					}
				}
			}

			ISocialUser[] socialUsers = socialFriends;
			if(socialFriends == null)
			{
				socialUsers = new ISocialUser[0];
			}
			return socialUsers;
		}
		#endregion Load
	}
}
