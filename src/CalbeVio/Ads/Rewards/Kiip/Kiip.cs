/*
 * Kiip reward provider built on RewardBase. IsSupportedPlatform returns false, so
 * RewardBase.ShowReward reports failure itself and RegisterSettings stores nothing. The poptart
 * show and dismiss handlers keep Open in step and queue the opened and closed callbacks on the
 * registered settings. A coroutine waits five seconds and runs the dismiss path if the pending
 * callback is still unchanged.
 */
using CalbeVio.Logging;
using UnityEngine;
using System.Collections;

namespace CalbeVio.Ads.Rewards.Kiip
{
	public class Kiip : RewardBase
	{		
		RewardShownDelegate LastCallback = null;

		const int SECONDS_NOSHOW_INTERPRETE_AS_ERROR = 5;

		public Kiip()
		{

		}

		protected override void InitOnStart()
		{
			if(Logging.Logging.IsDebugging)Logging.Logging.Info(this,"InitOnStart");
		}

		void OnDisable()
		{
		}

		///ERROR CALLBACK
		void OnSaveMomentFailedEvent(string reason)
		{
			if(Logging.Logging.IsDebugging)Logging.Logging.Log(this,"OnSaveMomentFailedEvent: "+reason);
		}

		///FINISHED CALLBACK
		void OnSaveMomentFinishedEvent()
		{
			if(Logging.Logging.IsDebugging)Logging.Logging.Log(this,"OnSaveMomentFinishedEvent - always called, even if nothing to show");
		}

		///START REWARD SHOW
		void OnShowPoptartEvent()
		{
			Open=true;
			Settings.InvokeRewardOpened();

			// The pending callback gets success once and is then cleared, so the five-second check
			// below sees a different value and does nothing.
			if(LastCallback!=null)
			{
				LastCallback(true, RewardTypes.Kiip);
				LastCallback = null;
			}
		}

		///END REWARD SHOW
		IEnumerator InvokeLastCallbackAsFalseIfSameAsThisOne(RewardShownDelegate needsToBeSame)
		{
			yield return new WaitForSeconds(SECONDS_NOSHOW_INTERPRETE_AS_ERROR);
			// Compared by reference: a show event in the meantime clears LastCallback, so only a
			// request still pending is treated as nothing shown.
			if(needsToBeSame == LastCallback)
			{
				if(Logging.Logging.IsDebugging)Logging.Logging.Log(this,"Probably nothing to show. Invoking last callback as false, if same as needsToBeSame");
				OnDismissPoptartEvent();
			}
		}

		void OnDismissPoptartEvent()
		{
			Open=false;
			Settings.InvokeRewardClosed();
		}

		///RECEIVE REWARD
		protected override void InitOnAwake()
		{
			if(Logging.Logging.IsDebugging)Logging.Logging.Info(this,"InitOnAwake");
		}

		///BASIC FLOW
		protected override void OnApplicationPauseInternal(bool pauseStatus)
		{

		}

		///FUNCTIONS
		protected override void ShowRewardInternal(string rewardKey, RewardShownDelegate callbackResult)
		{
			if(callbackResult!=null)
				callbackResult(false, null);
		}

		protected override bool IsSupportedPlatform()
		{
			return false;
		}
	}
}
