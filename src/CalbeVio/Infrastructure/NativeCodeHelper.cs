/*
 * Reads device, package and advertising-id details from the Android side through Unity's JNI
 * bridge. Methods call an Android platform class or an app-side helper class, some passing the
 * current activity obtained from GetActivity. Except GetActivity, each method wraps its calls in a
 * try/catch that returns a fallback: "unknown" for device and package strings, an empty string for
 * ad-id and locale values, 0 for screen sizes and false for flags. Callers cannot tell a failed
 * call from a real value. No state is kept between calls.
 */
using System;
using CalbeVio.Logging;
using UnityEngine;

namespace CalbeVio.Infrastructure
{
    public static class NativeCodeHelper
    {
        /// <summary>
        /// Has no try/catch, so a JNI failure propagates; every caller here invokes it inside its
        /// own try block.
        /// </summary>
        public static AndroidJavaObject GetActivity()
        {
            AndroidJavaClass aUnityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject aActivity = aUnityPlayerClass.GetStatic<AndroidJavaObject> ("currentActivity");
            return aActivity;
        }

        public static string GetBundleIdentifier()
        {
            string aValue = "unknown";
            try
            {
                AndroidJavaObject aActivity = GetActivity();
                // Returns the application id from Context.getPackageName.
                aValue = aActivity.Call<string>("getPackageName");
            }
            catch (Exception)
            {
            }

            return aValue;
        }

        public static string GetDeviceModel()
        {
            string aValue = "unknown";
            try
            {
                AndroidJavaClass aBuildClass = new AndroidJavaClass("android.os.Build");
                // Build.MODEL is a static string field read directly, so no activity is needed.
                aValue = aBuildClass.GetStatic<string>("MODEL");
            }
            catch (Exception)
            {
            }

            return aValue;
        }

        public static string GetOSVersion()
        {
            string aValue = "unknown";
            try
            {
                // The nested Java class is named in JNI slash form with $ for the inner VERSION
                // class; RELEASE is its user-visible version string.
                AndroidJavaClass aBuildVersionClass = new AndroidJavaClass("android/os/Build$VERSION");
                aValue = aBuildVersionClass.GetStatic<string>("RELEASE");
            }
            catch(Exception aError)
            {
                // Unlike most fallbacks here, this failure is logged, but only in debug mode.
                if (Logging.Logging.IsDebugging)
                {
                    Logging.Logging.Log("NativeCodeHelper", "GetOSVersion: " + aError.Message);
                }
            }

            return aValue;
        }
        
        public static void RequeryAdId()
        {
            try
            {
                AndroidJavaObject aActivity = GetActivity();
                AndroidJavaClass aAdIdHelper = new AndroidJavaClass ("com.calbevio.android.unity.additionalcode.AdIdHelper");
                // Only triggers the helper; its returned string is discarded.
                aAdIdHelper.CallStatic<string>("requeryAdId", aActivity);
            }
            catch (Exception)
            {
            }
        }

        public static string GetAdId()
        {
            string aValue = string.Empty;
            try
            {
                AndroidJavaObject aActivity = GetActivity();
                AndroidJavaClass aAdIdHelper = new AndroidJavaClass ("com.calbevio.android.unity.additionalcode.AdIdHelper");
                // The helper receives the activity; if it throws, the empty string stays as the
                // result.
                aValue = aAdIdHelper.CallStatic<string>("getAdId", aActivity);
            }
            catch (Exception)
            {
            }

            return aValue;
        }

        public static string GetAdIdSHA1()
        {
            string aValue = string.Empty;
            try
            {
                AndroidJavaClass aAdIdHelper = new AndroidJavaClass ("com.calbevio.android.unity.additionalcode.AdIdHelper");
                // Static call without the activity; any failure is logged unconditionally, then
                // the empty fallback is returned.
                aValue = aAdIdHelper.CallStatic<string>("getAdIdSHA1");
            }
            catch (Exception aError)
            {
                Logging.Logging.Log("NativeCodeHelper", aError.Message);
            }

            return aValue;
        }

        public static string GetAdIdMD5()
        {
            string aValue = string.Empty;
            try
            {
                AndroidJavaClass aAdIdHelper = new AndroidJavaClass ("com.calbevio.android.unity.additionalcode.AdIdHelper");
                aValue = aAdIdHelper.CallStatic<string>("getAdIdMD5");
            }
            catch (Exception)
            {
            }

            return aValue;
        }
        
        public static string GetBundleVersion()
        {
            string aValue = "unknown";
            try
            {
                AndroidJavaObject aActivity = GetActivity();
                string aPackageName = aActivity.Call<string>("getPackageName");
                AndroidJavaObject aPackageManager = aActivity.Call<AndroidJavaObject>("getPackageManager");
                // Flags 0 requests plain PackageInfo; versionName is read as a Java field, not
                // through a getter.
                AndroidJavaObject aPackageInfo = aPackageManager.Call<AndroidJavaObject>("getPackageInfo", aPackageName, 0);
                aValue = aPackageInfo.Get<string>("versionName");
            }
            catch (Exception)
            {
            }

            return aValue;
        }
        
        public static string GetProductName()
        {
            string aValue = "unknown";
            try
            {
                AndroidJavaObject aActivity = GetActivity();
                string aPackageName = aActivity.Call<string>("getPackageName");
                AndroidJavaObject aPackageManager = aActivity.Call<AndroidJavaObject>("getPackageManager");
                AndroidJavaObject aApplicationInfo = aPackageManager.Call<AndroidJavaObject>("getApplicationInfo", aPackageName, 0);
                // getApplicationLabel returns a CharSequence, hence the extra toString call to
                // obtain a C# string.
                AndroidJavaObject aApplicationName = aPackageManager.Call<AndroidJavaObject>("getApplicationLabel", aApplicationInfo);
                aValue = aApplicationName.Call<string>("toString");
            }
            catch (Exception)
            {
            }

            return aValue;
        }
        
        public static bool IsAppInstalled(string appIdForAndroidAndUrlSchemeForIOS)
        {
            bool aValue = false;
            try
            {
                AndroidJavaObject aActivity = GetActivity();
                AndroidJavaObject aPackageManager = aActivity.Call<AndroidJavaObject>("getPackageManager");
                AndroidJavaObject aApplicationInfo = null;
                try
                {
                    // getLaunchIntentForPackage returns null when no launch intent exists for the
                    // package; the inner catch keeps the null so the result becomes false instead
                    // of the exception reaching the outer block.
                    aApplicationInfo = aPackageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", appIdForAndroidAndUrlSchemeForIOS);
                }
                catch (Exception)
                {
                }
                // Example: a package with a launch intent yields a non-null object and true; any
                // failure along the way leaves false.
                aValue = aApplicationInfo != null;
            }
            catch (Exception)
            {
            }

            return aValue;
        }
        
        public static int GetScreenWidth()
        {
            int aValue = 0;
            try
            {
                AndroidJavaObject aActivity = GetActivity();
                AndroidJavaClass aDeviceHelper = new AndroidJavaClass ("com.calbevio.android.unity.additionalcode.DeviceHelper");
                // The width comes from the app-side helper; 0 means the call failed.
                aValue = aDeviceHelper.CallStatic<int>("getDisplayWidth", aActivity);
            }
            catch (Exception)
            {
            }

            return aValue;
        }
        
        public static int GetScreenHeight()
        {
            int aValue = 0;
            try
            {
                AndroidJavaObject aActivity = GetActivity();
                AndroidJavaClass aDeviceHelper = new AndroidJavaClass ("com.calbevio.android.unity.additionalcode.DeviceHelper");
                aValue = aDeviceHelper.CallStatic<int>("getDisplayHeight", aActivity);
            }
            catch (Exception)
            {
            }

            return aValue;
        }
        
        public static string GetLocale()
        {
            string aValue = string.Empty;
            try
            {
                AndroidJavaObject aActivity = GetActivity();
                AndroidJavaClass aDeviceHelper = new AndroidJavaClass ("com.calbevio.android.unity.additionalcode.DeviceHelper");
                // An empty string means the helper call failed.
                aValue = aDeviceHelper.CallStatic<string>("getLocale", aActivity);
            }
            catch (Exception)
            {
            }

            return aValue;
        }

        public static bool IsTablet()
        {
            bool aValue = false;
            try
            {
                AndroidJavaObject aActivity = GetActivity();
                AndroidJavaClass aDeviceHelper = new AndroidJavaClass ("com.calbevio.android.unity.additionalcode.DeviceHelper");
                // A failed call reports false, so failures look the same as non-tablet devices.
                aValue = aDeviceHelper.CallStatic<bool>("isTablet", aActivity);
            }
            catch (Exception)
            {
            }

            return aValue;
        }
    }
}
