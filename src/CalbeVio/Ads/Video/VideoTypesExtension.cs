namespace CalbeVio.Ads.Video
{
    using CalbeVio.Ads.Video.AdColony;
    using CalbeVio.Ads.Video.Chartboost;
    using CalbeVio.Ads.Video.UnityAds;
    using CalbeVio.Logging;
    using CalbeVio.Threading;

    /// <summary>
    /// Video types extension.
    /// </summary>
    internal static class VideoTypesExtension
    {
        /// <summary>
        /// Gets the video.
        /// </summary>
        /// <returns>The video.</returns>
        /// <param name="videoType">Video type.</param>
        public static IVideoSingleton GetVideo(this VideoTypes videoType)
        {
            // Any value not listed below gets null, so callers must check the result before using
            // it.
            switch (videoType)
            {
                case VideoTypes.Chartboost:
                    return ChartboostSingleton.Instance;
                case VideoTypes.AdColony:
                    return AdColonySingleton.Instance;
                case VideoTypes.UnityAds:
                    return UnityAdsSingleton.Instance;
            }

            return null;
        }

        /// <summary>
        /// Determines if singleton is instantiated.
        /// </summary>
        /// <returns><c>true</c> if is instantiated the specified videoType; otherwise, <c>false</c>.</returns>
        /// <param name="videoType">Video type.</param>
        public static bool IsInstantiated(this VideoTypes videoType)
        {
            // Reports whether the singleton already exists without touching Instance, so checking
            // never creates a provider object.
            switch (videoType)
            {
                case VideoTypes.Chartboost:
                    return ChartboostSingleton.HasInstance;
                case VideoTypes.AdColony:
                    return AdColonySingleton.HasInstance;
                case VideoTypes.UnityAds:
                    return UnityAdsSingleton.HasInstance;
            }

            // Values not mapped to a provider count as never instantiated.
            return false;
        }
    }
}
