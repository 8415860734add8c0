/*
 * Gets a Unity app past the Android expansion (OBB) file step. On Android it asks the Google Play
 * downloader for the main expansion file and starts a fetch when the file is missing. A coroutine
 * then waits until the file path exists, loads the file as an asset bundle and switches to the
 * configured next scene. Off Android it loads the next scene at once. Settings must be registered
 * before DoWorkInOnGUI or the logging helpers run, because they read Settings without a check.
 */
using System.Collections;
using CalbeVio.Logging;
using CalbeVio.Singleton;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace CalbeVio.ExpansionFiles
{
  public class ExpansionFilesHandler : Singleton<ExpansionFilesHandler>
  {
    private const string ASSET_BUNDLE_DEFAULT_MESSAGE = "Error loading asset bundle.";
    protected ExpansionFilesSettings Settings;
    /// <summary>
    /// Lets only the first LoadAssetBundle coroutine that finds the file do the load, since
    /// DoWorkInOnGUI can start several.
    /// </summary>
    private bool LoadAssetBundleStarted = false;
    /// <summary>
    /// Set once a fetch or wait has begun. It only guards the branch where the main file already
    /// exists.
    /// </summary>
    private bool DownloadObbStarted = false;

    // __________________________
    // Create MonoBehaviour stuff
    private void Start()
    {
      InitOnStart();

      // If Settings was assigned before Start, registering again passes its public key to the
      // downloader.
      if (Settings != null)
      {
        RegisterSettings(Settings);
      }
    }

    protected void InitOnStart()
    {
      if (Logging.Logging.IsDebugging) { Logging.Logging.Info(this, "InitOnStart"); }
    }
    // ______________________________
    // End of create MonoBehaviour stuff

    public void RegisterSettings(ExpansionFilesSettings settings)
    {
      if (Logging.Logging.IsDebugging) { Logging.Logging.Info(this, "RegisterSettings"); }

      Settings = settings;

      GooglePlayDownloader.InjectKey(Settings.PublicKey);
    }

    protected void LogError(string message, string parameters = "")
    {
      // Analytics is optional; without a handler the event is dropped.
      if (Settings.AnalyticsHandler == null)
      {
        return;
      }

      Settings.AnalyticsHandler.LogEvent("expansionFiles.error", message, parameters);
    }

    protected void LogInfo(string message, string parameters = "")
    {
      if (Settings.AnalyticsHandler == null)
      {
        return;
      }

      Settings.AnalyticsHandler.LogEvent("expansionFiles.info", message, parameters);
    }

    public void DoWorkInOnGUI()
    {
      if (!GooglePlayDownloader.RunningOnAndroid())
      {
        LoadLevel();
        return;
      }

      string expPath = GooglePlayDownloader.GetExpansionFilePath();
      if (expPath == null)
      {
        if (Logging.Logging.IsDebugging) { Logging.Logging.Log(this, "External storage is not available!"); }
        LogInfo("External storage is not available");
        // The expansion file path can be null for a number of reasons:
        //
        // 1. There isn't sufficient external storage available
        // 2. Google Play doesn't require the storage because the it's still downloading
        GooglePlayDownloader.FetchOBB();
        DownloadObbStarted = true;
        StartCoroutine(LoadAssetBundle());
      }
      else
      {
        // External storage is present here, so a null main path means the expansion file is not
        // there yet.
        string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
        if (mainPath == null)
        {
          if (Logging.Logging.IsDebugging) { Logging.Logging.Log(this, "Calling FetchOBB()"); }
          // The null-path branches fetch and start a new coroutine on every call, unlike the
          // branch below. LoadAssetBundleStarted keeps the load itself to one.
          GooglePlayDownloader.FetchOBB();
          DownloadObbStarted = true;
          StartCoroutine(LoadAssetBundle());
        }
        else if (!DownloadObbStarted)
        {
          // The file is already present, so only one loader is started and no fetch is made.
          if (Logging.Logging.IsDebugging) { Logging.Logging.Log(this, "Skipped calling FetchOBB()"); }
          DownloadObbStarted = true;
          StartCoroutine(LoadAssetBundle());
        }
      }
    }

    protected IEnumerator LoadAssetBundle()
    {
      string mainPath = GooglePlayDownloader.GetMainOBBPath(GooglePlayDownloader.GetExpansionFilePath());
      // Polls every 0.5 seconds, with no time limit, until the downloader reports a main file
      // path.
      while (mainPath == null)
      {
        if (Logging.Logging.IsDebugging) { Logging.Logging.Log(this, "Waiting for download. Mainpath: " + mainPath); }
        yield return new WaitForSeconds(0.5f);
        mainPath = GooglePlayDownloader.GetMainOBBPath(GooglePlayDownloader.GetExpansionFilePath());
      }

      // Avoid starting this operation more than once
      if (!LoadAssetBundleStarted)
      {
        LoadAssetBundleStarted = true;

        string uri = "file://" + mainPath;
        if (Logging.Logging.IsDebugging) { Logging.Logging.Log(this, "Loading asset bundle: " + uri); }
        // Loads the local expansion file through the cache API with version 0.
        WWW www = WWW.LoadFromCacheOrDownload(uri, 0);
        yield return www;
        if (www.error != null)
        {
          if (Logging.Logging.IsDebugging) { Logging.Logging.Log(this, "Error loading asset bundle: " + www.error); }
          LogError("Error loading asset bundle", www.error);
          string errorMessage = Settings.ErrorMessageLoadingAssetBundle;
          // Falls back to the class default when the settings give a null or empty message.
          if (string.IsNullOrEmpty(errorMessage))
          {
            errorMessage = ASSET_BUNDLE_DEFAULT_MESSAGE;
          }
          Settings.InvokeFatalError(errorMessage);
        }
        else
        {
          LoadLevel();
        }
      }
    }

    private void LoadLevel()
    {
      if (Logging.Logging.IsDebugging) { Logging.Logging.Log(this, "LoadLevel: " + Settings.NextScene); }
      SceneManager.LoadScene(Settings.NextScene);
      if (Logging.Logging.IsDebugging) { Logging.Logging.Log(this, "LoadLevel done: " + Settings.NextScene); }
    }

    private const string MessageFromJavaToQuit_Name = "MessageFromJavaToQuit";
    /// <summary>
    /// Logs the message and then quits the application, whatever the message says. The constant
    /// above holds this method's name.
    /// </summary>
    private void MessageFromJavaToQuit(string message)
    {
      if (Logging.Logging.IsDebugging) { Logging.Logging.Log(this, "MessageFromJavaToQuit: " + message); }

      Application.Quit();
    }
  }
}
