/*
 * Maps offerwall enum values to their singleton wrappers and keeps the app-wide offerwall
 * configuration: callbacks, provider settings, and an active type taken from the head of a
 * caller-supplied priority list. Lookups through GetOfferwall first run Init, which registers
 * these settings with the active provider or with every provider. They also refresh priorities
 * when no type is active. RecomputePriorities, called by the singletons on resume, reruns the
 * priority function at most once per hour. It registers with newly listed types and moves the
 * active type to the new head.
 */
using CalbeVio.Ads.Offerwall.Fyber;
using CalbeVio.Ads.Offerwall.Tapjoy;
using CalbeVio.Logging;
using CalbeVio.Singleton;
using CalbeVio.Threading;
using System;
using System.Collections.Generic;

namespace CalbeVio.Ads.Offerwall
{
	/// <summary>
	/// Offerwall Types. Note that further types have to be 
	/// added in OfferwallSingletonBase, too
	/// </summary>
	public enum OfferwallTypes
	{
		Fyber,
		Tapjoy,
	}

	/// <summary>
	/// Offerwall type extension.
	/// Note that this depends on the enum as well as the
	/// OfferwallSingletonBase
	/// </summary>
	static class OfferwallTypesExtension
	{
		public static IOfferwallSingleton GetOfferwall(this OfferwallTypes? offerwallType)
		{
			if (offerwallType == null)
				return null;

			switch (offerwallType)
			{
				//CASES
				case OfferwallTypes.Fyber:
					return FyberSingleton.Instance;
				case OfferwallTypes.Tapjoy:
					return TapjoySingleton.Instance;
			}

			return null;
		}

		public static bool IsInstantiated(this OfferwallTypes offerwallType)
		{
			switch (offerwallType)
			{
				//CASES
				case OfferwallTypes.Fyber:
					return FyberSingleton.HasInstance;
				case OfferwallTypes.Tapjoy:
					return TapjoySingleton.HasInstance;
				default:
					return false;
			}
		}
	}


	public class OfferwallSettings
	{
		//PRIVATE VARIABLES
		const int MINUTES_RECOMPUTE = 60;

		//REWARD CALLBACKS
		public OnRewardReceivedDelegate OnRewardReceived;
		OnOfferwallOpenedDelegate OnOfferwallOpened;
		OnOfferwallClosedDelegate OnOfferwallClosed;

		//PRIORITIES
		protected bool Initialized=false;
		DateTime LastRecompute;


		///PUBLIC VARIABLES
		public OfferwallSettings(
			Func<IList<OfferwallTypes>> computePriorities, 
			OnRewardReceivedDelegate callbackRewarded,
			OnOfferwallOpenedDelegate callbackOpened,
			OnOfferwallClosedDelegate callbackClosed,
			TapjoySettings tapjoySettings = null,
			FyberSettings fyberSettings = null
		)
		{
			if(Logging.Logging.IsDebugging)Logging.Logging.Info(this,"ctor");

			/// Callbacks
			if(callbackRewarded!=null)OnRewardReceived+=callbackRewarded;
			if(callbackOpened!=null)OnOfferwallOpened+=callbackOpened;
			if(callbackClosed!=null)OnOfferwallClosed+=callbackClosed;

			///PRIORITIES
			ComputePriorities=computePriorities;
			// The priority function runs here once, so it must be set and callable at
			// construction; a null or empty result leaves OfferwallType null.
			var list = computePriorities();
			OfferwallType=null;
			if(list!=null && list.Count>0)
				OfferwallType=list[0];

			///SETTINGS
			TapjoySettings = tapjoySettings;
			FyberSettings = fyberSettings;
		}

		//Priority related
		///Only full recompute to the TOP available offerwall type
		///(everything else has to be done through showOfferwall itself!)
		public OfferwallTypes? OfferwallType{ get; protected set;}
		public TapjoySettings TapjoySettings{ get; set;}
		public FyberSettings FyberSettings{ get; set;}

		public Func<IList<OfferwallTypes>> ComputePriorities{ get; protected set;}

		public void InvokeOfferwallOpened()
		{
			// The delegate is checked again inside the queued action, which ThreadingHandler runs
			// later on the main thread.
			if(OnOfferwallOpened!=null)Singleton<ThreadingHandler>.Instance.QueueOnMainThread(()=>{ if(OnOfferwallOpened!=null)OnOfferwallOpened();});
		}

		public void InvokeOfferwallClosed()
		{
			if(OnOfferwallClosed!=null)Singleton<ThreadingHandler>.Instance.QueueOnMainThread(()=>{ if(OnOfferwallClosed!=null)OnOfferwallClosed();});
		}

		//Priorities
		public void RecomputePriorities()
		{
			if(Logging.Logging.IsDebugging)Logging.Logging.Info(this,"RecomputePriorities");

			// LastRecompute starts at DateTime's default of year 1, so the first call always
			// passes; later calls within 60 minutes return at once.
			if(DateTime.UtcNow.Subtract(LastRecompute).TotalMinutes <= MINUTES_RECOMPUTE)
				return;

			// Stamped before the provider lookups below, because GetOfferwall calls back into this
			// method while OfferwallType is null and the fresh stamp makes that inner call return
			// early.
			LastRecompute=DateTime.UtcNow;

			var newPriorities = ComputePriorities();
			var newPrioritiesList = newPriorities==null ? new List<OfferwallTypes>(0) : new List<OfferwallTypes>(newPriorities);

			// Example: with Fyber active and a new list of [Tapjoy, Fyber], Fyber is removed,
			// these settings are registered with Tapjoy only, and Tapjoy becomes active.
			var oldPriorities = OfferwallType==null ? new List<OfferwallTypes>(0) : new List<OfferwallTypes>{OfferwallType.Value};
			foreach(var oldPriority in oldPriorities)
			{
				newPrioritiesList.Remove(oldPriority);
			}

			foreach(var prio in newPrioritiesList)
			{
				var reward = GetOfferwall(prio);
				if(reward!=null)reward.RegisterSettings(this);
			}

			OfferwallType=null;
			if(newPriorities!=null && newPriorities.Count>0)
				OfferwallType=newPriorities[0];
		}

		public void Init(bool initAllTypes=false)
		{
			if(!Initialized)
			{
				// Set before registering because GetOfferwall calls Init again; the flag stops
				// that re-entry.
				Initialized=true;

				if(!initAllTypes)
				{
					var offerwall = GetOfferwall();
					if(offerwall!=null)offerwall.RegisterSettings(this);
				}
				else
				{
					// With initAllTypes, every enum value is registered, not just the active one.
					foreach(OfferwallTypes offerwallType in Enum.GetValues(typeof(OfferwallTypes)))
					{
						var offerwall = GetOfferwall(offerwallType);
						if(offerwall!=null)offerwall.RegisterSettings(this);
					}
				}
			}
		}
				
		public IOfferwallSingleton GetOfferwall()
		{
			Init();

			return GetOfferwall(OfferwallType);
		}

		public IOfferwallSingleton GetOfferwall(OfferwallTypes? offerwallType)
		{
			Init();

			if(OfferwallType==null)
				RecomputePriorities();
	
			return offerwallType.GetOfferwall();
		}
	}
}
