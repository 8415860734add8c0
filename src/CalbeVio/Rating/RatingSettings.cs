/*
 * Holds per-store app ids, a tvOS rating link and a callback delay, and registers itself once with
 * the RatingHandler singleton on Init.
 */
using CalbeVio.Target;
using UnityEngine;
using CalbeVio.Logging;

namespace CalbeVio.Rating
{
	public class RatingSettings
	{
		protected bool Initialized;
		protected string AppIdGooglePlay;
		protected string AppIdAmazon;
		protected string AppIdIOS;
		protected string RatingLinkTVOS;

		public RatingSettings(string appIdGooglePlay, string appIdAmazon, string appIdIOS, string ratingLinkTVOS = null, int delayCallbackRatingInSeconds = 10)
		{
			if (Logging.Logging.IsDebugging)
			{
				Logging.Logging.Info(this, "ctor");
			}
			AppIdIOS = appIdIOS;
			AppIdGooglePlay = appIdGooglePlay;
			AppIdAmazon = appIdAmazon;
			RatingLinkTVOS = ratingLinkTVOS;
			CallbackRatingDelayInSeconds = delayCallbackRatingInSeconds;
		}


		public int CallbackRatingDelayInSeconds
		{
			get;
			protected set;
		}

		public void Init()
		{
			if (!Initialized)
			{
				// Set before registering, so repeated Init calls leave the first registration in
				// place.
				Initialized = true;

				GetRating().RegisterSettings(this);
			}
		}

		public RatingHandler GetRating()
		{
			return RatingHandler.Instance;
		}



		public string GetAppIdOrRatingLink()
		{
			// Targets are checked in this order and the first match wins. An unmatched target
			// yields an empty string, while tvOS yields null if no link was given.
			if (BuildTarget.IsAndroidGooglePlay())
			{
				return AppIdGooglePlay;
			}
			if (BuildTarget.IsAndroidAmazon())
			{
				return AppIdAmazon;
			}
			if (BuildTarget.IsIOS())
			{
				return AppIdIOS;
			}
			if (BuildTarget.IsTVOS())
			{
				return RatingLinkTVOS;
			}
			return string.Empty;
		}
	}
}
