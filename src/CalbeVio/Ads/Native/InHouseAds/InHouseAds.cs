/*
 * Serves self-promotion ads built from InHouseAdsSettings through the NativeBase pool. Registering
 * settings fills the pool when it holds no banner, icon or interstitial ad. UseNativeAd refills
 * the pool when the requested type is missing, returns the first ad that has that texture, and
 * rotates that ad to the end of the pool. PopulateWithAds can hold back ads whose app is already
 * installed.
 */
using System;
using System.Collections.Generic;
using CalbeVio.Logging;
using CalbeVio.ForeignApp;

namespace CalbeVio.Ads.Native.InHouseAds
{
    public class InHouseAds : NativeBase
    {
        public override void RegisterSettings(NativeSettings settings)
        {
            base.RegisterSettings(settings);

            // Population runs only when the pool has no ad of any of the three types, so
            // re-registering with a filled pool adds nothing.
            if (settings != null && 
                !base.HasNative(NativeAdType.Banner) &&
                !base.HasNative(NativeAdType.Icon) &&
                !base.HasNative(NativeAdType.Interstitial))
            {
                PopulateWithAds();
            }
        }
        
        public override NativeAdBase UseNativeAd(NativeAdUseMode useMode, NativeAdType adType)
        {
            if (!base.HasNative(adType))
            {
                PopulateWithAds();

                if (!base.HasNative(adType))
                {
                    return null;
                }
            }

            int index = base.GetIndexOfFirstAd(adType);
            if (index >= 0)
            {
                NativeAdBase ad = this.Ads[index];
                // MoveToEnd keeps the ad in the pool. With ads [A, B] that both have the type,
                // this call returns A and leaves [B, A], so the next call returns B.
                base.UseNativeAdInternal(NativeAdUseMode.MoveToEnd, index);
                return ad;
            }
            else
            {
                return null;
            }
        }

        private void PopulateWithAds()
        {
            var allInstalled = true;
            var installedAds = new List<InHouseAdsAd>();
            
            foreach (var specification in Settings.InHouseAdsSettings.Ads)
            {
                var ad = specification.Create(Settings);
                // With the flag set, ads for installed apps are held back and enter the pool only
                // if every spec turned out to be installed. For example, with X installed and Y
                // not, only Y is added; with both installed, both are added.
                if (Settings.InHouseAdsSettings.RemoveInstalledIfAnyRemaining && ad.IsInstalled())
                {
                    installedAds.Add(ad);
                }
                else
                {
                    MemorizeAd(ad);
                    allInstalled = false;
                }
            }

            if (allInstalled)
            {
                foreach (var ad in installedAds)
                {
                    MemorizeAd(ad);
                }
            }
        }

        public override void MemorizeAd(NativeAdBase ad)
        {
            // Neither ad class overrides Equals, so this check only stops the same instance from
            // being added twice.
            if (!this.Ads.Contains(ad))
            {
                this.Ads.Add(ad);
            }
        }

        protected override void InitOnStart()
        {
            if (Logging.Logging.IsDebugging)
            {
                Logging.Logging.Info(this, "InitOnStart");
            }
        }

        protected override void InitOnAwake()
        {
            if (Logging.Logging.IsDebugging)
            {
                Logging.Logging.Info(this, "InitOnAwake");
            }
        }

        protected override bool IsSupportedPlatform()
        {
            return true;
        }
    }
}
