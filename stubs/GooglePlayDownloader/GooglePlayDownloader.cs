// Stands in for the Google Play OBB Downloader plugin as the project customised it (with InjectKey): there is no downloader service and no expansion file, so callers load on directly.
public static class GooglePlayDownloader
{
    private static string publicKey;

    public static void InjectKey(string key) { publicKey = key; }

    /// <summary>False: no Google Play downloader runs here, so ExpansionFilesHandler loads the next scene at once.</summary>
    public static bool RunningOnAndroid() { return false; }

    public static string GetExpansionFilePath() { return UnityEngine.Application.persistentDataPath; }

    /// <summary>No main OBB file exists.</summary>
    public static string GetMainOBBPath(string expansionFilePath) { return null; }

    public static void FetchOBB() { }
}
