/*
 * Generic base for the MonoBehaviour singletons that front one native ad network each, forwarding
 * queries, ad use and pause events to a NativeBase component held in Native. Settings can arrive
 * through RegisterSettings before or after Unity's Start; Start runs the subclass's InitOnStart,
 * which is expected to create Native, and then re-registers any stored settings. That way the
 * settings reach Native whichever happens first.
 */
using CalbeVio.Logging;
using CalbeVio.Singleton;
using CalbeVio.Target;
using UnityEngine;

namespace CalbeVio.Ads.Native
{
	using Logging = CalbeVio.Logging.Logging;

	public abstract class NativeSingletonBase<T> : Singleton<T>, INativeSingleton where T : MonoBehaviour
	{
		protected NativeBase Native;
		protected NativeSettings Settings;
		
		protected abstract void InitOnStart();

		protected NativeSingletonBase() {
		}
		
		/// <summary>
		/// Unity message; the re-registration after InitOnStart covers settings that were stored
		/// while Native was still null.
		/// </summary>
		private void Start() {
			InitOnStart();
			if (Settings != null) {
				RegisterSettings(Settings);
			}
		}
		
		public bool HasNative(NativeAdType adType)
		{
			if (Logging.IsDebugging)
			{
				Logging.Info(this, "HasNative " + adType);
			}
			// A missing Native counts as having no ad rather than an error.
			return Native != null && Native.HasNative(adType);
		}
		
		public virtual bool IsSupportedPlatformOrEditor() {
			return BuildTarget.IsAnyAndroid(true)
				|| BuildTarget.IsAnyIOS(true);
		}
		
		/// <summary>
		/// Unlike HasNative, these two forward without a null check, so they rely on InitOnStart
		/// having created Native.
		/// </summary>
		public void MemorizeAd(NativeAdBase ad)
		{
			Native.MemorizeAd(ad);
		}

		public NativeAdBase UseNativeAd(NativeAdUseMode useMode, NativeAdType adType)
		{
			return Native.UseNativeAd(useMode, adType);
		}
		
		public void RegisterSettings(NativeSettings settings) {
			if (Logging.IsDebugging)
			{
				Logging.Info(this, "RegisterSettings");
			}
			// The settings are stored even when they cannot be forwarded yet, so Start can pass
			// them on later.
			Settings = settings;
			if (IsSupportedPlatformOrEditor() && Native != null && Settings != null) {
				Native.RegisterSettings(settings);
			}
		}
		
		/// <summary>
		/// Unity message; pauseStatus is true when the app goes to the background and false when it
		/// resumes.
		/// </summary>
		private void OnApplicationPause(bool pauseStatus)
		{
			if (Logging.IsDebugging)
			{
				Logging.Info(this, "OnApplicationPause: " + pauseStatus);
			}
			if (Native != null) {
				Native.OnApplicationPauseInternal(pauseStatus);
			}
		}
	}
}
