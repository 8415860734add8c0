/*
 * Interstitial implementation whose supported check is false and whose show methods return false,
 * so it displays nothing. Beyond debug logging, its Unity hooks only route to InitAd.
 */
using JetBrains.Annotations;

using CalbeVio.Logging;
using CalbeVio.Ads;
using CalbeVio.Ads.Interstitial;
using CalbeVio.Singleton;
using UnityEngine;

namespace CalbeVio.Ads.Interstitial.IAd
{
    public class IAd : InterstitialBase
    {
        #region Methods
        void InitAd ()
        {
        }

        protected override void InitOnStart ()
        {
        }

        protected override void InitOnAwake ()
        {
            if (Logging.Logging.IsDebugging)
            {
                Logging.Logging.Info(this, "InitOnAwake");
            }
        }

        protected override bool ShowMoreGamesInternal ()
        {
            return false;
        }

        protected override bool ShowFullscreenInternal ()
        {
            return false;
        }

        protected override bool IsSupportedPlatform ()
        {
            return false;
        }

		public void OnLoaded ()
		{
		}

		/// <summary>
		/// Unity calls this after a scene loads; it runs InitAd on every load, whatever the
		/// supported check says.
		/// </summary>
		void OnLevelWasLoaded (int level)
        {
            if (Logging.Logging.IsDebugging)
            {
                Logging.Logging.Log (this, "OnLevelWasLoaded");
            } 

            InitAd();
        }

        void OnApplicationPause (bool pauseStatus)
        {
            if (Logging.Logging.IsDebugging) 
            {
                Logging.Logging.Info (this, "OnApplicationPause: " + pauseStatus);
            }

            // Unlike the level-load hook, resume runs InitAd only when the supported check passes.
            if (IsSupportedPlatform() && !pauseStatus) 
            {
                InitAd();
            }
        }
        #endregion
    }
}
