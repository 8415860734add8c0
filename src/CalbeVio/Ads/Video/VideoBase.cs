/*
 * Abstract MonoBehaviour for one video provider: Unity's Awake and Start are routed to subclass
 * hooks, and Available and Open hold state that subclasses update and HasVideo and IsVideoOpen
 * report.
 */
using CalbeVio.Logging;
using UnityEngine;

namespace CalbeVio.Ads.Video {
    public abstract class VideoBase : MonoBehaviour {
        protected VideoSettings Settings;
        protected bool Available = false;
        protected bool Open = false;

        abstract protected bool IsSupportedPlatform();

        private void Start() {
            InitOnStart();
        }

        abstract protected void InitOnStart();

        private void Awake() {
            InitOnAwake();
        }

        abstract protected void InitOnAwake();

        public bool ShowVideo() {
            return IsSupportedPlatform() && ShowVideoInternal();
        }

        abstract protected bool ShowVideoInternal();

        /// <summary>
        /// Virtual so a provider can add work to the check, as UnityAds does.
        /// </summary>
        public virtual bool HasVideo() {
            return Available;
        }

        public bool IsVideoOpen() {
            return Open;
        }

        public void RegisterSettings(VideoSettings settings) {
            if (Logging.Logging.IsDebugging) CalbeVio.Logging.Logging.Info(this, "registerSettings");

            // Settings is kept only on a supported platform; elsewhere it stays null.
            if (IsSupportedPlatform()) Settings = settings;
        }
    }
}
