/*
 * Holds the Kiip key and secret for Google Play Android and iOS, plus an optional map from the
 * app's public reward keys to Kiip reward keys. GetKey and GetSecret pick by BuildTarget and
 * return the literal "dummy" on other targets.
 */
using CalbeVio.Target;
using System.Collections.Generic;

namespace CalbeVio.Ads.Rewards.Kiip
{
	public class KiipSettings
	{
		protected string KeyAndroidGooglePlay;
		protected string KeyIOS;

		protected string SecretAndroidGooglePlay;
		protected string SecretIOS;

		IDictionary<string, string> MappingRewardKeys;

		public KiipSettings(string keyAndroidGooglePlay, string secretAndroidGooglePlay, 
							string keyIOS, string secretIOS,
							IDictionary<string, string> mappingRewardKeys)
		{
			KeyAndroidGooglePlay = keyAndroidGooglePlay;
			SecretAndroidGooglePlay = secretAndroidGooglePlay;
			KeyIOS = keyIOS;
			SecretIOS = secretIOS;
			MappingRewardKeys = mappingRewardKeys;
		}

		///PUBLIC VARIABLES
		public string GetKey()
		{
			if (BuildTarget.IsAndroidGooglePlay())
				return KeyAndroidGooglePlay;
			if (BuildTarget.IsAnyIOS())
				return KeyIOS;
			else
				return "dummy";
		}

		public string GetSecret()
		{
			if (BuildTarget.IsAndroidGooglePlay())
				return SecretAndroidGooglePlay;
			if (BuildTarget.IsAnyIOS())
				return SecretIOS;
			else
				return "dummy";
		}

		public string GetRewardKey(string publicRewardKey)
		{
			// Without a map the key passes through unchanged; with one, a key missing from the map
			// throws KeyNotFoundException.
			if(MappingRewardKeys==null)
				return publicRewardKey;
			else
				return MappingRewardKeys[publicRewardKey];
		}	
	}
}
