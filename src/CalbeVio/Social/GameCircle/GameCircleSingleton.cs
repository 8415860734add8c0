using System;
using System.Collections.Generic;
using CalbeVio.Logging;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace CalbeVio.Social.GameCircle
{
	/// <summary>
	/// Dummy GameCircle singleton to ensure compiling (external AmazonGames asset).
	/// </summary>
	public class GameCircleSingleton: SocialSingletonBase<GameCircleSingleton>
	{
		private List<SocialFeatures> Features = new List<SocialFeatures>(0);

		/// <summary>
		/// Initializes the GameCircle.
		/// </summary>
		protected override void InitOnStart()
		{
			#if CALBEVIO_DEBUG // or CALBEVIO_DISTRIBUTION
			if(Logging.Logging.IsDebugging) Logging.Logging.Info(this, "InitOnStart");
			#endif // CALBEVIO_DEBUG
		}

		/// <summary>
		/// Initializes the GameCircle.
		/// </summary>
		private void InitGameCircle()
		{
		}

		/// <summary>
		/// Handles the service not ready handler.
		/// </summary>
		/// <param name="error">Error.</param>
		private void ServiceNotReadyHandler(string error)
		{
			#if CALBEVIO_DEBUG // or CALBEVIO_DISTRIBUTION
			if(Logging.Logging.IsDebugging) Logging.Logging.Log(this, "Service is not ready: " + error);
			#endif // CALBEVIO_DEBUG

			if(Settings.GameCircleSettings.AutoSignInLoudly)
			{
				if(Settings.GameCircleSettings.CallbackAutoSignIn != null)
				{
					Settings.GameCircleSettings.CallbackAutoSignIn(false /*Success*/, error);
				}
			}
		}

		/// <summary>
		/// Handles the service ready handler.
		/// </summary>
		private void ServiceReadyHandler()
		{
			#if CALBEVIO_DEBUG // or CALBEVIO_DISTRIBUTION
			if(Logging.Logging.IsDebugging) Logging.Logging.Log(this, "Service is ready");
			#endif // CALBEVIO_DEBUG
		}

		#region Social
		/// <summary>
		/// Registers the settings.
		/// </summary>
		/// <param name="settings">Settings.</param>
		public override void RegisterSettings(SocialSettings settings)
		{
			base.RegisterSettings(settings);

			InitGameCircle();
		}

		/// <summary>
		/// Determines whether is logged in.
		/// </summary>
		/// <returns><c>true</c> if logged in; otherwise, <c>false</c>.</returns>
		public override bool IsLoggedIn()
		{
			return false;
		}


		private void RequestLocalPlayer()
		{
		}

		/// <summary>
		/// Login the specified callback.
		/// </summary>
		/// <param name="callback">Callback.</param>
		public override bool LogIn(Action<bool, string> callback)
		{
			return false;
		}

		/// <summary>
		/// Logs out.
		/// </summary>
		/// <returns><c>true</c>, if out was logged, <c>false</c> otherwise.</returns>
		public override bool LogOut()
		{
			return false;
		}

		/// <summary>
		/// Loads the achievement descriptions.
		/// </summary>
		/// <param name="callback">Callback.</param>
		public override bool LoadAchievementDescriptions(Action<IAchievementDescription[]> callback)
		{
			return false;
		}

		/// <summary>
		/// Loads the achievements with progress.
		/// </summary>
		/// <param name="callback">Callback.</param>
		public override bool LoadAchievementsWithProgress(Action<IAchievement[]> callback)
		{
			return false;
		}

		/// <summary>
		/// Reports the achievement obtained.
		/// </summary>
		/// <returns><c>true</c>, if achievement obtained was reported, <c>false</c> otherwise.</returns>
		/// <param name="achievementId">Achievement identifier.</param>
		/// <param name="callback">Callback.</param>
		public override bool ReportAchievementObtained(string achievementId, Action<bool, string> callback)
		{
			return false;
		}

		/// <summary>
		/// Shows the achievements.
		/// </summary>
		public override bool ShowAchievementsUI()
		{
			return false;
		}

		/// <summary>
		/// Reports the leaderboard score.
		/// </summary>
		/// <param name="leaderboardId">Leaderboard identifier.</param>
		/// <param name="score">Score.</param>
		/// <param name="callback">Callback.</param>
		public override bool ReportLeaderboardScore(string leaderboardId, long score, Action<bool, string> callback)
		{
			return false;
		}

		/// <summary>
		/// Shows the leaderboards.
		/// </summary>
		public override bool ShowLeaderboardsUI()
		{
			return false;
		}

		/// <summary>
		/// Shows the leaderboards UI.
		/// </summary>
		/// <param name="leaderboardId">Leaderboard identifier.</param>
		public override bool ShowLeaderboardsUI(string leaderboardId)
		{
			return false;
		}

		/// <summary>
		/// Gets the user.
		/// </summary>
		/// <returns>The user.</returns>
		public override ISocialUser GetUser()
		{
			return null;
		}

		/// <summary>
		/// Gets a unique prefix for the current user. This is e.g. useful to construct an id that is unique to the current device or social platform.
		/// </summary>
		/// <returns>The user identifier prefix.</returns>
		public override string GetUserIdPrefix()
		{
			return "AmGaCi";
		}

		/// <summary>
		/// Get friends.
		/// </summary>
		/// <param name="callback">Callback.</param>
		public override bool GetFriends(Action<ISocialUser[]> callback)
		{
			return false;
		}

		/// <summary>
		/// Gets the list of supported features.
		/// </summary>
		/// <returns>The list of supported features.</returns>
		public override List<SocialFeatures> GetSupportedFeatures()
		{
			return Features;
		}

		/// <summary>
		/// Posts a screenshot.
		/// </summary>
		/// <param name="message">Message.</param>
		/// <param name="callback">Callback.</param>
		/// <param name="pngImageData">The image of the screenshot, in PNG format (can be obtained by ToPngImageData()).</param>
		public override bool PostScreenshot(string message = null, Action<bool, string> callback = null, byte[] pngImageData = null)
		{
			return false;
		}

		/// <summary>
		/// Posts a message.
		/// </summary>
		/// <param name="message">Message.</param>
		/// <param name="callback">Callback.</param>
		public override bool PostMessage(string message = null, Action<bool, string> callback = null)
		{
			return false;
		}
		#endregion Social
	}
}
