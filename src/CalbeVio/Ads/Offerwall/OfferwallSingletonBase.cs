/*
 * Generic singleton wrapper that exposes one offerwall provider through IOfferwallSingleton.
 * Settings are stored even while no provider component is attached, and are forwarded to it when
 * one is present on an Android or iOS target. Start repeats the registration so that settings
 * arriving before Start reach the provider. On resume it asks the settings to recompute
 * priorities, which is throttled there.
 */
using CalbeVio.Logging;
using CalbeVio.Singleton;
using CalbeVio.Target;
using UnityEngine;

namespace CalbeVio.Ads.Offerwall
{
	public abstract class OfferwallSingletonBase<T> : Singleton<T>, IOfferwallSingleton where T : MonoBehaviour
	{
		//ONLY public methods calls of any kind from the outside (to ensure kill working)
		protected OfferwallBase Offerwall;
		protected OfferwallSettings Settings;

		protected abstract void InitOnStart();

		//unity methods
		protected OfferwallSingletonBase() { }

		void Start()
		{
			InitOnStart();

			if (Settings != null)
				RegisterSettings(Settings);
		}

		//IOfferwallSingleton
		public bool ShowOfferwall()
		{
			if(Logging.Logging.IsDebugging)Logging.Logging.Log(this,"ShowOfferwall");
			// Returns false when no provider is attached.
			return Offerwall != null && Offerwall.ShowOfferwall();
		}

		public bool IsSupportedPlatformOrEditor()
		{
			return BuildTarget.IsAnyAndroid() || BuildTarget.IsAnyIOS();
		}

		public void RegisterSettings(OfferwallSettings settings)
		{
			if(Logging.Logging.IsDebugging)Logging.Logging.Info(this,"RegisterSettings");

			Settings=settings;

			if(IsSupportedPlatformOrEditor() && Offerwall!=null)
				Offerwall.RegisterSettings(settings);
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
