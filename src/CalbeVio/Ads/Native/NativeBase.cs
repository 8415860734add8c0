/*
 * Unity component that owns a pool of native ads for one ad network, along with the settings it
 * was registered with. Subclasses fill the pool through MemorizeAd and hand ads out through
 * UseNativeAd. UseNativeAd finds an ad with GetIndexOfFirstAd and then rotates or removes it with
 * UseNativeAdInternal. Unity's Awake and Start are forwarded to the abstract init hooks.
 */
using System.Collections.Generic;
using UnityEngine;
using CalbeVio.Logging;

namespace CalbeVio.Ads.Native
{
    public abstract class NativeBase : MonoBehaviour
    {
        protected NativeSettings Settings;
        protected bool FullscreenAvailable;
        protected bool FullscreenOpen;

        public NativeBase()
        {
            // The list is created in the constructor so the pool exists before Awake or
            // RegisterSettings runs.
            this.Ads = new List<NativeAdBase>();
        }

        void Start()
        {
            InitOnStart();
        }

        void Awake()
        {
            InitOnAwake();
        }

		protected abstract void InitOnStart();

		protected abstract void InitOnAwake();

        public bool HasNative(NativeAdType adType)
        {
            var index = this.GetIndexOfFirstAd(adType);
            return index >= 0;
        }

        /// <summary>
        /// An ad counts for a type when its texture for that slot is non-null. For example, pool [A
        /// with icon only, B with banner] queried for Banner returns 1, and an empty pool returns
        /// -1.
        /// </summary>
        protected int GetIndexOfFirstAd(NativeAdType adType)
        {
            int index = -1;

            if (this.Ads.Count > 0)
            {
                for (int i = 0; i < this.Ads.Count; i++)
                {
                    NativeAdBase ad = this.Ads[i];
                    var texture = adType.GetTexture(ad);
                    if (texture != null)
                    {
                        index = i;
                        break;
                    }
                }
            }
            return index;
        }

        public virtual void RegisterSettings(NativeSettings settings)
        {
			if (Logging.Logging.IsDebugging)
			{
                Logging.Logging.Info(this, "registerSettings");
			}
			
            // On an unsupported platform the settings are not stored, and Settings keeps its
            // previous value.
            if (this.IsSupportedPlatform())
            {
                this.Settings = settings;
            }
        }

		protected abstract bool IsSupportedPlatform();

		public virtual void OnApplicationPauseInternal(bool pauseStatus)
        {
        }

        public List<NativeAdBase> Ads { get; set; }

		public abstract void MemorizeAd(NativeAdBase ad);

		public abstract NativeAdBase UseNativeAd(NativeAdUseMode useMode, NativeAdType adType);

        protected void UseNativeAdInternal(NativeAdUseMode mode, int adIndex)
        {
            // For example, with pool [A, B, C] and index 0, MoveToEnd gives [B, C, A], while
            // Forget and any other mode give [B, C].
            switch (mode)
            {
                case NativeAdUseMode.MoveToEnd:
                    {
                        var ad = this.Ads[adIndex];
                        this.Ads.RemoveAt(adIndex);
                        this.Ads.Add(ad);
                    }
                    break;
               
                case NativeAdUseMode.Forget:
                default:
                    this.Ads.RemoveAt(adIndex);
                    break;
            }
        }
    }
}
