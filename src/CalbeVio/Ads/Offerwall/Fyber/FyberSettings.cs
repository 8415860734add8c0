/*
 * Holds one Fyber app id and secret for each of Google Play Android, Amazon Android and iOS, and
 * returns the pair for the current build. GetAppId and GetSecret test BuildTarget in the same
 * order (Google Play, then Amazon, then any iOS), so the first matching check wins. On any other
 * target both return String.Empty.
 */
using CalbeVio.Target;
using System;

namespace CalbeVio.Ads.Offerwall.Fyber
{
	public class FyberSettings
	{
		protected string AppIdAndroidGooglePlay;
		protected string SecretAndroidGooglePlay;

		protected string AppIdAndroidAmazon;
		protected string SecretAndroidAmazon;

		protected string AppIdIOS;
		protected string SecretIOS;

		public FyberSettings(
			string appIdAndroidGooglePlay, string secretAndroidGooglePlay,
			string appIdAndroidAmazon, string secretAndroidAmazon,
			string appIdIOS, string secretIOS
		)
		{
			AppIdIOS = appIdIOS;
			AppIdAndroidGooglePlay = appIdAndroidGooglePlay;
			AppIdAndroidAmazon = appIdAndroidAmazon;
			SecretIOS = secretIOS;
			SecretAndroidGooglePlay = secretAndroidGooglePlay;
			SecretAndroidAmazon = secretAndroidAmazon;
		}

		///PUBLIC VARIABLES
		public bool Logging{ get; set;}

		public string GetAppId()
		{
			if (BuildTarget.IsAndroidGooglePlay())
				return AppIdAndroidGooglePlay;
			if (BuildTarget.IsAndroidAmazon())
				return AppIdAndroidAmazon;
			if (BuildTarget.IsAnyIOS())
				return AppIdIOS;
			else
				return String.Empty;
		}

		public string GetSecret()
		{
			if (BuildTarget.IsAndroidGooglePlay())
				return SecretAndroidGooglePlay;
			if (BuildTarget.IsAndroidAmazon())
				return SecretAndroidAmazon;
			if (BuildTarget.IsAnyIOS())
				return SecretIOS;
			else
				return String.Empty;
		}
	}
}
