/*
 * Holds a Tapjoy app id and secret for each of Google Play Android, Amazon Android and iOS, and
 * hands back the pair that fits the current build. Both getters check BuildTarget in the order
 * Google Play, Amazon, any iOS, so the first matching check wins. Both return String.Empty for
 * every other target.
 */
using CalbeVio.Target;
using System;

namespace CalbeVio.Ads.Offerwall.Tapjoy
{
	public class TapjoySettings
	{
		protected string AppIdAndroidGooglePlay;
		protected string SecretAndroidGooglePlay;

		protected string AppIdAndroidAmazon;
		protected string SecretAndroidAmazon;

		protected string AppIdIOS;
		protected string SecretIOS;

		public TapjoySettings(
			string appIdAndroidGooglePlay, string secretAndroidGooglePlay,
			string appIdAndroidAmazon, string secretAndroidAmazon,
			string appIdIOS, string secretIOS
		)
		{
			// The assignment order differs from the parameter order, but each field gets its own
			// argument.
			AppIdIOS = appIdIOS;
			AppIdAndroidGooglePlay = appIdAndroidGooglePlay;
			AppIdAndroidAmazon = appIdAndroidAmazon;
			SecretIOS = secretIOS;
			SecretAndroidGooglePlay = secretAndroidGooglePlay;
			SecretAndroidAmazon = secretAndroidAmazon;
		}

		///PUBLIC VARIABLES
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
