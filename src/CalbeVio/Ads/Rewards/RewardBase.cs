/*
 * Base MonoBehaviour for one reward provider. Awake and Start forward to the subclass init hooks,
 * pause events go to OnApplicationPauseInternal, and Open holds whether a reward is on screen. On
 * unsupported platforms ShowRewardInternal is never reached; the caller's callback gets (false,
 * null) instead, and RegisterSettings leaves Settings null.
 */
using CalbeVio.Logging;
using UnityEngine;

namespace CalbeVio.Ads.Rewards
{
	public abstract class RewardBase : MonoBehaviour
	{
		//ONLY public methods calls of any kind from the outside (to ensure kill working)
		protected RewardsSettings Settings = null;
		/// <summary>
		/// Subclasses set this from their show and dismiss events; IsRewardOpen reports it.
		/// </summary>
		protected bool Open = false;

		protected abstract bool IsSupportedPlatform();
		protected abstract void OnApplicationPauseInternal(bool pauseStatus);

		protected abstract void InitOnStart();

		protected abstract void InitOnAwake();

		public RewardBase()
		{
		}

		///INIT
		void Start()
		{
			InitOnStart();
		}

		///BASIC FUNCTION
		void Awake()
		{
			InitOnAwake();
		}

		void OnApplicationPause(bool pauseStatus)
		{
			if(Logging.Logging.IsDebugging)Logging.Logging.Info(this,"OnApplicationPause: "+pauseStatus);
			OnApplicationPauseInternal(pauseStatus);
		}

		///FUNCTION
		public bool IsRewardOpen() { return Open; }
		protected abstract void ShowRewardInternal(string rewardKey, RewardShownDelegate callbackResult);

		public void ShowReward(string rewardKey, RewardShownDelegate callbackResult)
		{		
			if(IsSupportedPlatform())ShowRewardInternal(rewardKey, callbackResult);
			else if(callbackResult!=null)callbackResult(false, null);
		}

		public void RegisterSettings(RewardsSettings settings)
		{
			if(Logging.Logging.IsDebugging)Logging.Logging.Info(this,"registerSettings");

			if (IsSupportedPlatform())
				Settings = settings;
		}
	}
}
