using System;
using System.Collections.Generic;
using CalbeVio.Logging;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace CalbeVio.Social.Facebook
{
    public class FacebookSingleton : SocialSingletonBase<FacebookSingleton>
    {
#region Fields

        private const int MAX_PROFILE_READ_ATTEMPTS = 5;
        private const int MAX_PICTURE_READ_ATTEMPTS = 5;
        private const int MAX_PERMISSION_READ_ATTEMPTS = 5;
        private const int MAX_FRIENDS_READ_ATTEMPTS = 5;
        private Action<ISocialUser[]> PendingCallbackGetFriends;
        private bool AttemptedAutoLogin;
        private List<ISocialUser> MyFriends = new List<ISocialUser>();
        private SocialUser MySelf = new SocialUser();
        private HashSet<string> Permissions = new HashSet<string>();
        private List<SocialFeatures> Features = new List<SocialFeatures>(0);

#endregion

        protected override void InitOnStart()
        {
            if (Logging.Logging.IsDebugging)
            {
                Logging.Logging.Info(this, "InitOnStart");
            }
        }

        /// <summary>
        /// Friends, own profile and permissions are reset together, so nothing from a previous
        /// account survives.
        /// </summary>
        private void ClearMySelf()
        {
            MyFriends.Clear();
            MySelf.Clear();
            Permissions.Clear();
        }

        /// <summary>
        /// The body runs only on the first settings registration. Later RegisterSettings calls
        /// leave cached user data alone.
        /// </summary>
        private void AttemptAutoLogInIfRequired()
        {
            if (!AttemptedAutoLogin)
            {
				AttemptedAutoLogin = true;

                ClearMySelf();
            }
        }



        private void ReadMyPicture()
        {
        }
       
        public override void RegisterSettings(SocialSettings settings)
        {
            base.RegisterSettings(settings);

            AttemptAutoLogInIfRequired();
        }

        // Will also return false if platform not compatible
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

        /// <summary>
        /// Cached user data is cleared first, so a relogin never keeps data from the previous
        /// account.
        /// </summary>
        private bool LogIn(Action<bool, string> callback, string scope, bool relogin)
        {
            ClearMySelf();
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
            ClearMySelf();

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

        // Facebook doesn't support that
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
            // Differs from the "EdDu" and "ApGaCe" prefixes, so ids from different platforms don't
            // collide when stored together.
            return "FB"; // need a prefix if combined with other persistence, so that the userids don't collide. 4 chars are enough
        }

        public override System.Collections.Generic.List<SocialFeatures> GetSupportedFeatures()
        {
            // Returns the same list instance each time, so entries a caller adds are visible to
            // every later caller.
            return Features;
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
	}
}
