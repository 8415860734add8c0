/*
 * Holds the app-wide reward configuration: opened, closed and finished callbacks, Kiip settings,
 * and an ordered list of reward types from a caller-supplied priority function. Any provider
 * lookup through GetReward first runs Init, which registers these settings once with each listed
 * provider. RecomputePriorities reruns the priority function at most hourly and registers only
 * with newly listed types. ShowNextAvailableReward walks the list as a waterfall until one
 * provider reports success.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CalbeVio.Ads.Rewards.Kiip;
using CalbeVio.Logging;
using CalbeVio.Singleton;
using CalbeVio.Threading;

namespace CalbeVio.Ads.Rewards
{
	public class RewardsSettings
	{
		//PRIVATE VARIABLES
		const int MINUTES_RECOMPUTE = 60;

		protected bool Initialized=false;

		//REWARD CALLBACKS
		OnRewardOpenedDelegate OnRewardOpened;
		OnRewardClosedDelegate OnRewardClosed;
		public OnRewardFinishedDelegate OnRewardFinished;

		//PRIORITIES
		DateTime LastRecompute;


		///PUBLIC VARIABLES
		public RewardsSettings(
			Func<IList<RewardTypes>> computePriorities, 
			KiipSettings kiipSettings, 
			OnRewardFinishedDelegate callbackFinished,
			OnRewardOpenedDelegate callbackOpened,
			OnRewardClosedDelegate callbackClosed
		)
		{
			if(Logging.Logging.IsDebugging)Logging.Logging.Info(this,"ctor");
			if(callbackFinished!=null)OnRewardFinished+=callbackFinished;
			if(callbackOpened!=null)OnRewardOpened+=callbackOpened;
			if(callbackClosed!=null)OnRewardClosed+=callbackClosed;
			KiipSettings=kiipSettings;
			ComputePriorities=computePriorities;
			// The priority function runs once here, so it must be set at construction.
			Priorities=computePriorities();
		}

		//KiiP related
		public KiipSettings KiipSettings{ get; set;}

		//Priorities
		public IList<RewardTypes> Priorities{ get; protected set;}
		public Func<IList<RewardTypes>> ComputePriorities{ get; protected set;}

		public void InvokeRewardOpened()
		{
			if(OnRewardOpened!=null)Singleton<ThreadingHandler>.Instance.QueueOnMainThread(()=>{ if(OnRewardOpened!=null)OnRewardOpened();});
		}

		public void InvokeRewardClosed()
		{
			if(OnRewardClosed!=null)Singleton<ThreadingHandler>.Instance.QueueOnMainThread(()=>{ if(OnRewardClosed!=null)OnRewardClosed();});
		}

		public void InvokeRewardFinished(int amount)
		{
			if(OnRewardFinished!=null)Singleton<ThreadingHandler>.Instance.QueueOnMainThread(()=>{ if(OnRewardFinished!=null)OnRewardFinished(amount);});
		}

		//Priorities
		public void RecomputePriorities()
		{
			if(Logging.Logging.IsDebugging)Logging.Logging.Info(this,"RecomputePriorities");

			// LastRecompute starts at DateTime's default, so the first call always runs; later
			// calls within 60 minutes return at once.
			if(DateTime.UtcNow.Subtract(LastRecompute).TotalMinutes <= MINUTES_RECOMPUTE)
				return;

			LastRecompute=DateTime.UtcNow;

			var newPriorities = ComputePriorities();
			var newPrioritiesList = newPriorities==null ? new List<RewardTypes>(0) : new List<RewardTypes>(newPriorities);

			// Example: an old list of [Kiip] and a new list of [Kiip] leave nothing to register;
			// only types absent from the old list get these settings.
			var oldPriorities = Priorities==null ? new List<RewardTypes>(0) : new List<RewardTypes>(Priorities);
			foreach(var oldPriority in oldPriorities)
			{
				newPrioritiesList.Remove(oldPriority);
			}

			foreach(var prio in newPrioritiesList)
			{
				var reward = GetReward(prio);
				if(reward!=null)reward.RegisterSettings(this);
			}

			Priorities=newPriorities ?? new List<RewardTypes>(0);
		}

		public void Init()
		{
			if(!Initialized)
			{
				// Set before the loop because GetReward calls Init again; the flag stops that
				// re-entry.
				Initialized=true;

				foreach(var prio in Priorities)
				{
					var reward = GetReward(prio);
					if(reward!=null)reward.RegisterSettings(this);
				}
			}
		}


		//FUNCTIONS
		public void ShowNextAvailableReward(string rewardKey, RewardShownDelegate callbackResult)
		{
			var availableTypes = new List<RewardTypes>(Priorities);
			// The callback reaches itself through this list, since a lambda cannot use its own
			// variable inside its initializer.
			var helper = new List<RewardShownDelegate>();
			RewardShownDelegate lastCallback = (res,type) => {
				if(res)
				{
					if(callbackResult!=null)callbackResult(res,type);
				}
				else
				{
					// Example with [Kiip]: the first call removes Kiip and asks it to show; if it
					// answers false, the list is empty and the caller gets (false, null).
					if(availableTypes.Count == 0)
					{
						if(callbackResult!=null)callbackResult(false,null);
					}
					else
					{
						var rew = GetReward(availableTypes[0]);
						availableTypes.RemoveAt(0);

						//pseudo-dummy because of recursiveness...
						if(rew!=null) rew.ShowReward(rewardKey,helper[0]);
						else helper[0](false,null);
					}
				}
			};
			helper.Add(lastCallback);
			// A simulated failure starts the chain with the first priority.
			lastCallback(false,null);
		}

		public IRewardSingleton GetReward(RewardTypes rewardType)
		{
			Init();
			return rewardType.GetReward();
		}
	}
}
