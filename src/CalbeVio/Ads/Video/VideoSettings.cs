namespace CalbeVio.Ads.Video
{
    using CalbeVio.Ads.Multipurpose.Chartboost;
    using CalbeVio.Ads.Video.AdColony;
    using CalbeVio.Ads.Video.UnityAds;
    using CalbeVio.Logging;
    using CalbeVio.Threading;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// The settings for the video.
    /// </summary>
    public class VideoSettings
    {
        /// <summary>
        /// Time in minutes between recompute priorities
        /// </summary>
        private const int MINUTES_RECOMPUTE = 60;

        /// <summary>
        /// Is initialized.
        /// </summary>
        protected bool Initialized;

        /// <summary>
        /// Invoked when a video is rewarded.
        /// </summary>
        public OnVideoRewardedDelegate OnVideoRewarded;

        /// <summary>
        /// Invoked when a video is opened.
        /// </summary>
        private OnVideoOpenedDelegate OnVideoOpened;

        /// <summary>
        /// Invoked when a video is closed.
        /// </summary>
        private OnVideoClosedDelegate OnVideoClosed;

        /// <summary>
        /// Returns a prioritized list of video providers
        /// </summary>
        public Func<IList<VideoTypes>> ComputePriorities;

        /// <summary>
        /// Last datetime priorities were recomputed.
        /// </summary>
        private DateTime LastRecompute;

        /// <summary>
        /// Initializes a new instance of the <see cref="CalbeVio.Ads.Video.VideoSettings"/> class.
        /// </summary>
        /// <param name="callbackRewarded">Callback rewarded.</param>
        /// <param name="callbackOpened">Callback opened.</param>
        /// <param name="callbackClosed">Callback closed.</param>
        /// <param name="computePriorities">Function to  compute the priorities.</param>
        /// <param name="adColonySettings">Ad colony settings.</param>
        /// <param name="chartboostSettings">Chartboost settings.</param>
        /// <param name="unityAdsSettings">Unity ads settings.</param>
        public VideoSettings(
            OnVideoRewardedDelegate callbackRewarded,
            OnVideoOpenedDelegate callbackOpened,
            OnVideoClosedDelegate callbackClosed,
            Func<IList<VideoTypes>> computePriorities,
            AdColonySettings adColonySettings = null,
            ChartboostSettings chartboostSettings = null,
            UnityAdsSettings unityAdsSettings = null)
        {
            // Logging is guarded by the debug flag so release builds skip building the message.
            if (Logging.IsDebugging)
            {
                Logging.Info(this, "ctor");
            }

            // Null callbacks are skipped so the delegate fields stay null, and the Invoke methods
            // treat null as having no listener.
            if (callbackRewarded != null)
            {
                this.OnVideoRewarded += callbackRewarded;
            }

            if (callbackOpened != null)
            {
                this.OnVideoOpened += callbackOpened;
            }

            if (callbackClosed != null)
            {
                this.OnVideoClosed += callbackClosed;
            }

            // Provider settings may be null; nothing in this class reads them directly.
            this.AdColonySettings = adColonySettings;
            this.ChartboostSettings = chartboostSettings;
            this.UnityAdsSettings = unityAdsSettings;
            this.ComputePriorities = computePriorities;
            // The priority function is called at once here, so it must be ready when the settings
            // are built. A null result leaves Priorities null, and Init or GetNextAvailableVideo
            // would then throw on the foreach.
            this.Priorities = computePriorities();
            // Starts the hourly window, so the first recompute that does anything happens more
            // than 60 minutes after construction.
            this.LastRecompute = DateTime.UtcNow;
        }

        /// <summary>
        /// Gets or sets the settings.
        /// </summary>
        /// <value>The settings.</value>
        public UnityAdsSettings UnityAdsSettings { get; set; }

        /// <summary>
        /// Gets or sets the settings.
        /// </summary>
        /// <value>The settings.</value>
        public AdColonySettings AdColonySettings { get; set; }

        /// <summary>
        /// Gets or sets the settings.
        /// </summary>
        /// <value>The settings.</value>
        public ChartboostSettings ChartboostSettings { get; set; }
        
        /// <summary>
        /// Prioritized list of Video Types
        /// </summary>
        private IList<VideoTypes> Priorities { get; set; }

        /// <summary>
        /// Invoke video opened callback.
        /// </summary>
        public void InvokeVideoOpened()
        {
            // Checked twice: here to avoid queuing empty work, and again inside the lambda because
            // the delegate may be gone by the time the main thread runs it.
            if (this.OnVideoOpened != null)
            {
                // The callback is moved to the main thread, so this can be called from provider
                // callbacks on other threads.
                CalbeVio.Threading.ThreadingHandler.Instance.QueueOnMainThread(() =>
                {
                    if (this.OnVideoOpened != null)
                    {
                        this.OnVideoOpened();
                    }
                });
            }
        }

        /// <summary>
        /// Invoke video closed callback.
        /// </summary>
        public void InvokeVideoClosed()
        {
            if (this.OnVideoClosed != null)
            {
                CalbeVio.Threading.ThreadingHandler.Instance.QueueOnMainThread(() =>
                {
                    if (this.OnVideoClosed != null)
                    {
                        this.OnVideoClosed();
                    }
                });
            }
        }

        /// <summary>
        /// Fetches a new priority list at most once per MINUTES_RECOMPUTE, and registers these
        /// settings only with providers that are new to the list.
        /// </summary>
        public void RecomputePriorities()
        {
            if (Logging.IsDebugging)
            {
                Logging.Info(this, "RecomputePriorities");
            }

            // Uses <=, so a call at exactly 60 minutes still returns early. For example, a
            // recompute at 10:00 UTC blocks every call up to and including 11:00.
            if (DateTime.UtcNow.Subtract(LastRecompute).TotalMinutes <= MINUTES_RECOMPUTE)
            {
                return;
            }

            // The timestamp is set before ComputePriorities runs, so if that call throws, the next
            // try still waits a full hour.
            LastRecompute = DateTime.UtcNow;
            var newPriorities = ComputePriorities();
            // Copies are made so the Remove calls below do not change the lists the caller
            // returned or that are stored.
            var newList = newPriorities == null ? new List<VideoTypes>(0) : new List<VideoTypes>(newPriorities);
            var oldList = Priorities == null ? new List<VideoTypes>(0) : new List<VideoTypes>(Priorities);
            // Find difference
            foreach (var entry in oldList)
            {
                // Remove takes out only the first match, so a duplicate in the new list that
                // appears once in the old list is still counted as new.
                newList.Remove(entry);
            }
            // Re-register settings for those remaining.
            foreach (var entry in newList)
            {
                var video = GetVideo(entry);
                if (video != null)
                {
                    video.RegisterSettings(this);
                }
            }
            // A null result is stored as an empty list, so the next Init or GetNextAvailableVideo
            // can still read it.
            Priorities = newPriorities ?? new List<VideoTypes>(0);
        }

        /// <summary>
        /// Init this instance.
        /// </summary>
        public void Init()
        {
            // Runs only once. Later changes to the list are registered by RecomputePriorities, not
            // here.
            if (this.Initialized == false)
            {
                this.Initialized = true;
                foreach (var entry in Priorities)
                {
                    var video = GetVideo(entry);
                    if (video != null)
                    {
                        video.RegisterSettings(this);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the next available video.
        /// </summary>
        /// <returns>The next available video.</returns>
        public IVideoSingleton GetNextAvailableVideo()
        {
            // Returns the first provider in priority order that has a video ready, so list order
            // decides which network gets shown.
            foreach (var entry in Priorities)
            {
                var video = GetVideo(entry);
                if (video != null && video.HasVideo())
                {
                    return video;
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the video.
        /// </summary>
        /// <returns>The video.</returns>
        /// <param name="videoType">Video type.</param>
        public IVideoSingleton GetVideo(VideoTypes videoType)
        {
            // Every lookup triggers the one-time registration first. Init calls GetVideo in turn,
            // but the Initialized flag is set before the loop, so this does not recurse.
            Init();

            return videoType.GetVideo();
        }
    }
}
