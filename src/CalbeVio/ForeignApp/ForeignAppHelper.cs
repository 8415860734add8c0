using CalbeVio.Logging;
using CalbeVio.Target;
using CalbeVio.Infrastructure;

namespace CalbeVio.ForeignApp
{
  public static class ForeignAppHelper
  {
    /// <summary>
    /// Opened when the build target matches none of the four stores below.
    /// </summary>
    private const string URL_DEFAULT = "http://www.studio.example";

    private const string URL_APP_IOS = "itms-apps://itunes.apple.com/WebObjects/MZStore.woa/wa/viewSoftware?id=";
    private const string URL_APP_GOOGLEPLAY = "market://details?id=";
    private const string URL_APP_AMAZON = "amzn://apps/android?p=";

    private const string URL_RATING_IOS = "itms-apps://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?type=Purple+Software&id=";
    /// <summary>
    /// On Google Play and Amazon the rating link equals the install link, so both open the app's
    /// store page.
    /// </summary>
    private const string URL_RATING_GOOGLEPLAY = "market://details?id=";
    private const string URL_RATING_AMAZON = "amzn://apps/android?p=";

    /// <summary>
    /// Shows the rating dialog for the other app on the store using the app id / platform specific rating link. Uses UnityEngine.Application.OpenURL for that.
    /// </summary>
    /// <param name="appIdOrRatingLink">App id or full rating link for the application.</param>
    public static void ShowRatingDialogForApp(string appIdOrRatingLink)
    {
      string appUrl = URL_DEFAULT;

      if (BuildTarget.IsAndroidGooglePlay())
      {
        appUrl = URL_RATING_GOOGLEPLAY + appIdOrRatingLink;
      }
      else if (BuildTarget.IsAndroidAmazon())
      {
        appUrl = URL_RATING_AMAZON + appIdOrRatingLink;
      }
      else if (BuildTarget.IsIOS())
      {
        appUrl = URL_RATING_IOS + appIdOrRatingLink;
      }
      else if (BuildTarget.IsTVOS())
      {
        // On tvOS the argument is opened as given, so it must be a full link.
        appUrl = appIdOrRatingLink;
      }

      if (Logging.Logging.IsDebugging) { Logging.Logging.Log("ForeignAppHelper", "ShowRatingDialogForApp: " + appUrl); }

      UnityEngine.Application.OpenURL(appUrl);
    }

    /// <summary>
    /// Shows the app install dialog for the other app on the store using the app id / platform specific store link. Uses UnityEngine.Application.OpenURL for that.
    /// </summary>
    /// <param name="appIdOrStoreLink">App id or full store link for the application (using some defaults for the platform specific link).</param>
    public static void ShowAppInstallDialogForApp(string appIdOrStoreLink)
    {
      string appUrl = URL_DEFAULT;

      // Same branching as ShowRatingDialogForApp. On tvOS a full store link is required.
      if (BuildTarget.IsAndroidGooglePlay())
      {
        appUrl = URL_APP_GOOGLEPLAY + appIdOrStoreLink;
      }
      else if (BuildTarget.IsAndroidAmazon())
      {
        appUrl = URL_APP_AMAZON + appIdOrStoreLink;
      }
      else if (BuildTarget.IsIOS())
      {
        appUrl = URL_APP_IOS + appIdOrStoreLink;
      }
      else if (BuildTarget.IsTVOS())
      {
        appUrl = appIdOrStoreLink;
      }

      if (Logging.Logging.IsDebugging) { Logging.Logging.Log("ForeignAppHelper", "ShowAppInstallDialogForApp: " + appUrl); }

      UnityEngine.Application.OpenURL(appUrl);
    }

    /// <summary>
    /// Determines whether the specified app is installed by using the android app id or the ios url scheme.
    /// </summary>
    /// <returns><c>true</c> if the specified app is installed otherwise, <c>false</c>.</returns>
    /// <param name="appIdForAndroidAndUrlSchemeForIOS">Android app id or iOS url scheme.</param>
    public static bool IsAppInstalled(string appIdForAndroidAndUrlSchemeForIOS)
    {
      if (Logging.Logging.IsDebugging) { Logging.Logging.Log("ForeignAppHelper", "IsAppInstalled: " + appIdForAndroidAndUrlSchemeForIOS); }
      // The argument is read per platform: an Android package id or an iOS URL scheme.
      return NativeCodeHelper.IsAppInstalled(appIdForAndroidAndUrlSchemeForIOS);
    }
  }
}
