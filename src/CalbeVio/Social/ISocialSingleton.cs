/*
 * Social platform service: login state, achievements, leaderboards, the current user and friends,
 * screenshot and message posting, and SocialSettings registration. Most operations return a bool
 * and take a callback, often an Action<bool, string>. The Supports methods and
 * GetSupportedFeatures let callers check a capability before they use it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CalbeVio.Social
{
	public interface ISocialSingleton 
	{
		bool IsLoggedIn ();

        bool LogIn(System.Action<bool, string> callback);

        bool LogOut ();
		bool SupportsLogout ();

        bool LoadAchievementDescriptions(System.Action<UnityEngine.SocialPlatforms.IAchievementDescription[]> callback);

        bool LoadAchievementsWithProgress(System.Action<UnityEngine.SocialPlatforms.IAchievement[]> callback);

        bool SupportsLoadAchievements();

        bool ReportAchievementObtained(string achievementId, System.Action<bool, string> callback);

        bool ShowAchievementsUI ();

        bool ReportLeaderboardScore(string leaderboardId, long score, System.Action<bool, string> callback);

        bool ShowLeaderboardsUI ();

        /// <summary>
        /// Overload of ShowLeaderboardsUI that targets one leaderboard by id.
        /// </summary>
        bool ShowLeaderboardsUI(string leaderboardId);


        ISocialUser GetUser ();

		string GetUserId ();

		bool SupportsUserImages ();

        bool GetFriends(System.Action<ISocialUser[]> callback);

        bool SupportsFriends();

        /// <summary>
        /// All three parameters are optional, so a bare call passes null for the message, the
        /// callback and pngImageData.
        /// </summary>
        bool PostScreenshot(string message = null, System.Action<bool, string> callback = null, byte[] pngImageData = null);

		bool SupportsScreenshotPosting ();

		/// <summary>
		/// Both parameters are optional and are null when omitted.
		/// </summary>
		bool PostMessage(string message = null, System.Action<bool, string> callback = null);

		bool SupportsMessagePosting ();


		void RegisterSettings(SocialSettings settings);

        List<SocialFeatures> GetSupportedFeatures();
	}
}
