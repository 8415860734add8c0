/*
 * Holds the fixed description of one in-house ad in private properties set by the constructor.
 * Create turns it into a fresh InHouseAdsAd bound to the given NativeSettings.
 * InHouseAds.PopulateWithAds calls Create on each specification every time it fills the pool. Each
 * fill therefore yields new ad objects that share this specification's sprites and click action.
 */
using UnityEngine;
using System;

namespace CalbeVio.Ads.Native.InHouseAds
{
    public class InHouseAdsAdSpecification
    {
        /// <summary>
        /// All properties are private and only the constructor writes them, so the values stay as
        /// they were passed in.
        /// </summary>
        System.Action ClickAction { get; set; }
        
        bool IsIAP { get; set; }
        
        string AppIdForAndroidAndUrlSchemeForIOS { get; set; }
        
        string AppIdOrLink { get; set; }
        
        string CallToActionText { get; set; }
        
        string Title { get; set; }
        
        string Description { get; set; }

        Sprite Icon { get; set; }

        Sprite Banner { get; set; }

        Sprite Interstitial { get; set; }
        
		public InHouseAdsAdSpecification(string title,
										 string description,
									 	 string cta,
									     Sprite icon,
                                         Sprite interstitial,
                                         Sprite banner,
									 	 string appIdOrLink,
									     string appIdForAndroidAndUrlSchemeForIOS,
								    	 bool isIAP,
									     System.Action clickAction)
		{
            this.Title = title;
            this.Description = description;
            this.CallToActionText = cta;
            this.Icon = icon;
            this.Interstitial = interstitial;
            this.Banner = banner;
            this.AppIdOrLink = appIdOrLink;
            this.AppIdForAndroidAndUrlSchemeForIOS = appIdForAndroidAndUrlSchemeForIOS;
            this.IsIAP = isIAP;
            this.ClickAction = clickAction;
		}

        /// <summary>
        /// The argument order matches InHouseAdsAd.Create, which lists the interstitial before the
        /// banner just as this constructor does.
        /// </summary>
        public InHouseAdsAd Create(NativeSettings settings)
        {
            return InHouseAdsAd.Create(settings,
                                       this.Title,
                                       this.Description,
                                       this.CallToActionText,
                                       this.Icon,
                                       this.Interstitial,
                                       this.Banner,
                                       this.AppIdOrLink,
                                       this.AppIdForAndroidAndUrlSchemeForIOS,
                                       this.IsIAP,
                                       this.ClickAction
                                      );
        }
    }
}
