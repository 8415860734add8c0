/*
 * Lets callers read the sprite, texture or size of a NativeAdBase for a given NativeAdType, using
 * one switch per kind, so the choice of image slot is made in a single place.
 */
using CalbeVio.Ads.Native.InHouseAds;
using CalbeVio.Ads.Native.PubNative;
using UnityEngine;

namespace CalbeVio.Ads.Native
{
    public static class NativeAdTypeExtensions
    {
        public static Sprite GetSprite(this NativeAdType adType, NativeAdBase nativeAd)
        {
            switch (adType)
            {
                case NativeAdType.Banner:
                    return nativeAd.BannerSprite;

                case NativeAdType.Interstitial:
                    return nativeAd.InterstitialSprite;

                // Icon and any unlisted value read the icon slot.
                case NativeAdType.Icon:
                default:
                    return nativeAd.IconSprite;
            }
        }
        
        /// <summary>
        /// Goes through the lazy texture getters, so an ad that has only a sprite still yields a
        /// texture; NativeBase.GetIndexOfFirstAd depends on this to find ads.
        /// </summary>
        public static Texture GetTexture(this NativeAdType adType, NativeAdBase nativeAd)
        {
            switch (adType)
            {
                case NativeAdType.Banner:
                    return nativeAd.BannerTexture;

                case NativeAdType.Interstitial:
                    return nativeAd.InterstitialTexture;

                case NativeAdType.Icon:
                default:
                    return nativeAd.IconTexture;
            }
        }
        
        /// <summary>
        /// Sizes come from stored fields only, so an ad with no image for the type returns an
        /// all-zero Rect.
        /// </summary>
        public static Rect GetSize(this NativeAdType adType, NativeAdBase nativeAd)
        {
            switch (adType)
            {
                case NativeAdType.Banner:
                    return nativeAd.BannerSize;

                case NativeAdType.Interstitial:
                    return nativeAd.InterstitialSize;

                case NativeAdType.Icon:
                default:
                    return nativeAd.IconSize;
            }
        }
    }
}
