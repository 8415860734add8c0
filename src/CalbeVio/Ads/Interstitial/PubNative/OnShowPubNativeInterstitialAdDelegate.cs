/*
 * Asks that provider's interstitial to show, passing the Action to run when it closes.
 */
using System;

namespace CalbeVio.Ads.Interstitial.PubNative
{
	public delegate void OnShowPubNativeInterstitialAdDelegate(Action onClose);
}
