using System;
using System.Collections.Generic;
using CalbeVio.Logging;
using CalbeVio.Target;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace CalbeVio.Social.GameCenter
{
    // This is an GameCenter wrapper, but note that it relys on Unitys Social interface, which is actually only working for iTunes game center, 
    // not for Google Play Game Services.
    // Note that this singleton is using the Unity-default singleton, but doesn't generate a GameObject if it doesn't already exist.
    // Note that this Singleton is an instance - it can be accessed statically via "Instance"
    public class GameCenterSingleton : SocialSingletonBase<GameCenterSingleton>
    {
#region Fields

        /// <summary>
        /// Set on the first settings registration and never cleared, so later registrations skip
        /// the auto-login step.
        /// </summary>
        private bool AttemptedAutoLogin;
        /// <summary>
        /// Starts empty, and GetSupportedFeatures hands out this same instance to every caller.
        /// </summary>
        private System.Collections.Generic.List<SocialFeatures> Features = new System.Collections.Generic.List<SocialFeatures>(0);

#endregion
		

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

            // Runs after the base registration. Its body only runs once, no matter how often
            // settings are registered.
            AttemptAutoLogInIfRequired();
        }

        // Will also return false if platform not compatible or SDK not initialized
        public override bool IsLoggedIn()
        {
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
        // for Facebook or Google (not an example, as the other platforms don't support account change) - so you just need to call
        // IsLoggedIn() periodically, in which case the platform might also have changed, in which IsLoggedIn() would return false
        // If you wonder why one would want to switch accounts, this is for your information:
        // http://android-developers.blogspot.de/2013/03/new-version-of-google-apis-for-android.html
        // For Google Play we're just calling Unity's API, which does not support that, so never
        // even think of doing that with Google Play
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

        // can happen that we're not logged in, then this fails of course. Or not supported by platform or sdk not initialized
        public override ISocialUser GetUser()
        {
            return null;
        }

        // e.g. ApGaCe_
        public override string GetUserIdPrefix()
        {
            // Differs from the "FB" and "EdDu" prefixes, so Game Center user ids stay apart from
            // the other platforms' ids.
            return "ApGaCe"; // need a prefix if combined with other persistence, so that the userids don't collide. 4 chars are enough
        }

        public override System.Collections.Generic.List<SocialFeatures> GetSupportedFeatures()
        {
            return Features;
        }

        // Warning: Might take a while to complete (depending on network access etc.)
        // Can happen that we're not logged in, then this fails of course. Or not supported by platform or sdk not initialized
        public override bool GetFriends(Action<ISocialUser[]> callback)
        {
			return false;
        }

        // will fail if platform is not compatible or not logged in or not initialized or <insert further potential causes here>
        public override bool PostScreenshot(string message = null, Action<bool, string> callback = null, byte[] pngImageData = null)
        {
            return false;
        }
		
        // Will fail if platform is not compatible or sdk not initialized
        public override bool PostMessage(string message = null, Action<bool, string> callback = null)
        {
            return false;
        }
    }
}
