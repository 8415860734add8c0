/*
 * Tapjoy offerwall provider whose hooks only log. IsSupportedPlatform returns false, so through
 * OfferwallBase ShowOfferwall returns false without calling ShowOfferwallInternal,
 * RegisterSettings keeps no settings, and a resume schedules no reward queries.
 */
using CalbeVio.Logging;
using UnityEngine;

namespace CalbeVio.Ads.Offerwall.Tapjoy
{
	public class Tapjoy : OfferwallBase
	{
		//ONLY public methods calls of any kind from the outside (to ensure kill working)


		public Tapjoy()
		{

		}

		protected override void InitOnStart()
		{
			if(Logging.Logging.IsDebugging)Logging.Logging.Info(this,"InitOnStart");
		}

		protected override void InitOnAwake()
		{
			if(Logging.Logging.IsDebugging)Logging.Logging.Info(this,"InitOnAwake");
		}

		///BASIC FLOW
		protected override void OnApplicationPauseInternal(bool pauseStatus)
		{
			if(Logging.Logging.IsDebugging)Logging.Logging.Info(this,"OnApplicationPauseInternal: "+pauseStatus);
		}

		///FUNCTIONS
		protected override void QueryForRewardsInternal ()
		{
			if(Logging.Logging.IsDebugging)Logging.Logging.Log(this,"QueryForRewardsInternal");
		}

		protected override bool ShowOfferwallInternal()
		{
			if(Logging.Logging.IsDebugging)Logging.Logging.Log(this,"ShowOfferwallInternal");


			// Reports that nothing was shown even when reached.
			return false;
		}

		protected override bool IsSupportedPlatform()
		{
			// False here turns off every platform-gated path in OfferwallBase.
			return false;
		}
	}
}
