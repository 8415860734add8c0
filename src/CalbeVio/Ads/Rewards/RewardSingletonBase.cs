/*
 * Generic singleton wrapper that exposes one reward provider through IRewardSingleton. Settings
 * are stored even without a provider. They are forwarded when a provider exists, the settings are
 * non-null, and IsSupportedPlatformOrEditor holds; subclasses may narrow that check. Start repeats
 * this so that settings registered before Start reach the provider. On resume it asks the settings
 * to recompute priorities.
 */
using CalbeVio.Logging;
using CalbeVio.Target;
using CalbeVio.Singleton;
using UnityEngine;

namespace CalbeVio.Ads.Rewards
{
	public abstract class RewardSingletonBase<T> : Singleton<T>, IRewardSingleton where T : MonoBehaviour
	{
		//ONLY public methods calls of any kind from the outside (to ensure kill working)
		protected RewardBase Reward;
		protected RewardsSettings Settings;
		protected abstract void InitOnStart();

		//unity methods
		protected RewardSingletonBase() { }

		void Start()
		{
			InitOnStart();

			if (Settings != null)
				RegisterSettings(Settings);
		}

		//IRewardSingleton
		public virtual void ShowReward(string rewardKey, RewardShownDelegate callbackResult)
		{
			if(Logging.Logging.IsDebugging)Logging.Logging.Log(this,"ShowReward");
			// Without a provider the callback still gets (false, null), so a caller's fallback
			// chain moves on.
			if(Reward!=null)Reward.ShowReward(rewardKey,callbackResult);
			else if(callbackResult!=null)callbackResult(false, null);
		}

		public bool IsRewardOpen()
		{
			return Reward!=null && Reward.IsRewardOpen();
		}

		public virtual bool IsSupportedPlatformOrEditor()
		{
			return BuildTarget.IsAnyAndroid() || BuildTarget.IsAnyIOS();
		}

		public void RegisterSettings(RewardsSettings settings)
		{
			if(Logging.Logging.IsDebugging)Logging.Logging.Info(this,"RegisterSettings");

			Settings=settings;

			if(IsSupportedPlatformOrEditor() && Reward!=null && Settings!=null)
				Reward.RegisterSettings(settings);
		}

		void OnApplicationPause(bool pauseStatus)
		{
			if(Logging.Logging.IsDebugging)Logging.Logging.Info(this,"OnApplicationPause: "+pauseStatus);

			//Resume
			if (!pauseStatus && Settings != null)
				Settings.RecomputePriorities();
		}
	}
}
