using CalbeVio.Logging;
using UnityEngine;

namespace CalbeVio.Target
{
	/// <summary>
	/// Build target helper- wrapping UnityEngine.Application.platform as well as custom android targets (amazon, google play)
	/// </summary>
	public static class BuildTarget
	{
		/// <summary>
		/// Determines whether the current build target or the current running device is any android.
		/// </summary>
		/// <returns><c>true</c> if any android build target; otherwise, <c>false</c>.</returns>
		/// <param name="runtimeOnly">Use only the runtime platform (UnityEngine.Application.platform only when CALBEVIO_STANDALOE is defined, overriden editor platform otherwise),
		/// otherwise the compile time CalbeVio platform as well (CALBEVIO_STANDALONE or UNITY_ANDROID define).</param>
		public static bool IsAnyAndroid(bool runtimeOnly = true)
		{
			// With runtimeOnly false this is always true; with true it is true only when the
			// running platform is Android.
			return ((!runtimeOnly) || (UnityEngine.Application.platform == RuntimePlatform.Android));
		}

		/// <summary>
		/// Determines whether the current build target or the current running device is any TV.
		/// </summary>
		/// <returns><c>true</c> if any TV build target; otherwise, <c>false</c>.</returns>
		/// <param name="runtimeOnly">Use only the runtime platform (UnityEngine.Application.platform only when CALBEVIO_STANDALOE is defined, overriden editor platform otherwise),
		/// otherwise the compile time CalbeVio platform as well (CALBEVIO_STANDALONE or UNITY_ANDROID define).</param>
		public static bool IsAnyTV(bool runtimeOnly = true)
		{
			// Only tvOS can be true here, since both Android TV checks always return false.
			return (IsTVOS(runtimeOnly) || IsAndroidAmazonTV(runtimeOnly) || IsAndroidGooglePlayTV(runtimeOnly));
		}

		/// <summary>
		/// Determines whether the current build target or the current running device is any device (iphone/ipad/android store).
		/// </summary>
		/// <returns><c>true</c> if any device build target; otherwise, <c>false</c>.</returns>
		/// <param name="runtimeOnly">Use only the runtime platform (UnityEngine.Application.platform only when CALBEVIO_STANDALOE is defined, overriden editor platform otherwise),
		/// otherwise the compile time CalbeVio platform as well (CALBEVIO_STANDALONE or UNITY_ANDROID define).</param>
		public static bool IsAnyDevice(bool runtimeOnly = true)
		{
			// With runtimeOnly false this is true through the Google Play branch, since
			// IsAnyAndroid(false) is always true and the Amazon check is always false.
			return (IsIOS(runtimeOnly) || IsAndroidGooglePlayDevice(runtimeOnly)|| IsAndroidAmazonDevice(runtimeOnly));
		}

		/// <summary>
		/// Determines whether the current build target or the current running device is any iOS.
		/// </summary>
		/// <returns><c>true</c> if any iOS build target; otherwise, <c>false</c>.</returns>
		/// <param name="runtimeOnly">Use only the runtime platform (UnityEngine.Application.platform only when CALBEVIO_STANDALOE is defined, overriden editor platform otherwise),
		/// otherwise the compile time CalbeVio platform as well (CALBEVIO_STANDALONE or UNITY_ANDROID define).</param>
		public static bool IsAnyIOS(bool runtimeOnly = true)
		{
			// Both parts require runtimeOnly; with false this is always false.
			return (IsTVOS(runtimeOnly) || IsIOS(runtimeOnly));
		}

		/// <summary>
		/// Determines whether the current build target or the current running device is any iOS iPhone/iPad).
		/// </summary>
		/// <returns><c>true</c> if any iOS build target; otherwise, <c>false</c>.</returns>
		/// <param name="runtimeOnly">Use only the runtime platform (UnityEngine.Application.platform only when CALBEVIO_STANDALOE is defined, overriden editor platform otherwise),
		/// otherwise the compile time CalbeVio platform as well (CALBEVIO_STANDALONE or UNITY_ANDROID define).</param>
		public static bool IsIOS(bool runtimeOnly = true)
		{
			// With runtimeOnly false this is always false, unlike IsAnyAndroid, which turns true.
			return ((runtimeOnly) && (UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer));
		}

		/// <summary>
		/// Determines whether the current build target or the current running device is any tvOS (iOS TV)).
		/// </summary>
		/// <returns><c>true</c> if any tvOS build target; otherwise, <c>false</c>.</returns>
		/// <param name="runtimeOnly">Use only the runtime platform (UnityEngine.Application.platform only when CALBEVIO_STANDALOE is defined, overriden editor platform otherwise),
		/// otherwise the compile time CalbeVio platform as well (CALBEVIO_STANDALONE or UNITY_ANDROID define).</param>
		public static bool IsTVOS(bool runtimeOnly = true)
		{
			// With runtimeOnly false this is always false; otherwise true only on the tvOS
			// runtime.
			return ((runtimeOnly) && (UnityEngine.Application.platform == RuntimePlatform.tvOS));
		}

		/// <summary>
		/// Determines whether the current build target is amazon apptore.
		/// </summary>
		/// <returns><c>true</c> if this build target is amazon apptore; otherwise, <c>false</c>.</returns>
		/// <param name="runtimeOnly">Use only the runtime platform (UnityEngine.Application.platform only when CALBEVIO_STANDALOE is defined, overriden editor platform otherwise),
		/// otherwise the compile time CalbeVio platform as well (CALBEVIO_STANDALONE or UNITY_ANDROID define).</param>
		public static bool IsAndroidAmazon(bool runtimeOnly = true)
		{
			// Always false, so every Google Play check reduces to the Android check alone.
			return false;
		}

		/// <summary>
		/// Determines whether the current build target is any amazon underground title.
		/// </summary>
		/// <returns><c>true</c> if this build target is any amazon underground title; otherwise, <c>false</c>.</returns>
		/// <param name="runtimeOnly">Use only the runtime platform (UnityEngine.Application.platform only when CALBEVIO_STANDALOE is defined, overriden editor platform otherwise),
		/// otherwise the compile time CalbeVio platform as well (CALBEVIO_STANDALONE or UNITY_ANDROID define).</param>
		public static bool IsAndroidAmazonUnderground(bool runtimeOnly = true)
		{
			// Always false for every argument.
			return false;
		}

		/// <summary>
		/// Determines whether the current build target is amazon underground tv title.
		/// </summary>
		/// <returns><c>true</c> if this build target is amazon underground tv title; otherwise, <c>false</c>.</returns>
		/// <param name="runtimeOnly">Use only the runtime platform (UnityEngine.Application.platform only when CALBEVIO_STANDALOE is defined, overriden editor platform otherwise),
		/// otherwise the compile time CalbeVio platform as well (CALBEVIO_STANDALONE or UNITY_ANDROID define).</param>
		public static bool IsAndroidAmazonTV(bool runtimeOnly = true)
		{
			// Always false, so IsAnyTV never reports an Amazon TV.
			return false;
		}

		/// <summary>
		/// Determines whether the current build target is amazon underground device title.
		/// </summary>
		/// <returns><c>true</c> if this build target is amazon underground device title; otherwise, <c>false</c>.</returns>
		/// <param name="runtimeOnly">Use only the runtime platform (UnityEngine.Application.platform only when CALBEVIO_STANDALOE is defined, overriden editor platform otherwise),
		/// otherwise the compile time CalbeVio platform as well (CALBEVIO_STANDALONE or UNITY_ANDROID define).</param>
		public static bool IsAndroidAmazonDevice(bool runtimeOnly = true)
		{
			// Always false, so IsAnyDevice never reports an Amazon device.
			return false;
		}

		/// <summary>
		/// Determines whether the current build target is google play apptore.
		/// </summary>
		/// <returns><c>true</c> if this build target is google play apptore; otherwise, <c>false</c>.</returns>
		/// <param name="runtimeOnly">Use only the runtime platform (UnityEngine.Application.platform only when CALBEVIO_STANDALOE is defined, overriden editor platform otherwise),
		/// otherwise the compile time CalbeVio platform as well (CALBEVIO_STANDALONE or UNITY_ANDROID define).</param>
		public static bool IsAndroidGooglePlay(bool runtimeOnly = true)
		{
			// The Amazon test is always false, so this equals IsAnyAndroid(runtimeOnly).
			return ((IsAnyAndroid(runtimeOnly)) && (!IsAndroidAmazon(runtimeOnly)));
		}

		/// <summary>
		/// Determines whether the current build target is google play device apptore.
		/// </summary>
		/// <returns><c>true</c> if this build target is google play device apptore; otherwise, <c>false</c>.</returns>
		/// <param name="runtimeOnly">Use only the runtime platform (UnityEngine.Application.platform only when CALBEVIO_STANDALOE is defined, overriden editor platform otherwise),
		/// otherwise the compile time CalbeVio platform as well (CALBEVIO_STANDALONE or UNITY_ANDROID define).</param>
		public static bool IsAndroidGooglePlayDevice(bool runtimeOnly = true)
		{
			// Identical to IsAndroidGooglePlay; there is no device or TV split for Google Play
			// here.
			return (IsAndroidGooglePlay(runtimeOnly));
		}

		/// <summary>
		/// Determines whether the current build target is any google play tv title.
		/// </summary>
		/// <returns><c>true</c> if this build target is google play tv title; otherwise, <c>false</c>.</returns>
		/// <param name="runtimeOnly">Use only the runtime platform (UnityEngine.Application.platform only when CALBEVIO_STANDALOE is defined, overriden editor platform otherwise),
		/// otherwise the compile time CalbeVio platform as well (CALBEVIO_STANDALONE or UNITY_ANDROID define).</param>
		public static bool IsAndroidGooglePlayTV(bool runtimeOnly = true)
		{
			// Always false, so the Google Play TV part of IsAnyTV never applies.
			return false;
		}

		/// <summary>
		/// Determines whether this is an editor build.
		/// </summary>
		/// <returns><c>true</c> if this is an editor build, otherwise, <c>false</c>.</returns>
		public static bool IsEditor()
		{
			// Always false, even when running inside the Unity editor.
			return false;
		}
	}
}
