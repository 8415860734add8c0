/*
 * Carries the PubNative app tokens and the count, retry and timing values that PubNative and
 * PubNativeAd read; they are set only through the constructor or subclasses. GetAppToken picks the
 * token for the current build target: Google Play Android and the editor share the Android token,
 * iOS gets its own, and Amazon Android or any other target gets an empty string. That empty token
 * is what makes PubNative skip its requests.
 */
using CalbeVio.Ads.Native;
using CalbeVio.Target;

namespace CalbeVio.Ads.Native.PubNative
{
	public class PubNativeSettings
	{
		protected string AppTokenAndroidGP;
		protected string AppTokenIOS;
		
		public PubNativeSettings(string appTokenAndroidGP, string appTokenIOS, int adCount, int imageReloadInSeconds, int imageReloadTries, int recacheAdsInSeconds, int invalidateAdsInSeconds, int adReloadWhenErrorInSeconds, int impressionRetryInSeconds, int impressionRetryTries)
		{
			AppTokenAndroidGP = appTokenAndroidGP;
			AppTokenIOS = appTokenIOS;
			AdCount = adCount;
			ImageReloadInSeconds = imageReloadInSeconds;
			ImageReloadTries = imageReloadTries;
			RecacheAdsInSeconds = recacheAdsInSeconds;
			InvalidateAdsInSeconds = invalidateAdsInSeconds;
			AdReloadWhenErrorInSeconds = adReloadWhenErrorInSeconds;
			ImpressionRetryInSeconds = impressionRetryInSeconds;
			ImpressionRetryTries = impressionRetryTries;
		}
		
		public int AdCount { get; protected set; }
		public int ImageReloadInSeconds { get; protected set; }
		public int ImageReloadTries { get; protected set; }
		public int RecacheAdsInSeconds { get; protected set; }
		public int InvalidateAdsInSeconds { get; protected set; }
		public int AdReloadWhenErrorInSeconds { get; protected set; }
		public int ImpressionRetryInSeconds { get; protected set; }
		public int ImpressionRetryTries { get; protected set; }
		
		public string GetAppToken()
		{
			// Google Play is checked before the editor, but both return the Android token, so the
			// order only matters for the cases after them.
			if (BuildTarget.IsAndroidGooglePlay(true))
			{
				return AppTokenAndroidGP;
			}
			if (BuildTarget.IsEditor())
			{
				return AppTokenAndroidGP;
			}
			if (BuildTarget.IsAndroidAmazon(true))
			{
				// Amazon gets no token, so no PubNative requests are made there.
				return string.Empty;
			}
			if (BuildTarget.IsAnyIOS(true))
			{
				return AppTokenIOS;
			}
			return string.Empty;
		}
	}
}
