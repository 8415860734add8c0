/*
 * Offerwall provider whose lifecycle and reward-query hooks only write debug logs. It reports its
 * platform as unsupported, and ShowOfferwallInternal returns false, meaning no offerwall is shown.
 * The one step with logic turns a coin delta into a whole-number reward for
 * Settings.OnRewardReceived.
 */
using CalbeVio.Ads.Offerwall;
using CalbeVio.Ads.Offerwall.Fyber;
using CalbeVio.Infrastructure;
using CalbeVio.Logging;
using CalbeVio.Target;
using CalbeVio.Threading;
using UnityEngine;

namespace CalbeVio.Ads.Offerwall.Fyber
{
	using Logging = CalbeVio.Logging.Logging;

	[AddComponentMenu("CalbeVio/Ads/Offerwall/Fyber/Fyber")]
	public class Fyber : OfferwallBase
	{
		public Fyber()
		{
		}
		
		protected override void InitOnStart() {
			if (Logging.IsDebugging)
			{
				Logging.Info(this, "InitOnStart");
			}
		}
		
		protected override void InitOnAwake() {
			if (Logging.IsDebugging)
			{
				Logging.Info(this, "InitOnAwake");
			}
		}

		protected override void OnApplicationPauseInternal(bool pauseStatus)
		{
			if (Logging.IsDebugging)
			{
				Logging.Info(this, "OnApplicationPauseInternal: " + pauseStatus);
			}
		}
		
		protected override void QueryForRewardsInternal()
		{
			if (Logging.IsDebugging)
			{
				Logging.Log(this, "QueryForRewardsInternal");
			}
		}

		protected void OnSPDeltaOfCoinsReceived(double deltaOfCoins, string lastTransactionId)
		{
			if (Logging.IsDebugging)
			{
				Logging.Log(this, "OnSPDeltaOfCoinsReceived: " + deltaOfCoins + "/" + lastTransactionId);
			}
			// CeilToInt rounds toward positive infinity: 2.1 becomes 3, 0.4 becomes 1, -1.5
			// becomes -1 and -0.5 becomes 0.
			int roundedDeltaOfCoins = Mathf.CeilToInt((float)deltaOfCoins);
			// A delta that rounds to zero is not reported, and nothing is sent when no reward
			// callback is set.
			if (roundedDeltaOfCoins != 0 && Settings.OnRewardReceived != null) {
				Settings.OnRewardReceived(roundedDeltaOfCoins);
			}
		}
		
		protected override bool ShowOfferwallInternal() {
			if (Logging.IsDebugging)
			{
				Logging.Log(this, "ShowOfferwallInternal");
			}

			return false;
		}

		protected override bool IsSupportedPlatform()
		{
			return false;
		}
	}
}
