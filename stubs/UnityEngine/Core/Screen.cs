// Stands in for UnityEngine.Screen (1280x720 landscape), SystemInfo, QualitySettings and SleepTimeout.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; internal set; } = 1280;
        public static int height { get; internal set; } = 720;
        /// <summary>
        /// Always 320, whatever machine runs the program, where Unity reports the display's own
        /// value.
        /// </summary>
        public static float dpi { get { return 320f; } }
        public static bool fullScreen { get; set; } = true;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        /// <summary>
        /// The new size shows in width and height at once, where Unity applies a resolution change
        /// at the end of the frame.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; fullScreen = fullscreen; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public enum NPOTSupport { None = 0, Restricted = 1, Full = 2 }

    /// <summary>
    /// Every property gives a fixed value, the same on any machine, where Unity reports the device
    /// the program runs on.
    /// </summary>
    public static class SystemInfo
    {
        public static string deviceModel { get { return "StandIn Android Device"; } }
        public static string operatingSystem { get { return "Android OS 6.0.1 / API-23"; } }
        public static int systemMemorySize { get { return 2048; } }
        public static string graphicsDeviceName { get { return "StandIn GPU"; } }
        public static string graphicsDeviceVendor { get { return "StandIn"; } }
        public static string graphicsDeviceVersion { get { return "OpenGL ES 3.0"; } }
        public static int graphicsDeviceID { get { return 0; } }
        public static int graphicsDeviceVendorID { get { return 0; } }
        public static int graphicsShaderLevel { get { return 35; } }
        public static NPOTSupport npotSupport { get { return NPOTSupport.Full; } }
        public static int supportedRenderTargetCount { get { return 4; } }
        public static bool supportsAccelerometer { get { return true; } }
        public static bool supportsGyroscope { get { return false; } }
        public static bool supportsComputeShaders { get { return false; } }
        public static bool supportsImageEffects { get { return true; } }
        public static bool supportsInstancing { get { return false; } }
        public static bool supportsRenderTextures { get { return true; } }
        public static bool supportsRenderToCubemap { get { return true; } }
        public static bool supportsShadows { get { return true; } }
        public static bool supportsSparseTextures { get { return false; } }
        public static int supportsStencil { get { return 1; } }
    }

    public static class QualitySettings
    {
        public static int antiAliasing { get; set; }
    }
}
