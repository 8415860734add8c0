namespace CalbeVio.Ads.Video
{
    using CalbeVio.Logging;
    using CalbeVio.Singleton;
    using CalbeVio.Target;
    using UnityEngine;

    /// <summary>
    /// The video singleton base class.
    /// </summary>
    public abstract class VideoSingletonBase<T> : Singleton<T>, IVideoSingleton
        where T : MonoBehaviour
    {
        /// <summary>
        /// The video.
        /// </summary>
        protected VideoBase Video;

        /// <summary>
        /// The settings.
        /// </summary>
        protected VideoSettings Settings;

        /// <summary>
        /// Init on start.
        /// </summary>
        protected abstract void InitOnStart();

        /// <summary>
        /// Start this instance.
        /// </summary>
        private void Start()
        {
            // InitOnStart must create Video before registration, because RegisterSettings passes
            // settings on only when Video is not null.
            this.InitOnStart();
            if (this.Settings != null)
            {
                // Settings registered before Start could not reach Video, so they are applied
                // again here once Video exists.
                this.RegisterSettings(this.Settings);
            }
        }

        /// <summary>
        /// Tries to show video
        /// </summary>
        /// <returns>Returns if operation was successful</returns>
        public bool ShowVideo()
        {
            if (Logging.IsDebugging)
            {
                Logging.Log(this, this.GetType() + " ShowVideo");
            }

            // A null Video counts as having nothing to show rather than an error.
            return this.Video != null && this.Video.ShowVideo();
        }

        /// <summary>
        /// Determines if has video.
        /// </summary>
        /// <returns><c>true</c> if this instance has video; otherwise, <c>false</c>.</returns>
        public bool HasVideo()
        {
            if (Logging.IsDebugging)
            {
                Logging.Info(this, this.GetType() + " HasVideo");
            }

            return this.Video != null && this.Video.HasVideo();
        }

        /// <summary>
        /// Determines if is supported platform or editor.
        /// </summary>
        /// <returns><c>true</c> if is supported platform or editor; otherwise, <c>false</c>.</returns>
        public bool IsSupportedPlatformOrEditor()
        {
            // The true argument to these calls is what lets this check also return true in the
            // editor.
            return BuildTarget.IsAnyAndroid(true) || BuildTarget.IsAnyIOS(true);
        }

        /// <summary>
        /// Registers the settings.
        /// </summary>
        /// <param name="settings">Settings.</param>
        public void RegisterSettings(VideoSettings settings)
        {
            if (Logging.IsDebugging)
            {
                Logging.Info(this, this.GetType() + " RegisterSettings");
            }

            // The settings are always stored, even on unsupported platforms, so Start can apply
            // them later.
            this.Settings = settings;
            if (this.IsSupportedPlatformOrEditor() && this.Video != null && this.Settings != null)
            {
                this.Video.RegisterSettings(settings);
            }
        }

        /// <summary>
        /// Determines if video is open.
        /// </summary>
        /// <returns><c>true</c> if this instance is video open; otherwise, <c>false</c>.</returns>
        public bool IsVideoOpen()
        {
            return this.Video != null && this.Video.IsVideoOpen();
        }

        /// <summary>
        /// Raises the application pause event. We will recompute priorities here.
        /// </summary>
        /// <param name="pauseStatus">Pause status.</param>
        private void OnApplicationPause(bool pauseStatus)
        {
            if (Logging.IsDebugging)
            {
                Logging.Info(this, "OnApplicationPause: " + pauseStatus);
            }

            // Runs only on resume; the hourly limit is enforced inside RecomputePriorities.
            if (!pauseStatus && Settings != null)
            {
                Settings.RecomputePriorities();
            }
        }
    }
}
