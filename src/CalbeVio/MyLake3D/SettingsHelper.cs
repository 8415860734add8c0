/*
 * Builds and caches one settings object per subsystem of the game: persistence, input,
 * localisation, joystick, analytics, network, native, interstitial and banner ads, billing and
 * rating. Each getter creates its object on the first call, usually calls Init on it, stores it in
 * a static field and returns that same object afterwards, so arguments passed on later calls are
 * ignored. Persistence and billing pull in the analytics settings. The interstitial, banner and
 * billing getters need an already built NetworkSettings, whose external settings supply remotely
 * tunable ad order, timing and purchase delivery values. Ad network order travels as
 * underscore-joined enum names and is turned back into priority keys by position.
 */
using CalbeVio.Analytics;
using CalbeVio.MyLake3D.Joystick;
using CalbeVio.Persistence;
using CalbeVio.Persistence.OwnType;
using CalbeVio.Network;
using CalbeVio.Network.Notification;
using CalbeVio.Input;
using CalbeVio.Joystick;
using CalbeVio.Localisation;
using CalbeVio.Infrastructure;
using CalbeVio.Ads.Native;
using CalbeVio.Ads.Multipurpose.AdMob;
using CalbeVio.Ads.Multipurpose.Chartboost;
using CalbeVio.Ads.Interstitial;
using CalbeVio.Ads.Interstitial.InHouseAds;
using CalbeVio.Ads.Banner;
using CalbeVio.Ads.Multipurpose.AmazonAds;
using CalbeVio.Ads.Multipurpose.IAd;
using CalbeVio.Ads.Native.PubNative;
using CalbeVio.Ads.Banner.InHouseAds;
using CalbeVio.Ads.Multipurpose.MobFox;
using CalbeVio.Ads.Native.InHouseAds;
using CalbeVio.Ads.Interstitial.PubNative;
using CalbeVio.Logging;
using CalbeVio.Billing;
using CalbeVio.Rating;
using CalbeVio.Singleton;
using System.Collections.Generic;
using UnityEngine;
using System;
using CalbeVio.Threading;

namespace CalbeVio.MyLake3D
{
	/// <summary>
	/// Static-only holder. Every field below is a cache that is filled on first use and never
	/// cleared, so the first caller of each getter decides that subsystem's configuration for the
	/// rest of the run.
	/// </summary>
	public class SettingsHelper
	{
		/// <summary>
		/// Passed as the period to both the notification configuration and the external settings
		/// configuration.
		/// </summary>
		private const int ONE_DAY_IN_SECONDS = 86400;
		/// <summary>
		/// Kept as a string because the external settings defaults are stored as strings; it
		/// becomes the default interval between purchase delivery attempts.
		/// </summary>
		private const string THIRTY_MINUTES_IN_SECONDS_STRING = "1800";
		private const string GOOGLEPLAY_KEY = "YOUR_GOOGLE_PLAY_LICENSE_KEY";
		private const string PACKAGE_IOS_BILLING = "com.calbevio.myreef3d";
		private const string PACKAGE_GP = "com.calbevio.myreef3d.android.googleplay";
		private const string PACKAGE_AMAZON = "com.calbevio.myreef3d.android.amazon";
		private const string APPID_IOS = "YOUR_IOS_APP_ID";
		private const string RATING_TVOS = "https://itunes.apple.com/us/app/example-app/idYOUR_TVOS_APP_ID?mt=8";

		/// <summary>
		/// Encodes an ordered list of values as one string and recovers each value's position from
		/// it, which is how ad network order is carried through the external settings.
		/// </summary>
		private class ExternalSettingsHelper
		{
			protected const char SEPERATOR = '_';

			/// <summary>
			/// Joins the ToString of each argument with the separator. Null or empty args yield an
			/// empty string, and a null element throws. Example: FromObjects(BannerTypes.AmazonAds,
			/// BannerTypes.AdMob) gives "AmazonAds_AdMob".
			/// </summary>
			public static string FromObjects (params object[] args)
			{
				string spec = string.Empty;
				if (args != null && args.Length > 0)
				{
					for (int index = 0; index < args.Length; ++index)
					{
						spec += args [index].ToString();
						// The separator goes only between items, so the result never ends with
						// one.
						if (index != args.Length - 1)
						{
							spec += SEPERATOR;
						}
					}
				}
				return spec;
			}

			/// <summary>
			/// Returns the zero-based position of obj's string form among the separator-split
			/// pieces, or -1 if it is absent. Example: GetIndex("AmazonAds_AdMob",
			/// BannerTypes.AdMob) returns 1. Matching is exact and case-sensitive. A name that
			/// itself contains the separator can never match a single piece, and a duplicated name
			/// reports its first position.
			/// </summary>
			public static int GetIndex (string specification, object obj)
			{
				string[] arr = specification.Split(SEPERATOR);
				for (int index = 0; index < arr.Length; ++index)
				{
					if (arr [index].Equals(obj.ToString()))
					{
						return index;
					}
				}
				return -1;
			}
		}

		/// <summary>
		/// Keys looked up in the remote external settings. GetExternalSettingsConfiguration gives
		/// local defaults for the IAP limits, the GP verification flag, the four timing values and
		/// the two GP order strings.
		/// </summary>
		private const string IAPMaxDeliveryAttempts = "IAPV1MaxDeliveryAttempts";
		private const string IAPDeliveryAttemptsInterval = "IAPV1DeliveryAttemptsInterval";
		private const string IAPVerifyIOS = "IAPV1VerifyIOS";
		private const string IAPVerifyAmazon = "IAPV1VerifyAmazon";
		private const string IAPVerifyGP = "IAPV1VerifyGP";
		private const string AdV1ISInitialDelayInSeconds = "AdV1ISInitialDelayInSeconds";
		private const string AdV1ISIntervalInSeconds = "AdV1ISIntervalInSeconds";
		private const string NotV1InitialDelayInSeconds = "NotV1InitialDelayInSeconds";
		private const string NotV1IntervalInSeconds = "NotV1IntervalInSeconds";
		private const string AdV1ISGPOrderNums = "AdV1ISGPOrderNums";
		private const string AdV1ISIOSOrderNums = "AdV1ISIOSOrderNums";
		private const string AdV1ISTVOSOrderNums = "AdV1ISTVOSOrderNums";
		private const string AdV1ISAmazonOrderNums = "AdV1ISAmazonOrderNums";
		private const string AdV1BaGPOrderNums = "AdV1BaGPOrderNums";
		private const string AdV1BaIOSOrderNums = "AdV1BaIOSOrderNums";
		private const string AdV1BaAmazonOrderNums = "AdV1BaAmazonOrderNums";

		private static PersistenceSettings PersistenceSettings = null;
		/// <summary>
		/// Builds the persistence layer around the analytics instance, so this call also creates
		/// and initialises the analytics settings if they do not exist yet. The passwords and own
		/// type data take effect only on the first call.
		/// </summary>
		public static PersistenceSettings GetPersistenceSettings (string encryptPasswordFileSystem, string encryptPasswordPlayerPrefs = "", List<OwnTypeData> ownTypeDatas = null)
		{
			if (PersistenceSettings == null) 
			{
				PersistenceSettings = new PersistenceSettings (GetAnalyticsSettings ().GetAnalytics (), encryptPasswordFileSystem, ownTypeDatas, encryptPasswordPlayerPrefs);
				PersistenceSettings.Init ();	
			}
			return PersistenceSettings;
		}


		private static InputSettings InputSettings = null;
		/// <summary>
		/// Each non-null delegate adds its flag, so passing onTap and onSwipe yields Tap | Swipe,
		/// and passing none yields GestureTypes.None. The flags are recomputed on every call but
		/// are used only when the instance is first created.
		/// </summary>
		public static InputSettings GetInputSettings (
			InputBlockingSettings blockingSettings = null,
			OnTapDelegate onTap = null, 
			OnLongTouchDelegate onLongTouch = null, 
			OnPinchDelegate onPinch = null,
			OnPanDelegate onPan = null,
			OnRotationDelegate onRotation = null,
			OnSwipeDelegate onSwipe = null,
			OnTouchDelegate onTouch = null)
		{
			GestureTypes gestureTypes = GestureTypes.None;
			if (onTap != null) {
				gestureTypes = gestureTypes | GestureTypes.Tap;
			}
			if (onSwipe != null) {
				gestureTypes = gestureTypes | GestureTypes.Swipe;
			}
			if (onRotation != null) {
				gestureTypes = gestureTypes | GestureTypes.Rotation;
			}
			if (onPinch != null) {
				gestureTypes = gestureTypes | GestureTypes.Pinch;
			}
			if (onPan != null) {
				gestureTypes = gestureTypes | GestureTypes.Pan;
			}
			if (onLongTouch != null) {
				gestureTypes = gestureTypes | GestureTypes.LongTouch;
			}
			if (onTouch != null) {
				gestureTypes = gestureTypes | GestureTypes.Touch;
			}

			if (InputSettings == null) 
			{
				InputSettings = new InputSettings (gestureTypes, blockingSettings, onTap, onLongTouch, onPinch, onPan, onRotation, onSwipe, onTouch);
				InputSettings.Init ();	
			}
			return InputSettings;
		}

		static ApplicationConfiguration ApplicationConfiguration = null;
		/// <summary>
		/// Only GetNetworkSettings uses this, to build the network layer.
		/// </summary>
		private static ApplicationConfiguration GetApplicationConfiguration ()
		{
			if (ApplicationConfiguration == null) {
				ApplicationConfiguration = new ApplicationConfiguration("YOUR_APP_ID", "YOUR_APP_SECRET", "YOUR_APP_KEY");
			}
			return ApplicationConfiguration;
		}

		private static LocalisationSettings LocalisationSettings = null;
		/// <summary>
		/// English is passed as the first constructor argument, and the optional current language
		/// is forwarded unchanged, null included.
		/// </summary>
		public static LocalisationSettings GetLocalisationSettings (SystemLanguage? currentLanguage = null)
		{
			if (LocalisationSettings == null) 
			{
				LocalisationSettings = new LocalisationSettings (SystemLanguage.English, currentLanguage);
				LocalisationSettings.Init ();	
			}
			return LocalisationSettings;
		}

		private static JoystickSettings JoystickSettings = null;
		public static JoystickSettings GetJoystickSettings ()
		{
			if (JoystickSettings == null) 
			{
				// The game's joystick subclass is created with only the Unsupported mode.
				JoystickMode supportedJoystickModes = JoystickMode.Unsupported;
				JoystickSettings = new JoystickSettingsMyLake3D (supportedJoystickModes);
				JoystickSettings.Init ();	
			}
			return JoystickSettings;
		}

		private static AnalyticsSettings AnalyticsSettings = null;
		/// <summary>
		/// GetPersistenceSettings and GetBillingSettings also reach this getter, so the analytics
		/// settings exist before either of those objects is built, whatever order the callers use.
		/// </summary>
		public static AnalyticsSettings GetAnalyticsSettings ()
		{
			if (AnalyticsSettings == null) 
			{
				AnalyticsSettings = new AnalyticsSettings ("YOUR_ANALYTICS_TRACKING_ID", true, 15, 5, 100, false, false, 1800); 
				AnalyticsSettings.Init ();	
			}
			return AnalyticsSettings;
		}

		private static NotificationConfiguration NotificationConfiguration = null;
		/// <summary>
		/// Reached only through GetNetworkSettings. The persist callback, finished-state callback
		/// and priority list given on the first call are the ones kept.
		/// </summary>
		private static NotificationConfiguration GetNotificationConfiguration (Action<List<List<string>>> onPersist, Action<NotificationClientState, NotificationFinishedStates> onNotificationEnteredFinishedState, List<NotificationTypes> priorities)
		{
			if (NotificationConfiguration == null) 
			{
				NotificationConfiguration = new NotificationConfiguration (onPersist, onNotificationEnteredFinishedState, priorities, ONE_DAY_IN_SECONDS);
			}
			return NotificationConfiguration;
		}

		private static ExternalSettingsConfiguration ExternalSettingsConfiguration = null;
		/// <summary>
		/// Each key is added once, handed over with the persist callback and the one-day period.
		/// The GP interstitial default becomes "AdMob_AmazonAds_Chartboost_PubNative" and the GP
		/// banner default becomes "AmazonAds_AdMob", which GetIndex later turns into positions 0 to
		/// 3 and 0 to 1.
		/// </summary>
		private static ExternalSettingsConfiguration GetExternalSettingsConfiguration (Action<List<List<string>>> onPersist)
		{
			if (ExternalSettingsConfiguration == null) {
				Dictionary<string, string> defaults = new Dictionary<string, string>();
				defaults.Add(IAPMaxDeliveryAttempts, "100");
				defaults.Add(IAPDeliveryAttemptsInterval, THIRTY_MINUTES_IN_SECONDS_STRING);

				defaults.Add(AdV1ISInitialDelayInSeconds, "120");
				defaults.Add(AdV1ISIntervalInSeconds, "900");
				defaults.Add(NotV1InitialDelayInSeconds, "60");
				defaults.Add(NotV1IntervalInSeconds, "780");

				defaults.Add(IAPVerifyGP, "1");
					
				defaults.Add(AdV1ISGPOrderNums, ExternalSettingsHelper.FromObjects(InterstitialTypes.AdMob, InterstitialTypes.AmazonAds, InterstitialTypes.Chartboost, InterstitialTypes.PubNative));
				defaults.Add(AdV1BaGPOrderNums, ExternalSettingsHelper.FromObjects(BannerTypes.AmazonAds, BannerTypes.AdMob));
				ExternalSettingsConfiguration = new ExternalSettingsConfiguration (defaults, onPersist, ONE_DAY_IN_SECONDS);
			}
			return ExternalSettingsConfiguration;
		}

		private static NetworkSettings NetworkSettings = null;
		/// <summary>
		/// Creates the application, external settings and notification configurations in that order
		/// and wires them into one NetworkSettings, so the callbacks given on the first call are
		/// the ones those configurations keep. The interstitial, banner and billing getters read
		/// external settings through the network this returns, so it must be built before them.
		/// </summary>
		public static NetworkSettings GetNetworkSettings (Action<List<List<string>>> onPersistExternalSettings, Action<List<List<string>>> onPersistNotification, Action<NotificationClientState, NotificationFinishedStates> onNotificationEnteredFinishedState, List<NotificationTypes> priorities)
		{
			if (NetworkSettings == null) 
			{
				// Both flags come from the device's system language and are read once, when the
				// network settings are first built.
				bool isUS = Application.systemLanguage == SystemLanguage.Chinese;
				bool secured = isUS;
				ApplicationConfiguration appConfig = GetApplicationConfiguration ();
				ExternalSettingsConfiguration extSettingsConfig = GetExternalSettingsConfiguration (onPersistExternalSettings);
				NotificationConfiguration notConfig = GetNotificationConfiguration (onPersistNotification, onNotificationEnteredFinishedState, priorities);
				// Own (live) is chosen only when both isUS and secured hold; since they are equal here,
				// the server and the protocol always change together.
				NetworkSettings = new NetworkSettings (appConfig, extSettingsConfig, notConfig, isUS && secured ? Servers.Own : Servers.Test, secured ? Protocols.Https : Protocols.Http);
				NetworkSettings.Init ();	
			}
			return NetworkSettings;
		}

		private static PubNativeSettings PubNativeSettings = null;
		/// <summary>
		/// adCount comes from GetNativeSettings; the reload, recache and retry timings here are
		/// fixed.
		/// </summary>
		private static PubNativeSettings GetPubNativeSettings (int adCount)
		{
			if (PubNativeSettings == null) {
				PubNativeSettings = new PubNativeSettings (appTokenAndroidGP: "YOUR_PUBNATIVE_APP_TOKEN", appTokenIOS: "YOUR_PUBNATIVE_PLACEMENT_ID", adCount: adCount, imageReloadInSeconds: 10, imageReloadTries: 5, recacheAdsInSeconds: 180, invalidateAdsInSeconds: 240, adReloadWhenErrorInSeconds: 10, impressionRetryInSeconds: 5, impressionRetryTries: 5);
			}
			return PubNativeSettings;
		}

		private static InHouseAdsSettings InHouseAdsSettings = null;
		/// <summary>
		/// Asks Manager for in-house ads 1 to 4 and keeps each one that is valid for the store or
		/// is an in-app purchase. Every kept ad gets a callback that opens the purchase window with
		/// false. If no Manager instance exists at the first call, an empty list is cached and
		/// stays empty for the rest of the run.
		/// </summary>
		private static InHouseAdsSettings GetInHouseAdsSettings ()
		{
			if (InHouseAdsSettings == null) {
				if (Manager.HasInstance) {
					InHouseAdInfo adTVOSClean = Manager.Instance.GetInHouseAdInfo(1);
					InHouseAdInfo adNetworkLogMessage = Manager.Instance.GetInHouseAdInfo(2);
					InHouseAdInfo adAquaLinkTV = Manager.Instance.GetInHouseAdInfo(3);
					InHouseAdInfo adMyReef3DBundle = Manager.Instance.GetInHouseAdInfo(4);

					List<InHouseAdsAdSpecification> adSpecifications = new List<InHouseAdsAdSpecification>();
					if (adTVOSClean.IsValidForStore() || adTVOSClean.IsIAP)
						adSpecifications.Add(new InHouseAdsAdSpecification(
							adTVOSClean.Title, 
							adTVOSClean.Description, 
							adTVOSClean.CTA,
							adTVOSClean.Icon,
							adTVOSClean.Interstitial,
							adTVOSClean.Banner,
							adTVOSClean.StoreIDOrLink, 
							adTVOSClean.StoreIDOrUrlScheme,
							adTVOSClean.IsIAP,
							() => {
								Manager.Instance.OpenInAppPurchaseWindow(false);
							}));
					
					if (adNetworkLogMessage.IsValidForStore() || adNetworkLogMessage.IsIAP)
						adSpecifications.Add(new InHouseAdsAdSpecification(
							adNetworkLogMessage.Title, 
							adNetworkLogMessage.Description, 
							adNetworkLogMessage.CTA, 
							adNetworkLogMessage.Icon, 
							adNetworkLogMessage.Interstitial,
							adNetworkLogMessage.Banner,
							adNetworkLogMessage.StoreIDOrLink, 
							adNetworkLogMessage.StoreIDOrUrlScheme,
							adNetworkLogMessage.IsIAP,
							() => {
								Manager.Instance.OpenInAppPurchaseWindow(false);
							}));

					if (adAquaLinkTV.IsValidForStore() || adAquaLinkTV.IsIAP)
						adSpecifications.Add(new InHouseAdsAdSpecification(
							adAquaLinkTV.Title, 
							adAquaLinkTV.Description, 
							adAquaLinkTV.CTA, 
							adAquaLinkTV.Icon, 
							adAquaLinkTV.Interstitial,
							adAquaLinkTV.Banner,
							adAquaLinkTV.StoreIDOrLink, 
							adAquaLinkTV.StoreIDOrUrlScheme,
							adAquaLinkTV.IsIAP,
							() => {
								Manager.Instance.OpenInAppPurchaseWindow(false);
							}));

					if (adMyReef3DBundle.IsValidForStore() || adMyReef3DBundle.IsIAP)
						adSpecifications.Add(new InHouseAdsAdSpecification(
							adMyReef3DBundle.Title, 
							adMyReef3DBundle.Description, 
							adMyReef3DBundle.CTA, 
							adMyReef3DBundle.Icon, 
							adMyReef3DBundle.Interstitial,
							adMyReef3DBundle.Banner,
							adMyReef3DBundle.StoreIDOrLink, 
							adMyReef3DBundle.StoreIDOrUrlScheme,
							adMyReef3DBundle.IsIAP,
							() => {
								Manager.Instance.OpenInAppPurchaseWindow(false);
							}));
					
					InHouseAdsSettings = new InHouseAdsSettings (adSpecifications, true);
				} else {
					InHouseAdsSettings = new InHouseAdsSettings (new List<InHouseAdsAdSpecification>(), true);
				}
			}
			return InHouseAdsSettings;
		}

		private static NativeSettings NativeSettings = null;
		/// <summary>
		/// Combines the native network settings, sized by adCountPubNative (5 by default), with the
		/// in-house ad list. GetInterstitialSettings expects the result as its nativeSettings
		/// argument.
		/// </summary>
		public static NativeSettings GetNativeSettings (int adCountPubNative = 5)
		{
			if (NativeSettings == null) 
			{
				NativeSettings = new NativeSettings (GetPubNativeSettings (adCountPubNative), GetInHouseAdsSettings ());
				NativeSettings.Init ();	
			}
			return NativeSettings;
		}
			
		private static ChartboostSettings ChartboostSettings = null;
		private static ChartboostSettings GetChartboostSettings ()
		{
			if (ChartboostSettings == null) 
			{
				ChartboostSettings = new ChartboostSettings ("YOUR_CHARTBOOST_APP_ID_1", "YOUR_CHARTBOOST_APP_SIGNATURE_1",
					"YOUR_CHARTBOOST_APP_ID_2", "YOUR_CHARTBOOST_APP_SIGNATURE_2",
					"YOUR_CHARTBOOST_APP_ID_3", "YOUR_CHARTBOOST_APP_SIGNATURE_3");
			}
			return ChartboostSettings;
		}

		private static AdMobSettings AdMobSettings = null;
		private static AdMobSettings GetAdMobSettings ()
		{
			if (AdMobSettings == null) 
			{
				string bannerFullAdUnitId = "YOUR_ADMOB_BANNER_AD_UNIT_ID";
				string bannerSmartAdUnitId = "YOUR_ADMOB_BANNER_AD_UNIT_ID";
				string interstitialFullAdUnitId = "YOUR_ADMOB_INTERSTITIAL_AD_UNIT_ID";
				string interstitialVideoAdUnitId = "YOUR_ADMOB_VIDEO_AD_UNIT_ID";
				string interstitialIosVideoAdUnitId = "YOUR_ADMOB_VIDEO_AD_UNIT_ID";
				string interstitialTvosFullAdUnitId = "YOUR_ADMOB_TVOS_INTERSTITIAL_AD_UNIT_ID";

				AdMobSettings = new AdMobSettings (interstitialFullAdUnitId, 
					interstitialVideoAdUnitId, 
					interstitialIosVideoAdUnitId, 
					bannerFullAdUnitId, 
					bannerSmartAdUnitId, 
					bannerSmartAdUnitId); 
			}
			return AdMobSettings;
		}
		
		private static AmazonAdsSettings AmazonAdsSettings = null;
		private static AmazonAdsSettings GetAmazonAdsSettings ()
		{
			if (AmazonAdsSettings == null) 
			{
				AmazonAdsSettings = new AmazonAdsSettings ("YOUR_AMAZON_APP_KEY_1", "YOUR_AMAZON_APP_KEY_1", "YOUR_AMAZON_APP_KEY_2", 30);
                // Logging and test mode both follow the debugging switch of the logging module.
                AmazonAdsSettings.Logging = CalbeVio.Logging.Logging.IsDebugging;
                AmazonAdsSettings.Testing = CalbeVio.Logging.Logging.IsDebugging;
			}
			return AmazonAdsSettings;
		}

		private static IAdSettings IAdSettings = null;
		private static IAdSettings GetIAdSettings ()
		{
			if (IAdSettings == null) 
			{
				IAdSettings = new IAdSettings ();
			}
			return IAdSettings;
		}

		private static InHouseInterstitialAdsSettings InHouseInterstitialAdsSettings = null;
		/// <summary>
		/// The show delegate from the first call is the one kept.
		/// </summary>
		private static InHouseInterstitialAdsSettings GetInHouseInterstitialAdsSettings (CalbeVio.Ads.Interstitial.InHouseAds.OnShowInHouseInterstitialAdDelegate onShow)
		{
			if (InHouseInterstitialAdsSettings == null) 
			{
				InHouseInterstitialAdsSettings = new InHouseInterstitialAdsSettings (onShow);
			}
			return InHouseInterstitialAdsSettings;
		}

		private static PubNativeInterstitialAdsSettings PubNativeInterstitialAdsSettings = null;
		/// <summary>
		/// Reuses the native settings passed in, and only the show delegate from the first call is
		/// kept.
		/// </summary>
		private static PubNativeInterstitialAdsSettings GetPubNativeInterstitialAdsSettings (NativeSettings nativeSettings, CalbeVio.Ads.Interstitial.PubNative.OnShowPubNativeInterstitialAdDelegate onShow)
		{
			if (PubNativeInterstitialAdsSettings == null) 
			{
				PubNativeInterstitialAdsSettings = new PubNativeInterstitialAdsSettings (onShow, nativeSettings);
			}
			return PubNativeInterstitialAdsSettings;
		}
		

		private static MobFoxSettings MobFoxSettings = null;
		private static MobFoxSettings GetMobFoxSettings ()
		{
			if (MobFoxSettings == null) 
			{
				MobFoxSettings = new MobFoxSettings ("YOUR_MOBFOX_INVENTORY_HASH_1", "YOUR_MOBFOX_INVENTORY_HASH_1",
					"YOUR_MOBFOX_INVENTORY_HASH_2", "YOUR_MOBFOX_INVENTORY_HASH_2");
			}
			return MobFoxSettings;
		}

		private static InterstitialSettings InterstitialSettings = null;
		/// <summary>
		/// Requires networkSettings to be built already, since the external settings come from its
		/// network. The priority lambda captures that handler and re-reads the order string each
		/// time it runs, so a changed remote order takes effect without rebuilding these settings.
		/// </summary>
		public static InterstitialSettings GetInterstitialSettings (NetworkSettings networkSettings, NativeSettings nativeSettings, 
			OnInterstitialOpenedDelegate callbackOpened, OnInterstitialClosedDelegate callbackClosed,
			CalbeVio.Ads.Interstitial.InHouseAds.OnShowInHouseInterstitialAdDelegate onShowInHouseInterstitialAd = null,
			CalbeVio.Ads.Interstitial.PubNative.OnShowPubNativeInterstitialAdDelegate onShowPubNativeInterstitialAd = null)
		{
			Func<IList<InterstitialTypes>> computePriorities;
			if (InterstitialSettings == null) 
			{
				ExternalSettingsHandler externalSettings = networkSettings.GetNetwork().ExternalSettingsHandler;

					computePriorities = () => {
						OrderHelper<int, InterstitialTypes> orderHelper = new OrderHelper<int, InterstitialTypes>(-1);
						// A network missing from the remote string gets index -1, the key
						// OrderHelper is told to skip; the first listed network (index 0) stays.
						orderHelper.Add(ExternalSettingsHelper.GetIndex(externalSettings.GetString(AdV1ISGPOrderNums), InterstitialTypes.AdMob), InterstitialTypes.AdMob);
						orderHelper.Add(ExternalSettingsHelper.GetIndex(externalSettings.GetString(AdV1ISGPOrderNums), InterstitialTypes.AmazonAds), InterstitialTypes.AmazonAds);
						orderHelper.Add(ExternalSettingsHelper.GetIndex(externalSettings.GetString(AdV1ISGPOrderNums), InterstitialTypes.Chartboost), InterstitialTypes.Chartboost);
						orderHelper.Add(ExternalSettingsHelper.GetIndex(externalSettings.GetString(AdV1ISGPOrderNums), InterstitialTypes.PubNative), InterstitialTypes.PubNative);
						// In-house gets the fixed key 999 rather than a remote position. Example:
						// with the default string, AdMob, AmazonAds, Chartboost and PubNative get
						// keys 0, 1, 2 and 3. A remote string "Chartboost_AdMob" gives Chartboost
						// 0, AdMob 1, and -1 for the other two.
						orderHelper.Add(999, InterstitialTypes.InHouse);
						IList<InterstitialTypes> priorities = orderHelper.GetSortedItems();

						if (CalbeVio.Logging.Logging.IsDebugging) {
							foreach (var priority in priorities) {
								CalbeVio.Logging.Logging.Info(typeof(SettingsHelper), "computePrioritiesFullscreen: " + priority);
							}
						}

						return priorities;
					};

				// A new list copied from disabledIn is handed over with every network's settings.
				// The in-house and native-backed interstitial settings receive the show delegates
				// and native settings given to this call.
				var disabledIn = new List<InterstitialTypes> { InterstitialTypes.Chartboost, InterstitialTypes.AppLovinNativeTVOS };
				InterstitialSettings = new InterstitialSettings (computePriorities, new List<InterstitialTypes>(disabledIn), GetChartboostSettings (), GetAdMobSettings (), 
					GetAmazonAdsSettings (), GetIAdSettings (), GetMobFoxSettings (), GetInHouseInterstitialAdsSettings (onShowInHouseInterstitialAd), GetPubNativeInterstitialAdsSettings (nativeSettings, onShowPubNativeInterstitialAd), callbackOpened, callbackClosed);
				InterstitialSettings.Init ();	

				// The four timing values are read once, when the interstitial settings are first
				// built, and are copied into Manager only if it exists at that moment. Later
				// remote changes do not reach Manager through this path.
				if (Manager.HasInstance) {
					Manager.Instance.InterstitialInitialSeconds = externalSettings.GetInt(AdV1ISInitialDelayInSeconds);
					Manager.Instance.InterstitialIntervalSeconds = externalSettings.GetInt(AdV1ISIntervalInSeconds);
					Manager.Instance.NotificationInitialSeconds = externalSettings.GetInt(NotV1InitialDelayInSeconds);
					Manager.Instance.NotificationIntervalSeconds = externalSettings.GetInt(NotV1IntervalInSeconds);
				}
			}
			return InterstitialSettings;
		}


		private static InHouseBannerAdsSettings InHouseBannerAdsSettings = null;
		private static InHouseBannerAdsSettings GetInHouseBannerAdsSettings (CalbeVio.Ads.Banner.InHouseAds.OnShowInHouseBannerAdDelegate showBannerAd, CalbeVio.Ads.Banner.InHouseAds.OnCloseInHouseBannerAdDelegate closeBannerAd)
		{
			if (InHouseBannerAdsSettings == null) 
			{
				InHouseBannerAdsSettings = new InHouseBannerAdsSettings (showBannerAd, closeBannerAd, 30);
			}
			return InHouseBannerAdsSettings;
		}

		private static BannerSettings BannerSettings = null;
		/// <summary>
		/// Needs networkSettings already built. Banners come from the two remotely ordered networks
		/// plus in-house, shown at position, which defaults to TopCenter.
		/// </summary>
		public static BannerSettings GetBannerSettings (
			NetworkSettings networkSettings,
			OnBannerOpenedDelegate callbackOpened = null, OnBannerClosedDelegate callbackClosed = null, BannerPosition position = BannerPosition.TopCenter,
			CalbeVio.Ads.Banner.InHouseAds.OnShowInHouseBannerAdDelegate showInHouseBannerAd = null,
			CalbeVio.Ads.Banner.InHouseAds.OnCloseInHouseBannerAdDelegate closeInHouseBannerAd = null)
		{
			Func<IList<BannerTypes>> computePriorities;
			if (BannerSettings == null) 
			{
				ExternalSettingsHandler externalSettings = networkSettings.GetNetwork().ExternalSettingsHandler;

				// Same scheme as interstitials: the lambda is evaluated on every call, a missing
				// network gets -1 and is skipped, and in-house is fixed at 999 so it comes last.
				computePriorities = () => {
					OrderHelper<int, BannerTypes> orderHelper = new OrderHelper<int, BannerTypes>(-1);
					orderHelper.Add(ExternalSettingsHelper.GetIndex(externalSettings.GetString(AdV1BaGPOrderNums), BannerTypes.AmazonAds), BannerTypes.AmazonAds);
					orderHelper.Add(ExternalSettingsHelper.GetIndex(externalSettings.GetString(AdV1BaGPOrderNums), BannerTypes.AdMob), BannerTypes.AdMob);
					orderHelper.Add(999, BannerTypes.InHouse);
					IList<BannerTypes> priorities = orderHelper.GetSortedItems();

					if (CalbeVio.Logging.Logging.IsDebugging) {
						foreach (var priority in priorities) {
							CalbeVio.Logging.Logging.Info(typeof(SettingsHelper), "computePrioritiesBanner: " + priority);
						}
					}

					return priorities;
				};

				BannerSettings = new BannerSettings (computePriorities, GetAdMobSettings (), GetAmazonAdsSettings (), 
					GetIAdSettings (), GetMobFoxSettings (), GetInHouseBannerAdsSettings (showInHouseBannerAd, closeInHouseBannerAd), callbackOpened, callbackClosed, position);
				BannerSettings.Init ();	
			}
			return BannerSettings;
		}

		private static BillingSettings BillingSettings = null;

		/// <summary>
		/// Reads the GP verification key, whose local default is "1".
		/// </summary>
		private static bool GetIAPVerify (ExternalSettingsHandler externalSettings)
		{
			return externalSettings.GetBool(IAPVerifyGP);
		}

		private static int GetIAPMaxDeliveryAttempts (ExternalSettingsHandler externalSettings)
		{
			return externalSettings.GetInt(IAPMaxDeliveryAttempts);
		}

		private static int GetIAPDeliveryAttemptsInterval (ExternalSettingsHandler externalSettings)
		{
			return externalSettings.GetInt(IAPDeliveryAttemptsInterval);
		}

		/// <summary>
		/// Wraps the network, the analytics and the per-store settings into one BillingSettings.
		/// The three lambdas look up the external settings again each time they run, so delivery
		/// attempts, the retry interval and verification follow the latest remote values.
		/// </summary>
		public static BillingSettings GetBillingSettings (NetworkSettings networkSettings, List<ItemDefinition> itemDefinitions, Dictionary<string, string> googlePlayMapping, Dictionary<string, string> amazonMapping, Dictionary<string, string> iOSMapping, BillingByOtherAppSettings billingByOtherAppSettings, Action<bool> onInitialized, Action<Item> onSucceeded, Action<Item, string> onSucceededButPotentiallyCracked, Action<Item> onCancelled, Action<Item> onFailed, Action<Item> onRefunded, Action<bool> onRestored, Action<Item, string, bool> onError, Action<List<List<string>>> onPersist)
		{
			if (BillingSettings == null) 
			{
				BillingSettings = new BillingSettings (itemDefinitions, 
					networkSettings.GetNetwork(),
					GetAnalyticsSettings().GetAnalytics(),
					true,
					true,
					() => {
						return GetIAPMaxDeliveryAttempts(networkSettings.GetNetwork().GetExternalSettings());
					},
					() => {
						return GetIAPDeliveryAttemptsInterval(networkSettings.GetNetwork().GetExternalSettings());
					},
					() => {
						return GetIAPVerify(networkSettings.GetNetwork().ExternalSettingsHandler);
					},
					new GooglePlayBillingSettings (GOOGLEPLAY_KEY, googlePlayMapping), 
					new AmazonBillingSettings (amazonMapping), 
					new IOSBillingSettings (PACKAGE_IOS_BILLING, iOSMapping),
					billingByOtherAppSettings,
					onInitialized, onSucceeded, onSucceededButPotentiallyCracked, onCancelled, onFailed, onRefunded, onRestored, onError, onPersist);

				// Init is not called directly here but is queued on ThreadingHandler's main thread
				// with a 1f argument, so the returned object may not be initialised when this
				// method returns.
				Singleton<ThreadingHandler>.Instance.QueueOnMainThread (() => {
					BillingSettings.Init ();	
				}, 1f);
			}
			return BillingSettings;
		}

		private static RatingSettings RatingSettings = null;
		public static RatingSettings GetRatingSettings ()
		{
			if (RatingSettings == null) 
			{
				// Combines the store package names and app identifiers declared at the top of the
				// class.
				RatingSettings = new RatingSettings (PACKAGE_GP, PACKAGE_AMAZON, APPID_IOS, RATING_TVOS, 10); 
				RatingSettings.Init ();	
			}
			return RatingSettings;
		}
	}
}
