/*
 * Asks the in-house interstitial to show, passing the Action to run when it closes.
 */
using System;

namespace CalbeVio.Ads.Interstitial.InHouseAds
{
	public delegate void OnShowInHouseInterstitialAdDelegate(Action onClose);
}
