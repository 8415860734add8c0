/*
 * Eight interstitial ad sources, including the InHouse option.
 */
using UnityEngine;

namespace CalbeVio.Ads.Interstitial
{
	public enum InterstitialTypes
	{
		Chartboost,
		AdMob,
		AmazonAds,
		IAd,
		MobFox,
		InHouse,
		PubNative,
		AppLovinNativeTVOS
	}
}
