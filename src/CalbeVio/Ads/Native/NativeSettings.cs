/*
 * Holds the optional per-network settings and hands itself to each native ad network singleton the
 * first time any network is looked up. Lookups go through GetNative, which runs Init first, so
 * registration happens lazily and only once. GetNextAvailableNative walks the networks in the
 * fixed order of TYPES and returns the first one that reports an ad of the requested type, or null
 * when none does.
 */
using CalbeVio.Ads;
using CalbeVio.Ads.Native.PubNative;
using CalbeVio.Ads.Native.InHouseAds;
using CalbeVio.Logging;
using UnityEngine;

namespace CalbeVio.Ads.Native
{
	using Logging = CalbeVio.Logging.Logging;

	public class NativeSettings
	{
		/// <summary>
		/// Set on the first Init call and never cleared, so the registration pass runs once per
		/// instance.
		/// </summary>
		protected bool Initialized;
		/// <summary>
		/// The order here is the priority order: PubNative is asked before InHouseAds in
		/// GetNextAvailableNative.
		/// </summary>
		private NativeTypes[] TYPES = new NativeTypes[] { NativeTypes.PubNative, NativeTypes.InHouseAds };
		
		public NativeSettings(PubNativeSettings pubNativeSettings = null, InHouseAdsSettings inHouseAdsSettings = null)
		{
			if (Logging.IsDebugging) {
				Logging.Info(this, "ctor");
			}
			PubNativeSettings = pubNativeSettings;
			InHouseAdsSettings = inHouseAdsSettings;
		}
		
		public PubNativeSettings PubNativeSettings { get; protected set; }
		public InHouseAdsSettings InHouseAdsSettings { get; protected set; }
		
		public void Init()
		{
			if (!Initialized)
			{
				// The flag must be set before the loop because GetNative calls Init again; setting
				// it first makes that nested call return at once instead of recursing.
				Initialized = true;
				foreach (NativeTypes type in TYPES)
				{
					INativeSingleton native = GetNative(type);
					if (native != null)
					{
						native.RegisterSettings(this);
					}
				}
			}
		}
		
		public INativeSingleton GetNextAvailableNative(NativeAdType adType) {
			foreach (NativeTypes type in TYPES) {
				INativeSingleton native = GetNative(type);
				if (native != null && native.HasNative(adType)) {
					return native;
				}
			}
			return null;
		}
		
		/// <summary>
		/// The mapping from type to singleton lives in NativeTypesExtension, and its result may be
		/// null, which every caller here checks.
		/// </summary>
		public INativeSingleton GetNative(NativeTypes nativeType)
		{
			Init();
			return NativeTypesExtension.GetNative(nativeType);
		}
	}
}
