using System;
using CalbeVio.Analytics;
using CalbeVio.Logging;
using CalbeVio.Singleton;

namespace CalbeVio.ExpansionFiles
{
  /// <summary>
  /// Configuration for ExpansionFilesHandler. Init registers it with the handler singleton once.
  /// </summary>
  public class ExpansionFilesSettings
  {
    protected bool Initialized = false;
    // Events
    protected event Action<string> OnError;

    public ExpansionFilesSettings(
      string nextScene,
      string publicKey,
      Action<string> onError,
      AnalyticsHandler analyticsHandler = null,
      string errorTextLoadingAssetBundle = "Error loading asset bundle!"
    )
    {
      if (Logging.Logging.IsDebugging) { Logging.Logging.Info(this, "ctor"); }
      PublicKey = publicKey;
      // Assigned with =, so onError replaces any earlier subscriber. If it is null, fatal errors
      // are silently dropped.
      OnError = onError;
      NextScene = nextScene;
      AnalyticsHandler = analyticsHandler;
      // The handler uses its own default only when this value is null or empty.
      ErrorMessageLoadingAssetBundle = errorTextLoadingAssetBundle;
    }

    public string PublicKey { get; private set; }
    public string NextScene { get; private set; }
    public AnalyticsHandler AnalyticsHandler { get; private set; }
    /// <summary>
    /// Defines the message shown for an error message when loading the asset bundle from the expansion file failed.
    /// </summary>
    /// <value>The error message loading asset bundle, like "Error loading asset bundle!"</value>
    public string ErrorMessageLoadingAssetBundle { get; private set; }

    public void Init()
    {
      // Avoid double initialization (e.g., when called in each scene start)
      if(Initialized)
      {
        return;
      }
      // The flag is set before registering, so a throwing RegisterSettings is not retried.
      Initialized = true;
      GetExpansionFiles().RegisterSettings(this);
    }

    public void InvokeFatalError(string message)
    {
      if (OnError != null)
      {
        OnError(message);
      }
    }

    /// <summary>
    /// Unlike BillingSettings.GetBilling, this does not call Init.
    /// </summary>
    public ExpansionFilesHandler GetExpansionFiles()
    {
      return Singleton<ExpansionFilesHandler>.Instance;
    }
  }
}
