/*
 * Shows the platform rating dialog using the app id or link from the registered RatingSettings
 * and, if asked, calls back after the configured delay. Settings arrive through RegisterSettings,
 * and Start only re-registers whatever is already set.
 */
using System.Collections;
using CalbeVio.ForeignApp;
using CalbeVio.Singleton;
using CalbeVio.Target;
using UnityEngine;
using System;
using CalbeVio.Logging;

namespace CalbeVio.Rating
{
	public class RatingHandler : Singleton<RatingHandler>
	{
		protected RatingSettings Settings = null;
		

		private void Start()
		{
			InitOnStart();

			if (Settings != null)
			{
				RegisterSettings(Settings);
			}
		}

		protected void InitOnStart()
		{
			if (Logging.Logging.IsDebugging)
			{
				Logging.Logging.Info(this, "InitOnStart");
			}
		}

		public void RegisterSettings(RatingSettings settings)
		{
			if (Logging.Logging.IsDebugging)
			{
				Logging.Logging.Info(this, "RegisterSettings");
			}
			Settings = settings;
		}

		public bool CanShowRatingDialog()
		{
			return
				!BuildTarget.IsAndroidGooglePlayTV() &&
				!BuildTarget.IsAndroidAmazonTV();
		}


		public bool ShowRatingDialog(Action callbackDone)
		{
			if (!CanShowRatingDialog())
			{
				return false;
			}

			// Settings must be registered first, because they are used here without a null check.
			ForeignAppHelper.ShowRatingDialogForApp(Settings.GetAppIdOrRatingLink());
			if (callbackDone != null)
			{
				StartCoroutine(FireCallbackRatingDelayed(callbackDone));
			}
			return true;
		}





		private IEnumerator FireCallbackRatingDelayed(Action callback)
		{
			// With the default delay of 10 seconds, the callback runs ten seconds after the dialog
			// opens, whatever the user did in it.
			yield return new WaitForSeconds(Settings.CallbackRatingDelayInSeconds);

			if (callback != null)
			{
				callback();
			}
		}
	}
}
