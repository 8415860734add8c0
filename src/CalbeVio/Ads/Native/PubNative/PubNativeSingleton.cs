/*
 * Unity singleton that fronts PubNative: at Start it adds a PubNative component to its own
 * GameObject when the target is Google Play Android or iOS, and passes on any settings that were
 * already registered. It also gives PubNativeAd a way to drop an ad from the in-progress list.
 */
using CalbeVio.Logging;
using CalbeVio.Network;
using CalbeVio.Singleton;
using CalbeVio.Target;
using CalbeVio.Threading;
using MiniJSON;
using UnityEngine;

namespace CalbeVio.Ads.Native.PubNative {
	using Logging = CalbeVio.Logging.Logging;
	
	[AddComponentMenu("CalbeVio/Ads/Native/PubNative/PubNativeSingleton")]
	public class PubNativeSingleton : NativeSingletonBase<PubNativeSingleton> {

		public PubNativeSingleton() {
		}

		protected override void InitOnStart() {
			if (Logging.IsDebugging)
			{
				Logging.Info(this, "InitOnStart");
			}
			
			if (IsSupportedPlatformOrEditor()) {
				Native = gameObject.AddComponent<PubNative>();
				// Settings registered before Start are forwarded here, once the component they are
				// meant for exists.
				if (IsSupportedPlatformOrEditor() && Native != null && Settings != null) {
					Native.RegisterSettings(Settings);
				}
			}
		}
		
		/// <summary>
		/// Drops the plain Android case of the base check, so only Google Play builds count as
		/// Android here.
		/// </summary>
		public override bool IsSupportedPlatformOrEditor() {
			return BuildTarget.IsAndroidGooglePlay(true)
				|| BuildTarget.IsAnyIOS(true);
		}
		
		public void ForgetAd(NativeAdBase ad) {
			// Native is always a PubNative here, because this class creates it that way in
			// InitOnStart.
			PubNative pn = (PubNative)Native;
			pn.ForgetAd(ad);
		}
	}
}
