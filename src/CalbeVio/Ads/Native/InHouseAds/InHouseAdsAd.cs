/*
 * Models one self-promotion ad for another app or for an in-app purchase, built through the static
 * Create factory. Its sprites come straight from the spec, so the texture getters in NativeAdBase
 * derive their values from those sprites. IsInstalled lets the pool skip apps already on the
 * device, and InvokeOnClick either runs the purchase action or opens the app install dialog.
 * IsReady is overridden to return true, so the ad counts as ready without any sprites.
 */
using System;
using UnityEngine;
using CalbeVio.Singleton;
using CalbeVio.ForeignApp;

namespace CalbeVio.Ads.Native.InHouseAds
{
    public class InHouseAdsAd : NativeAdBase
    {
        /// <summary>
        /// Kept so GetInHouseAds can look up the singleton through the settings.
        /// </summary>
        NativeSettings Settings;

        /// <summary>
        /// The constructor is protected, so instances are made only through Create or by
        /// subclasses.
        /// </summary>
        protected InHouseAdsAd(NativeSettings settings,
                               string title,
                               string description,
                               string cta,
                               Sprite icon,
                               Sprite interstitial,
                               Sprite banner,
                               string appIdOrLink,
                               string appIdForAndroidAndUrlSchemeForIOS,
                               bool isIAP,
                               Action clickAction)
        {
            this.Settings = settings;
            this.Title = title;
            this.Description = description;
            this.CallToActionText = cta;
            this.IconSprite = icon;
            this.InterstitialSprite = interstitial;
            this.BannerSprite = banner;
            this.AppIdOrLink = appIdOrLink;
            this.AppIdForAndroidAndUrlSchemeForIOS = appIdForAndroidAndUrlSchemeForIOS;
            this.IsIAP = isIAP;
            this.ClickAction = clickAction;
        }

        /// <summary>
        /// AppIdOrLink is what a click opens; AppIdForAndroidAndUrlSchemeForIOS is what the install
        /// check looks for.
        /// </summary>
        protected string AppIdOrLink { get; set; }
        
        protected string AppIdForAndroidAndUrlSchemeForIOS { get; set; }
        
        protected bool IsIAP { get; set; }
        
        protected Action ClickAction { get; set; }
        
        /// <summary>
        /// An IAP entry is never reported as installed, so RemoveInstalledIfAnyRemaining never
        /// holds it back.
        /// </summary>
        public bool IsInstalled()
        {
            if (this.IsIAP)
            {
                return false;
            }
            else
            {
                var installed = ForeignAppHelper.IsAppInstalled(this.AppIdForAndroidAndUrlSchemeForIOS);
                return installed;
            }
        }

        InHouseAdsSingleton GetInHouseAds()
        {
            return (InHouseAdsSingleton)this.Settings.GetNative(NativeTypes.InHouseAds);
        }

        public override bool IsReady()
        {
            return true;
        }

        /// <summary>
        /// For an IAP, the stored action runs, and a null action makes the click do nothing;
        /// otherwise the install dialog opens for AppIdOrLink.
        /// </summary>
        public override void InvokeOnClick()
        {
            if (this.IsIAP)
            {
                if (this.ClickAction != null)
                {
                    this.ClickAction.Invoke();
                }
            }
            else
            {
                ForeignAppHelper.ShowAppInstallDialogForApp(this.AppIdOrLink);
            }
        }

        /// <summary>
        /// An impression has no effect.
        /// </summary>
        public override void InvokeOnImpression()
        {
        }

        /// <summary>
        /// Passes every argument straight to the constructor without checking any of them.
        /// </summary>
        public static InHouseAdsAd Create(NativeSettings settings,
                                          string title,
                                          string description,
                                          string cta,
                                          Sprite icon,
                                          Sprite interstitial,
                                          Sprite banner,
                                          string appIdOrLink,
                                          string appIdForAndroidAndUrlSchemeForIOS,
                                          bool isIAP,
                                          Action clickAction)
        {
            var ad = new InHouseAdsAd(settings,
                                      title,
                                      description,
                                      cta,
                                      icon,
                                      interstitial,
                                      banner,
                                      appIdOrLink,
                                      appIdForAndroidAndUrlSchemeForIOS,
                                      isIAP,
                                      clickAction);
            return ad;
        }

        /// <summary>
        /// A missing sprite prints a width of 0, so an ad with no banner shows "Banner width: 0".
        /// The sprite getters can build a sprite from a stored Texture2D before the size is read.
        /// </summary>
        public override string ToString()
        {
            return string.Concat("Title: ", this.Title,                                 
                                 "/Description: ", this.Description,
                                 "/CallToActionText: ", this.CallToActionText,
                                 "/Icon width: ", (this.IconSprite == null) ? 0 : this.IconSize.width,
                                 "/Banner width: ", (this.BannerSprite == null) ? 0 : this.BannerSize.width,
                                 "/Interstitial width: ", (this.InterstitialSprite == null) ? 0 : this.InterstitialSize.width,
                                 "/AppIdOrLink: ", this.AppIdOrLink,
                                 "/AppIdForAndroidAndUrlSchemeForIOS: ", this.AppIdForAndroidAndUrlSchemeForIOS,
                                 "/IsIAP: ", this.IsIAP,
                                 "/IsReady: ", this.IsReady()
                                );
        }
    }
}
