/*
 * Base MonoBehaviour for one offerwall provider. Unity's Awake and Start forward to the subclass
 * init hooks. A resume on a supported platform triggers a reward query at once and again after 10
 * and 30 seconds. ShowOfferwall and RegisterSettings both gate on IsSupportedPlatform, so an
 * unsupported provider never shows and keeps Settings null.
 */
using CalbeVio.Logging;
using UnityEngine;

namespace CalbeVio.Ads.Offerwall
{
	public abstract class OfferwallBase : MonoBehaviour
	{
		//ONLY public methods calls of any kind from the outside (to ensure kill working)
		protected OfferwallSettings Settings = null;

		protected abstract bool IsSupportedPlatform();
		protected abstract void OnApplicationPauseInternal(bool pauseStatus);

		protected abstract void InitOnStart();

		protected abstract void InitOnAwake();

		public OfferwallBase()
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

		///Query directly AND in a few seconds
		protected void QueryForRewards()
		{
			if(Logging.Logging.IsDebugging)Logging.Logging.Info(this,"QueryForRewards");
			// Pending invokes are dropped first so that repeated resumes don't stack extra delayed
			// queries; only the latest 10 and 30 second pair stays scheduled.
			CancelInvoke("QueryForRewardsInternal");
			QueryForRewardsInternal();
			Invoke("QueryForRewardsInternal", 10);
			Invoke("QueryForRewardsInternal", 30);
		}

		protected abstract void QueryForRewardsInternal();

		void OnApplicationPause(bool pauseStatus)
		{
			if(Logging.Logging.IsDebugging)Logging.Logging.Info(this,"OnApplicationPause: "+pauseStatus);
			OnApplicationPauseInternal(pauseStatus);
			if (IsSupportedPlatform() && !pauseStatus)
				QueryForRewards();
		}

		///FUNCTION
		protected abstract bool ShowOfferwallInternal();

		public bool ShowOfferwall()
		{
			return IsSupportedPlatform() && ShowOfferwallInternal();
		}

		public void RegisterSettings(OfferwallSettings settings)
		{
			if(Logging.Logging.IsDebugging)Logging.Logging.Info(this,"registerSettings");

			if (IsSupportedPlatform())
				Settings = settings;
		}
	}
}
