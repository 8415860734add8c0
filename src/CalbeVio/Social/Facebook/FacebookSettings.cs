/*
 * Stores Facebook sign-in and post-message options, and wraps the optional auto sign-in callback
 * so it can be invoked without a null check.
 */
using System;
using CalbeVio.Logging;

namespace CalbeVio.Social.Facebook
{
	public class FacebookSettings
	{
		protected Action<bool, string> CallbackAutoSignIn
		{
			get;
			set;
		}


		public FacebookSettings(bool autoSignInLoudly = true, Action<bool, string> callbackAutoSignIn = null, 
			string postMessageLink = null, string postMessagePicture = null)
		{
			AutoSignInLoudly = autoSignInLoudly;
			CallbackAutoSignIn = callbackAutoSignIn;
			// A missing link or picture becomes an empty string, so readers never get null.
			PostMessageLink = postMessageLink ?? string.Empty;
			PostMessagePicture = postMessagePicture ?? string.Empty;
		}


		public bool AutoSignInLoudly
		{
			get;
			protected set;
		}

		public string PostMessageLink
		{
			get;
			protected set;
		}

		public string PostMessagePicture
		{
			get;
			protected set;
		}


		public void InvokeCallbackAutoSignIn(bool result, string errorMessage)
		{
			// Without a callback the call does nothing.
			if (CallbackAutoSignIn != null)
			{
				CallbackAutoSignIn(result, errorMessage);
			}
		}
	}
}
