/*
 * Holds the text, images and store target for one in-house ad, with the store identifier picked
 * once at construction from the running build target. The platform checks run in order and the
 * first match wins. Any platform that matches none of them falls back to the Amazon identifier.
 * IsValidForStore then reports whether the chosen identifier can be used.
 */
using System;
using CalbeVio.Target;
using UnityEngine;

namespace CalbeVio.MyLake3D {
	public class InHouseAdInfo {
		public bool IsIAP;
		public String Title;
		public String Description;
		public String CTA;
		public String StoreIDOrLink;
        public String StoreIDOrUrlScheme;
        public Sprite Icon;
		public Sprite Interstitial;
		public Sprite Banner;

		public InHouseAdInfo (string title, string description, string cta, String storeIDIOS, String linkTVOS, String storeIDGooglePlay, String storeIDGooglePlayTV, String storeIDAmazon, String storeIDAmazonTV, String urlSchemeIOS, String urlSchemeTVOS, Sprite icon, Sprite banner, Sprite interstitial, bool isIAP)
		{
			Title = title;
			Description = description;
			CTA = cta;
			// On Android targets both fields get the same store ID; only iOS and tvOS get a
			// separate URL scheme.
			if (BuildTarget.IsIOS(false))
			{
			    StoreIDOrLink = storeIDIOS;
                StoreIDOrUrlScheme = urlSchemeIOS;
			}
			else if (BuildTarget.IsTVOS(false))
			{
			    StoreIDOrLink = linkTVOS;
                StoreIDOrUrlScheme = urlSchemeTVOS;
			}
			else if (BuildTarget.IsAndroidGooglePlayDevice(false))
			{
                StoreIDOrLink = storeIDGooglePlay;
                StoreIDOrUrlScheme = storeIDGooglePlay;
			}
			else if (BuildTarget.IsAndroidGooglePlayTV(false))
			{
                StoreIDOrLink = storeIDGooglePlayTV;
                StoreIDOrUrlScheme = storeIDGooglePlayTV;
			}
			else if (BuildTarget.IsAndroidAmazonDevice(false))
			{
                StoreIDOrLink = storeIDAmazon;
                StoreIDOrUrlScheme = storeIDAmazon;
			}
			else if (BuildTarget.IsAndroidAmazonTV(false))
			{
                StoreIDOrLink = storeIDAmazonTV;
                StoreIDOrUrlScheme = storeIDAmazonTV;
			}
			else {
                // Any target not matched above uses the Amazon values.
                StoreIDOrLink = storeIDAmazon;
                StoreIDOrUrlScheme = storeIDAmazon;
            }
            Banner = banner;
			Icon = icon;
			Interstitial = interstitial;
			IsIAP = isIAP;
		}
		
		public bool IsValidForStore()
		{
			// Null and empty fail the first test, and a whitespace-only value such as "  " trims
			// to length 0, so it is invalid too. StoreIDOrUrlScheme is not checked.
			return !string.IsNullOrEmpty(StoreIDOrLink) && StoreIDOrLink.Trim ().Length > 0;
		}
	}
}
