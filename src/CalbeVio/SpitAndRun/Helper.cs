/*
 * Builds one instance of each settings object that the game's services need, caches it, and hands
 * it out through static getters. These cover network, analytics, persistence, input, banner,
 * interstitial, reward, video, survey, native and offerwall ads, billing, social, expansion files,
 * localisation, local notifications, rating and support. Each getter follows the same pattern: on
 * its first call it builds the object from fixed values and the caller's callbacks, usually runs
 * Init, and stores it in a static field; later calls return that stored object and ignore their
 * arguments. The interstitial, survey, video, offerwall and billing getters read ordering numbers
 * and purchase limits through the network's external settings handler, so the network settings
 * must be built first and passed in. Two rotation helpers at the end step through interstitial and
 * video providers in a fixed cycle and return the first one that has an ad ready.
 */
using System;
using System.Collections.Generic;
using CalbeVio.Ads.Banner;
using CalbeVio.Ads.Banner.InHouseAds;
using CalbeVio.Ads.Interstitial;
using CalbeVio.Ads.Interstitial.InHouseAds;
using CalbeVio.Ads.Interstitial.PubNative;
using CalbeVio.Ads.Multipurpose.AdMob;
using CalbeVio.Ads.Multipurpose.AmazonAds;
using CalbeVio.Ads.Multipurpose.Chartboost;
using CalbeVio.Ads.Multipurpose.IAd;
using CalbeVio.Ads.Multipurpose.MobFox;
using CalbeVio.Ads.Native;
using CalbeVio.Ads.Native.InHouseAds;
using CalbeVio.Ads.Native.PubNative;
using CalbeVio.Ads.Offerwall;
using CalbeVio.Ads.Offerwall.Fyber;
using CalbeVio.Ads.Offerwall.Tapjoy;
using CalbeVio.Ads.Rewards;
using CalbeVio.Ads.Rewards.Kiip;
using CalbeVio.Ads.Survey;
using CalbeVio.Ads.Survey.Pollfish;
using CalbeVio.Ads.Video;
using CalbeVio.Ads.Video.AdColony;
using CalbeVio.Ads.Video.UnityAds;
using CalbeVio.Analytics;
using CalbeVio.Billing;
using CalbeVio.ExpansionFiles;
using CalbeVio.Infrastructure;
using CalbeVio.Input;
using CalbeVio.Localisation;
using CalbeVio.LocalNotification;
using CalbeVio.Logging;
using CalbeVio.Network;
using CalbeVio.Network.Notification;
using CalbeVio.Persistence;
using CalbeVio.Persistence.OwnType;
using CalbeVio.Rating;
using CalbeVio.Singleton;
using CalbeVio.Social;
using CalbeVio.Social.EditorDummy;
using CalbeVio.Social.Facebook;
using CalbeVio.Social.GameCenter;
using CalbeVio.Social.GameCircle;
using CalbeVio.Social.GooglePlayGames;
using CalbeVio.Support;
using CalbeVio.Threading;
using UnityEngine;

namespace CalbeVio.SpitAndRun
{
    /// <summary>
    /// All members are static and the class is used without instances, so every cached settings
    /// object lives in a static field for as long as the class is loaded. Nothing here clears those
    /// fields, so whatever the first call to a getter receives stays in force for the rest of the
    /// run.
    /// </summary>
    public class Helper
    {
        #region Member Variables

        #region Public

        // --- CONSTS ---

        private const string GOOGLEPLAY_KEY = "YOUR_GOOGLE_PLAY_LICENSE_KEY";

        /// <summary>
        /// Passed as the third constructor argument of the external settings configuration; no
        /// other code in this class reads it.
        /// </summary>
        private const int ONE_DAY = 230400;
        /// <summary>
        /// Default for the delivery-attempt interval. BillingSettings reads that value as
        /// validationIntervalInSeconds, so 1800 means 1800 seconds between attempts. It is a string
        /// because the external settings defaults map keys to strings.
        /// </summary>
        private const string THIRTY_MINUTES_STRING = "1800";
        /// <summary>
        /// Identifier handed to RatingSettings together with the two Android package names below.
        /// </summary>
        private const string ID_IOS = "YOUR_IOS_APP_ID";
        /// <summary>
        /// Passed both to the iOS billing settings and, through PACKAGE_GOOGLE and PACKAGE_AMAZON's
        /// neighbour constants, sits alongside the store identifiers used for rating.
        /// </summary>
        private const string PACKAGE_IOS = "com.calbevio.spitNRun";
        /// <summary>
        /// Handed to RatingSettings as the Google Play package name; PACKAGE_AMAZON below fills the
        /// Amazon slot.
        /// </summary>
        private const string PACKAGE_GOOGLE = "com.calbevio.spitandrun.android.googleplay";
        private const string PACKAGE_AMAZON = "com.calbevio.spitandrun.android.amazon";

        // --- IAP ---

        private const string IAPMaxDeliveryAttempts = "IAPV1MaxDeliveryAttempts";
        /// <summary>
        /// Together with IAPMaxDeliveryAttempts above, this names a remote setting read through the
        /// external settings handler. Both keys get local defaults in
        /// GetExternalSettingsConfiguration: 100 attempts and 1800 seconds.
        /// </summary>
        private const string IAPDeliveryAttemptsInterval = "IAPV1DeliveryAttemptsInterval";

        private const string IAPVerifyIOS = "IAPV1VerifyIOS";

        // --- IA ---

        private const string AdV1ISIOSChartboostOrderNum = "AdV1ISIOSChartboostOrderNum";
        private const string AdV1ISIOSAdMobOrderNum = "AdV1ISIOSAdMobOrderNum";
        private const string AdV1ISIOSAmazonOrderNum = "AdV1ISIOSAmazonOrderNum";
        private const string AdV1ISIOSIAdOrderNum = "AdV1ISIOSIAdOrderNum";

        // --- VID ---

        private const string AdV1VidIOSChartboostOrderNum = "AdV1VidIOSChartboostOrderNum";
        private const string AdV1VidIOSUnityOrderNum = "AdV1VidIOSUnityOrderNum";
        private const string AdV1VidIOSAdColonyOrderNum = "AdV1VidIOSAdColonyOrderNum";

        // --- SUR ---

        private const string AdV1SVIOSPollfishOrderNum = "AdV1SVIOSPollfishOrderNum";

        // --- OW ---

        private const string AdV1OWIOSTapjoyOrderNum = "AdV1OWIOSTapjoyOrderNum";

        private const string IAPVerifyAmazon = "IAPV1VerifyAmazon";

        // --- IA ---

        private const string AdV1ISAmazonChartboostOrderNum = "AdV1ISAmazonChartboostOrderNum";
        private const string AdV1ISAmazonAmazonOrderNum = "AdV1ISAmazonAmazonOrderNum";

        // --- VID ---

        private const string AdV1VidAmazonChartboostOrderNum = "AdV1VidAmazonChartboostOrderNum";
        private const string AdV1VidAmazonUnityOrderNum = "AdV1VidAmazonUnityOrderNum";
        private const string AdV1VidAmazonAdColonyOrderNum = "AdV1VidAmazonAdColonyOrderNum";

        // --- SUR ---

        private const string AdV1SVAmazonPollfishOrderNum = "AdV1SVAmazonPollfishOrderNum";

        // --- OW ---

        private const string AdV1OWAmazonTapjoyOrderNum = "AdV1OWAmazonTapjoyOrderNum";

        // --- IAP ---

        private const string IAPVerifyGP = "IAPV1VerifyGP";

        // --- IA ---

        private const string AdV1ISGPChartboostOrderNum = "AdV1ISGPChartboostOrderNum";
        /// <summary>
        /// These Google Play interstitial order keys, with the Chartboost key above them, have
        /// defaults of AdMob 1, Chartboost 2 and Amazon 3. The interstitial priority lambda reads
        /// them each time it runs.
        /// </summary>
        private const string AdV1ISGPAdMobOrderNum = "AdV1ISGPAdMobOrderNum";
        private const string AdV1ISGPAmazonOrderNum = "AdV1ISGPAmazonOrderNum";

        // --- VID ---

        private const string AdV1VidGPChartboostOrderNum = "AdV1VidGPChartboostOrderNum";
        /// <summary>
        /// These Google Play video order keys, with the Chartboost key above them, have defaults of
        /// Chartboost 1, Unity 2 and AdColony 3. The video priority lambda reads them each time it
        /// runs.
        /// </summary>
        private const string AdV1VidGPUnityOrderNum = "AdV1VidGPUnityOrderNum";
        private const string AdV1VidGPAdColonyOrderNum = "AdV1VidGPAdColonyOrderNum";

        // --- SUR ---

        private const string AdV1SVGPPollfishOrderNum = "AdV1SVGPPollfishOrderNum";

        // --- OW ---

        private const string AdV1OWGPTapjoyOrderNum = "AdV1OWGPTapjoyOrderNum";

        /// <summary>
        /// Each field from here down caches the one instance its getter builds. Null means the
        /// object has not been built yet, and the getter checks exactly that before constructing.
        /// </summary>
        private static NotificationConfiguration NotificationConfiguration;
        private static ExternalSettingsConfiguration ExternalSettingsConfiguration;
        private static ApplicationConfiguration ApplicationConfiguration;
        private static AnalyticsSettings AnalyticsSettings;
        private static NetworkSettings NetworkSettings;
        private static PersistenceSettings PersistenceSettings;
        private static InputSettings InputSettings;
        private static ChartboostSettings ChartboostSettings;
        private static AdMobSettings AdMobSettings;
        private static AmazonAdsSettings AmazonAdsSettings;
        private static IAdSettings IAdSettings;
        private static MobFoxSettings MobFoxSettings;
        private static KiipSettings KiipSettings;
        private static InHouseBannerAdsSettings InHouseBannerAdsSettings;
        private static InHouseInterstitialAdsSettings InHouseInterstitialAdsSettings;
        private static PubNativeInterstitialAdsSettings PubNativeInterstitialAdsSettings;
        private static InterstitialSettings InterstitialSettings;
        private static BannerSettings BannerSettings;
        private static RewardsSettings RewardsSettings;
        private static BillingSettings BillingSettings;
        private static PollfishSettings PollfishSettings;
        private static SurveySettings SurveySettings;
        private static AdColonySettings AdColonySettings;
        private static UnityAdsSettings UnityAdsSettings;
        private static VideoSettings VideoSettings;
        private static TapjoySettings TapjoySettings;
        private static PubNativeSettings PubNativeSettings;
        private static InHouseAdsSettings InHouseAdsSettings;
        private static NativeSettings NativeSettings;
        private static FyberSettings FyberSettings;
        private static OfferwallSettings OfferwallSettings;
        private static GameCenterSettings GameCenterSettings;
        private static GameCircleSettings GameCircleSettings;
        private static GooglePlayGamesSettings GooglePlayGamesSettings;
        private static FacebookSettings FacebookSettings;
        private static EditorSocialSettings EditorSocialSettings;
        private static SocialSettings SocialSettings;
        private static ExpansionFilesSettings ExpansionFilesSettings;
        private static LocalisationSettings LocalisationSettings;
        private static LocalNotificationSettings LocalNotificationSettings;
        private static RatingSettings RatingSettings;
        private static SupportSettings SupportSettings;

        // --- Pseudo-Random ---

        private static VideoTypes NextRandomVideoType;

        /// <summary>
        /// Where GetNextRandomInterstitial begins its next search; it starts at AdMob.
        /// NextRandomVideoType above has no initialiser, so it starts at the enum's default value.
        /// </summary>
        private static InterstitialTypes NextRandomInterstitialType = InterstitialTypes.AdMob;

        // --- Lambdas ---

        private static Func<IList<BannerTypes>> ComputePriorities;
        private static Func<IList<RewardTypes>> ComputePrioritiesReward;
        private static Action InitBilling;
        private static Action InitSocial;

        #endregion

        #endregion

        #region View Methods

        #region Public

        /// <summary>
        /// Reads the Google Play verification key IAPVerifyGP through GetBool; its local default is
        /// "1". Billing calls this through a lambda, so the flag is looked up again on every use
        /// instead of being fixed when billing is built.
        /// </summary>
        public static bool GetIAPVerify(ExternalSettingsHandler externalSettings)
        {
            return externalSettings.GetBool(IAPVerifyGP);
        }

        /// <summary>
        /// Maximum number of purchase validation attempts, read through GetInt; it is 100 unless
        /// the remote settings supply another value. Billing reads it lazily through a lambda.
        /// </summary>
        public static int GetIAPMaxDeliveryAttempts(ExternalSettingsHandler externalSettings)
        {
            return externalSettings.GetInt(IAPMaxDeliveryAttempts);
        }

        /// <summary>
        /// Seconds between purchase validation attempts, read through GetInt; the local default is
        /// 1800, taken from THIRTY_MINUTES_STRING.
        /// </summary>
        public static int GetIAPDeliveryAttemptsInterval(ExternalSettingsHandler externalSettings)
        {
            return externalSettings.GetInt(IAPDeliveryAttemptsInterval);
        }

        /// <summary>
        /// Used only by GetNetworkSettings. The callbacks and priorities given on the first call
        /// are kept; later calls return that instance even if they pass different ones.
        /// </summary>
        private static NotificationConfiguration GetNotificationConfiguration(
            Action<List<List<string>>> onPersist,
            Action<NotificationClientState, NotificationFinishedStates> onNotificationEnteredFinishedState,
            List<NotificationTypes> priorities
        )
        {
            if (NotificationConfiguration == null)
            {
                // The last argument is 60 * 60 * 24 = 86400.
                NotificationConfiguration = new NotificationConfiguration(
                    onPersist,
                    onNotificationEnteredFinishedState,
                    priorities,
                    60 * 60 * 24);
            }
            return NotificationConfiguration;
        }

        /// <summary>
        /// Creates the external settings configuration with a local default for every key this
        /// class reads through GetInt or GetBool. That covers the three purchase keys and the eight
        /// Google Play order keys, so each lookup made by the getters has a value in this
        /// configuration.
        /// </summary>
        private static ExternalSettingsConfiguration GetExternalSettingsConfiguration(Action<List<List<string>>> onPersist)
        {
            if (ExternalSettingsConfiguration == null)
            {
                // Every value is a string, even for numbers and flags: "1" for IAPVerifyGP is read
                // back through GetBool, and the rest through GetInt. A new key read by a priority
                // lambda needs an entry here too if it is to have a local default.
                var defaultParameters = new Dictionary<string, string>
                {
                    {IAPMaxDeliveryAttempts, "100"},
                    {IAPDeliveryAttemptsInterval, THIRTY_MINUTES_STRING},
                    {IAPVerifyGP, "1"},
                    {AdV1ISGPChartboostOrderNum, "2"},
                    {AdV1ISGPAdMobOrderNum, "1"},
                    {AdV1ISGPAmazonOrderNum, "3"},
                    {AdV1VidGPChartboostOrderNum, "1"},
                    {AdV1VidGPUnityOrderNum, "2"},
                    {AdV1VidGPAdColonyOrderNum, "3"},
                    {AdV1SVGPPollfishOrderNum, "1"},
                    {AdV1OWGPTapjoyOrderNum, "1"}
                };

                ExternalSettingsConfiguration = new ExternalSettingsConfiguration(
                    defaultParameters,
                    onPersist,
                    ONE_DAY
                    );
            }
            return ExternalSettingsConfiguration;
        }

        /// <summary>
        /// Built once and consumed only by GetNetworkSettings as the first NetworkSettings
        /// argument.
        /// </summary>
        private static ApplicationConfiguration GetApplicationConfiguration()
        {
            if (ApplicationConfiguration == null)
            {
                ApplicationConfiguration = new ApplicationConfiguration(
                    "spitrun",
                    "YOUR_APPLICATION_KEY",
                    "YOUR_APPLICATION_SECRET");
            }
            return ApplicationConfiguration;
        }

        /// <summary>
        /// Public, and also called from GetPersistenceSettings, GetBillingSettings and
        /// GetExpansionFilesSettings. Whichever of these runs first creates analytics with these
        /// fixed arguments and runs Init, so the other callers always share that one initialised
        /// instance.
        /// </summary>
        public static AnalyticsSettings GetAnalyticsSettings()
        {
            if (AnalyticsSettings == null)
            {
                // The final argument is 60 * 30 = 1800.
                AnalyticsSettings = new AnalyticsSettings(
                   "YOUR_ANALYTICS_TRACKING_ID",
                   true,
                   15,
                   5,
                   100,
                   false,
                   false,
					60 * 30);
                AnalyticsSettings.Init();
            }


            return AnalyticsSettings;
        }

        /// <summary>
        /// On the first call it assembles the application, external settings and notification
        /// configurations, picks a server and protocol, builds NetworkSettings and runs Init. The
        /// persistence callbacks, the finished-state callback and the priorities matter only on
        /// that call.
        /// </summary>
        public static NetworkSettings GetNetworkSettings(
            Action<List<List<string>>> onPersistExternalSettings,
            Action<List<List<string>>> onPersistNotification,
            Action<NotificationClientState, NotificationFinishedStates> onNotificationEnteredFinishedState,
            List<NotificationTypes> priorities
            )
        {
            if (NetworkSettings == null)
            {
                // Read once at creation. A Chinese system language selects Servers.Own with
                // Protocols.Http; any other language selects Servers.Google with Protocols.Https.
                // A later language change does not affect the cached instance.
                bool isChinese = (Application.systemLanguage == SystemLanguage.Chinese);
                var application = GetApplicationConfiguration();
                var externalSettings = GetExternalSettingsConfiguration(onPersistExternalSettings);
                // The application and external settings configurations are fetched first, and this
                // notification configuration last; all three must exist before NetworkSettings is
                // constructed from them.
                var notification = GetNotificationConfiguration(onPersistNotification, onNotificationEnteredFinishedState, priorities);

                NetworkSettings = new NetworkSettings(
                    application,
                    externalSettings,
                    notification,
                    isChinese? Servers.Own : Servers.Google,
                    isChinese? Protocols.Http : Protocols.Https
                    );
                // Init runs only once, right after construction. Later calls skip it because the
                // field is no longer null.
                NetworkSettings.Init();
            }
            return NetworkSettings;
        }

        public static PersistenceSettings GetPersistenceSettings(
            string passwordFileSystem,
            List<OwnTypeData> ownTypes = null
            )
        {

            if (PersistenceSettings == null)
            {
                // Analytics is fetched first, and built and initialised if no other getter has
                // done so yet, because PersistenceSettings takes the analytics object in its
                // constructor.
                var analytics = GetAnalyticsSettings().GetAnalytics();

                // passwordFileSystem and ownTypes count only on the first call. ownTypes defaults
                // to null, and the fourth argument is always string.Empty.
                PersistenceSettings = new PersistenceSettings(analytics, passwordFileSystem, ownTypes, string.Empty);
                PersistenceSettings.Init();
            }
            return PersistenceSettings;
        }

        public static InputSettings GetInputSettings(
            InputBlockingSettings blockingSettings = null,
            OnTapDelegate onTap = null,
            OnLongTouchDelegate onLongTouch = null,
            OnPinchDelegate onPinch = null,
            OnPanDelegate onPan = null,
            OnRotationDelegate onRotation = null,
            OnSwipeDelegate onSwipe = null,
            OnTouchDelegate onTouch = null
        )
        {
            // Builds a flag set with one bit for each handler that is not null. For example,
            // passing only onTap and onSwipe yields Tap | Swipe; passing no handlers leaves it as
            // None.
            var types = GestureTypes.None;

            if (onTap != null)
                types |= GestureTypes.Tap;

            if (onSwipe != null)
                types |= GestureTypes.Swipe;

            if (onRotation != null)
                types |= GestureTypes.Rotation;

            if (onPinch != null)
                types |= GestureTypes.Pinch;

            if (onPan != null)
                types |= GestureTypes.Pan;

            if (onLongTouch != null)
                types |= GestureTypes.LongTouch;

            if (onTouch != null)
                types |= GestureTypes.Touch;

            // The flags are worked out on every call but used only when the instance is first
            // created. A later call with other handlers gets back the original instance, with its
            // original handlers and gesture flags.
            if (InputSettings == null)
            {
                InputSettings = new InputSettings(
                    types,
                    blockingSettings,
                    onTap,
                    onLongTouch,
                    onPinch,
                    onPan,
                    onRotation,
                    onSwipe,
                    onTouch);
                // Init runs once, right after the first construction.
                InputSettings.Init();
            }
            return InputSettings;
        }

        /// <summary>
        /// Shared by the interstitial and video settings, so both receive the same
        /// ChartboostSettings object.
        /// </summary>
        private static ChartboostSettings GetChartboostSettings()
        {
            if (ChartboostSettings == null)
            {
                ChartboostSettings = new ChartboostSettings(
                    "YOUR_CHARTBOOST_APP_ID_1",
                    "YOUR_CHARTBOOST_APP_SIGNATURE_1",
                    "YOUR_CHARTBOOST_APP_ID_2",
                    "YOUR_CHARTBOOST_APP_SIGNATURE_2",
                    "YOUR_CHARTBOOST_APP_ID_3",
                    "YOUR_CHARTBOOST_APP_SIGNATURE_3");
            }
            return ChartboostSettings;
        }

        /// <summary>
        /// Shared by the interstitial and banner settings; both are given this same AdMob instance.
        /// </summary>
        private static AdMobSettings GetAdMobSettings()
        {
            if (AdMobSettings == null)
            {
                AdMobSettings = new AdMobSettings(
                    "YOUR_ADMOB_AD_UNIT_ID_1",
                    "YOUR_ADMOB_AD_UNIT_ID_2",
                    "YOUR_ADMOB_AD_UNIT_ID_3",
                    "YOUR_ADMOB_AD_UNIT_ID_4",
                    "YOUR_ADMOB_AD_UNIT_ID_4",
                    "YOUR_ADMOB_AD_UNIT_ID_5"
                    );
            }
            return AdMobSettings;
        }

        /// <summary>
        /// Shared by the interstitial and banner settings. Logging and Testing are set only here,
        /// when the object is first built.
        /// </summary>
        private static AmazonAdsSettings GetAmazonAdsSettings()
        {
            if (AmazonAdsSettings == null)
            {
                AmazonAdsSettings = new AmazonAdsSettings(
                    "YOUR_AMAZON_APP_KEY_1",
                    "YOUR_AMAZON_APP_KEY_1",
                    "YOUR_AMAZON_APP_KEY_2",
                    30);

                // Both the SDK logging flag and the test flag follow Logging.IsDebugging as it
                // stands at creation time; a later change to that flag does not update this
                // object.
                AmazonAdsSettings.Logging = Logging.Logging.IsDebugging;
                AmazonAdsSettings.Testing = Logging.Logging.IsDebugging;
            }
            return AmazonAdsSettings;
        }

        /// <summary>
        /// Takes no configuration and is shared by the banner and interstitial settings.
        /// </summary>
        private static IAdSettings GetIAdSettings()
        {
            if (IAdSettings == null)
            {
                IAdSettings = new IAdSettings();
            }
            return IAdSettings;
        }

        /// <summary>
        /// Shared by the banner and interstitial settings.
        /// </summary>
        private static MobFoxSettings GetMobFoxSettings()
        {
            if (MobFoxSettings == null)
            {
                MobFoxSettings = new MobFoxSettings(
                   "YOUR_MOBFOX_PUBLISHER_ID",
                    "YOUR_MOBFOX_PUBLISHER_ID",
                    "YOUR_MOBFOX_PUBLISHER_ID",
                    "YOUR_MOBFOX_PUBLISHER_ID");
            }
            return MobFoxSettings;
        }

        /// <summary>
        /// mappingRewardKeys comes from GetRewardsSettings, where it defaults to null, and is kept
        /// only from the first call.
        /// </summary>
        private static KiipSettings GetKiipSettings(IDictionary<string, string> mappingRewardKeys)
        {
            if (KiipSettings == null)
            {
                KiipSettings = new KiipSettings(
                    "YOUR_KIIP_APP_KEY_1",
                    "YOUR_KIIP_APP_SECRET_1",
                    "YOUR_KIIP_APP_KEY_2",
                    "YOUR_KIIP_APP_SECRET_2",
                    mappingRewardKeys
                );
            }
            return KiipSettings;
        }

        /// <summary>
        /// Takes the show and close callbacks passed to GetBannerSettings; both may be null there
        /// by default. Only the first call's callbacks are stored.
        /// </summary>
        private static InHouseBannerAdsSettings GetInHouseBannerAdsSettings(
            OnShowInHouseBannerAdDelegate showBannerAd,
            OnCloseInHouseBannerAdDelegate closeBannerAd
        )
        {
            if (InHouseBannerAdsSettings == null)
            {
                InHouseBannerAdsSettings = new InHouseBannerAdsSettings(
                    showBannerAd,
                    closeBannerAd,
                   30);
            }
            return InHouseBannerAdsSettings;
        }

        /// <summary>
        /// Receives onShow from GetInterstitialSettings, where it defaults to null. The object is
        /// built regardless of whether the callback is set.
        /// </summary>
        private static InHouseInterstitialAdsSettings GetInHouseInterstitialAdsSettings(
            OnShowInHouseInterstitialAdDelegate onShow
            )
        {
            if (InHouseInterstitialAdsSettings == null)
            {
                InHouseInterstitialAdsSettings = new InHouseInterstitialAdsSettings(
                    onShow
                   );
            }
            return InHouseInterstitialAdsSettings;
        }

        /// <summary>
        /// Reuses the native settings instance given to GetInterstitialSettings, so the PubNative
        /// interstitial and native ads share one configuration.
        /// </summary>
        private static PubNativeInterstitialAdsSettings GetPubNativeInterstitialAdsSettings(
            NativeSettings nativeSettings,
            OnShowPubNativeInterstitialAdDelegate onShow
        )
        {
            if (PubNativeInterstitialAdsSettings == null)
            {
                PubNativeInterstitialAdsSettings = new PubNativeInterstitialAdsSettings(
                   onShow,
                   nativeSettings
                   );
            }
            return PubNativeInterstitialAdsSettings;
        }

        public static InterstitialSettings GetInterstitialSettings(
            NetworkSettings networkSettings,
            NativeSettings nativeSettings,
            OnInterstitialOpenedDelegate callbackOpened,
            OnInterstitialClosedDelegate callbackClosed,
            OnShowInHouseInterstitialAdDelegate onShowInHouseInterstitialAd = null,
            OnShowPubNativeInterstitialAdDelegate onShowPubNativeInterstitialAd = null
        )
        {
            if (InterstitialSettings == null)
            {
                
                // The handler is captured once here. The lambda below reads the order numbers from
                // it every time it runs, so changed remote values take effect on the next priority
                // computation without the settings being rebuilt.
                var externalSettings = networkSettings.GetNetwork().ExternalSettingsHandler;
                Func<IList<InterstitialTypes>> computePrioritiesFullscreen = () =>
                {
                    var orderHelper = new OrderHelper<int, InterstitialTypes>();
                    orderHelper.Add(externalSettings.GetInt(AdV1ISGPAdMobOrderNum), InterstitialTypes.AdMob);
                    orderHelper.Add(externalSettings.GetInt(AdV1ISGPAmazonOrderNum), InterstitialTypes.AmazonAds);
                    orderHelper.Add(externalSettings.GetInt(AdV1ISGPChartboostOrderNum), InterstitialTypes.Chartboost);
                    // InHouse gets the fixed key 1000 - 1 = 999 instead of a remote one, which
                    // sets it apart from the remote keys whose defaults run 1 to 3. With the
                    // defaults the keys are AdMob 1, Chartboost 2, Amazon 3 and InHouse 999, and
                    // GetSortedItems orders the types by these keys.
                    orderHelper.Add(1000-1, InterstitialTypes.InHouse);
                    var sorted = orderHelper.GetSortedItems();

                    // The sorted list is logged entry by entry only while debugging; the returned
                    // list is the same either way.
                    if (Logging.Logging.IsDebugging)
                    {
                        foreach (var sortedItem in sorted)
                        {
                            Logging.Logging.Info(typeof(Helper), "computePrioritiesFullscreen: " + sortedItem);
                        }
                    }
                    
                    return sorted;
                };

                // Every network's settings object is created here if no earlier getter built it,
                // including the in-house and PubNative ones, even when their show callbacks are
                // null. The shared Chartboost, AdMob, Amazon, IAd and MobFox objects are the same
                // ones banners and video use.
                InterstitialSettings = new InterstitialSettings(
                    computePrioritiesFullscreen,
                    new List<InterstitialTypes>{ InterstitialTypes.Chartboost },
                    GetChartboostSettings(),
                    GetAdMobSettings(),
                    GetAmazonAdsSettings(),
                    GetIAdSettings(),
                    GetMobFoxSettings(),
                    GetInHouseInterstitialAdsSettings(
                        onShowInHouseInterstitialAd),
                    GetPubNativeInterstitialAdsSettings(
                        nativeSettings,
                        onShowPubNativeInterstitialAd),
                    callbackOpened,
                    callbackClosed);
                // Init runs after every dependency exists, and only on the first call.
                InterstitialSettings.Init();
            }
            return InterstitialSettings;
        }

        public static BannerSettings GetBannerSettings(
            NetworkSettings networkSettings,
            OnBannerOpenedDelegate callbackOpened = null,
            OnBannerClosedDelegate callbackClosed = null,
            BannerPosition position = BannerPosition.TopCenter,
            OnShowInHouseBannerAdDelegate showInHouseBannerAd = null,
            OnCloseInHouseBannerAdDelegate closeInHouseBannerAd = null)
        {
            if (BannerSettings == null)
            {
                // Unlike the interstitial, survey, video and offerwall lambdas, the banner
                // priorities use fixed keys: MobFox 1, AdMob 2, Amazon 3 and InHouse 999. No
                // remote setting changes this order.
                if (ComputePriorities == null)
                {
                    ComputePriorities = () => {
                        var orderHelper = new OrderHelper<int, BannerTypes>();
                        orderHelper.Add(1, BannerTypes.MobFox);
                        orderHelper.Add(2, BannerTypes.AdMob);
                        orderHelper.Add(3, BannerTypes.AmazonAds);
                        orderHelper.Add(1000 - 1, BannerTypes.InHouse);
                        IList<BannerTypes> items = orderHelper.GetSortedItems();

                        if (Logging.Logging.IsDebugging)
                        {
                            foreach (BannerTypes _bannerType in items)
                            {
                                Logging.Logging.Info(typeof (Helper), "computePrioritiesBanner: " + _bannerType);
                            }
                        }

                        return items;
                    };
                }

                // The cached lambda is handed to BannerSettings, which can run it as often as it
                // needs.
                var prioritiesBanner = ComputePriorities;

                // position defaults to BannerPosition.TopCenter; it and both callbacks are stored
                // only from the first call.
                BannerSettings = new BannerSettings(
                    prioritiesBanner,
                    GetAdMobSettings(),
                    GetAmazonAdsSettings(),
                    GetIAdSettings(),
                    GetMobFoxSettings(),
                    GetInHouseBannerAdsSettings(
                        showInHouseBannerAd,
                        closeInHouseBannerAd),
                    callbackOpened: callbackOpened,
                    callbackClosed: callbackClosed,
                    position: position
                    );
                BannerSettings.Init();
            }
            return BannerSettings;
        }

        public static RewardsSettings GetRewardsSettings(
            NetworkSettings networkSettings,
            OnRewardFinishedDelegate callbackFinished = null,
            OnRewardOpenedDelegate callbackOpened = null,
            OnRewardClosedDelegate callbackClosed = null,
            IDictionary<string, string> mappingRewardKeysKiip = null
        )
        {
            if (RewardsSettings == null)
            {
                
                if (ComputePrioritiesReward == null)
                {
                    // Kiip is the only type added, so the computed list holds Kiip alone.
                    ComputePrioritiesReward = () => 
                    {
                        var orderHelper = new OrderHelper<int, RewardTypes>();
                        orderHelper.Add(1, RewardTypes.Kiip);
                        var items = orderHelper.GetSortedItems();

                        if (Logging.Logging.IsDebugging)
                        {
                            foreach (RewardTypes _reward_type in items)
                            {
                                Logging.Logging.Info(typeof(Helper), "computePrioritiesReward: " + _reward_type);
                            }
                        }

                        return items;
                    };
                }

               var computePrioritiesReward = ComputePrioritiesReward;

                // The Kiip settings are built here on demand with the caller's reward key mapping,
                // and the three callbacks are passed by name.
                RewardsSettings = new RewardsSettings(
                    computePrioritiesReward,
                    GetKiipSettings(mappingRewardKeysKiip),
                    callbackFinished: callbackFinished,
                    callbackOpened: callbackOpened,
                    callbackClosed: callbackClosed);
                RewardsSettings.Init();
            }
            return RewardsSettings;
        }

        public static BillingSettings GetBillingSettings(
            NetworkSettings networkSettings,
            List<ItemDefinition> itemDefinitions,
            Dictionary<string, string> googlePlayMapping,
            Dictionary<string, string> amazonMapping,
            Dictionary<string, string> iOSMapping,
            Action<bool> onInitialized,
            Action<Item> onSucceeded,
            Action<Item, string> onSucceededButPotentiallyCracked,
            Action<Item> onCancelled,
            Action<Item> onFailed,
            Action<Item> onRefunded,
            Action<bool> onRestored,
            Action<Item, string, bool> onError,
            Action<List<List<string>>> onPersist)
        {
            // Billing is built once with the caller's item definitions, per-store product mappings
            // and all result callbacks; a second call returns that instance and drops every new
            // argument.
            if (BillingSettings == null)
            {
                BillingSettings = new BillingSettings(
                    itemDefinitions,
                    networkSettings.GetNetwork(),
                    GetAnalyticsSettings().GetAnalytics(),
                    maxValidationTries: () => GetIAPMaxDeliveryAttempts(networkSettings.GetNetwork().GetExternalSettings()),
                    validationIntervalInSeconds: () => GetIAPDeliveryAttemptsInterval(networkSettings.GetNetwork().GetExternalSettings()),
                    doVerification: () => GetIAPVerify(networkSettings.GetNetwork().ExternalSettingsHandler),
                    googlePlaySettings: new GooglePlayBillingSettings(GOOGLEPLAY_KEY, googlePlayMapping),
                    amazonSettings: new AmazonBillingSettings(amazonMapping),
                    iOSSettings: new IOSBillingSettings(PACKAGE_IOS, iOSMapping),
                    onInitialized: onInitialized,
                    onSucceeded: onSucceeded,
                    onSucceededButPotentiallyCracked: onSucceededButPotentiallyCracked,
                    onCancelled: onCancelled,
                    onFailed: onFailed,
                    onRefunded: onRefunded,
                    onRestored: onRestored,
                    onError: onError,
                    onPersist: onPersist);

                // The Init lambda reads the static BillingSettings field when it finally runs, not
                // when it is created, so it initialises the cached instance.
                if (InitBilling == null)
                {
                    InitBilling = () =>
                    {
                        BillingSettings.Init();
                    };
                }

                // Init is queued for the main thread through ThreadingHandler instead of being
                // called here. The instance is returned straight away, so a caller may receive it
                // before that queued Init has run.
                ThreadingHandler.Instance.QueueOnMainThread(InitBilling);
            }
            return BillingSettings;
        }

        #endregion

        #region Private

        /// <summary>
        /// multiplierPerCent and maxReward come from GetSurveySettings and are used only on the
        /// first call.
        /// </summary>
        private static PollfishSettings GetPollfishSettings(float multiplierPerCent, int maxReward)
        {
            if (PollfishSettings == null)
            {
                PollfishSettings = new PollfishSettings(
                   "YOUR_POLLFISH_API_KEY_1",
                    "YOUR_POLLFISH_API_KEY_2",
                    "YOUR_POLLFISH_API_KEY_3",
                    multiplierPerCent,
                    maxReward
                );
            }
            return PollfishSettings;
        }

        public static SurveySettings GetSurveySettings(
            NetworkSettings networkSettings,
            OnSurveyFinishedDelegate finishedDelegate,
            OnSurveyOpenedDelegate openedDelegate,
            OnSurveyClosedDelegate closedDelegate,
            float multiplierPerCent,
            int maxReward
        )
        {
            if (SurveySettings == null)
            {
                // Same pattern as the interstitial priorities: the handler is captured once and
                // read each time the lambda runs. Pollfish is the only survey type, keyed by
                // AdV1SVGPPollfishOrderNum with a default of 1.
                var externalSettings = networkSettings.GetNetwork().ExternalSettingsHandler;
                Func<IList<SurveyTypes>> computePrioritiesSurvey = () =>
                {
                    var orderHelper = new OrderHelper<int, SurveyTypes>();
                    orderHelper.Add(externalSettings.GetInt(AdV1SVGPPollfishOrderNum), SurveyTypes.Pollfish);
                    var sorted = orderHelper.GetSortedItems();

                    if (Logging.Logging.IsDebugging)
                    {
                        foreach (var sortedItem in sorted)
                        {
                            Logging.Logging.Info(typeof(Helper), "computePrioritiesSurvey: " + sortedItem);
                        }
                    }
                    
                    return sorted;
                };

                // Unlike the ad getters with optional callbacks, all three survey delegates here
                // are required parameters; they are passed straight to the constructor.
                SurveySettings = new SurveySettings(
                    computePrioritiesSurvey, 
                    finishedDelegate,
                    openedDelegate,
                    closedDelegate,
                    GetPollfishSettings(multiplierPerCent, maxReward)
                    );
                SurveySettings.Init();
            }
            return SurveySettings;
        }

        /// <summary>
        /// Used only by GetVideoSettings; the constructor takes three pairs of strings and a final
        /// string argument.
        /// </summary>
        private static AdColonySettings GetAdColonySettings()
        {
            if (AdColonySettings == null)
            {
                AdColonySettings = new AdColonySettings(
                    "YOUR_ADCOLONY_APP_ID_1",
                    "YOUR_ADCOLONY_ZONE_ID_1",
                    "YOUR_ADCOLONY_APP_ID_2",
                    "YOUR_ADCOLONY_ZONE_ID_2",
                    "YOUR_ADCOLONY_APP_ID_3",
                    "YOUR_ADCOLONY_ZONE_ID_3",
                    "1.0"
                );
            }
            return AdColonySettings;
        }

        /// <summary>
        /// Used only by GetVideoSettings; the numeric arguments 2 and 10 and the false flag are
        /// passed as given.
        /// </summary>
        private static UnityAdsSettings GetAUnityAdsSettings()
        {
            if (UnityAdsSettings == null)
            {
                UnityAdsSettings = new UnityAdsSettings(
                    "YOUR_UNITYADS_ZONE_ID_1", "YOUR_UNITYADS_GAME_ID",
                    "YOUR_UNITYADS_ZONE_ID_2",
                    2,
                    10,
                    false
                );
            }
            return UnityAdsSettings;
        }

        public static VideoSettings GetVideoSettings(
            NetworkSettings networkSettings,
            OnVideoRewardedDelegate callbackRewarded,
            OnVideoOpenedDelegate callbackOpened,
            OnVideoClosedDelegate callbackClosed)
        {
            if (VideoSettings == null)
            {
                var externalSettings = networkSettings.GetNetwork().ExternalSettingsHandler;
                // The keys default to Chartboost 1, Unity 2 and AdColony 3. Because they are read
                // on each call, a remote change to any of them reorders video providers the next
                // time the list is computed.
                Func<IList<VideoTypes>> computePrioritiesVideo = () =>
                {
                    var orderHelper = new OrderHelper<int, VideoTypes>();
                    orderHelper.Add(externalSettings.GetInt(AdV1VidGPUnityOrderNum), VideoTypes.UnityAds);
                    orderHelper.Add(externalSettings.GetInt(AdV1VidGPChartboostOrderNum), VideoTypes.Chartboost);
                    orderHelper.Add(externalSettings.GetInt(AdV1VidGPAdColonyOrderNum), VideoTypes.AdColony);
                    var sorted = orderHelper.GetSortedItems();

                    if (Logging.Logging.IsDebugging)
                    {
                        foreach (var sortedItem in sorted)
                        {
                            Logging.Logging.Info(typeof(Helper), "computePriorities: " + sortedItem);
                        }
                    }

                    return sorted;
                };

                // The argument order differs from the other ad settings: the three callbacks come
                // first and the priority lambda fourth, followed by AdColony, the shared
                // Chartboost settings and Unity Ads.
                VideoSettings = new VideoSettings (
                    callbackRewarded,
                    callbackOpened,
                    callbackClosed,
                    computePrioritiesVideo,
                    GetAdColonySettings(),
                    GetChartboostSettings(),
                    GetAUnityAdsSettings()
                );
                // Init runs once, after every provider's settings exist.
                VideoSettings.Init();
            }
            return VideoSettings;
        }

        /// <summary>
        /// Public, and also called by GetOfferwallSettings, which therefore shares whatever
        /// instance this builds first.
        /// </summary>
        public static TapjoySettings GetTapjoySettings()
        {
            if (TapjoySettings == null)
            {
                TapjoySettings = new TapjoySettings(
                    "YOUR_TAPJOY_APP_ID_1",
                    "YOUR_TAPJOY_SECRET_KEY_1",
                    "YOUR_TAPJOY_APP_ID_2",
                    "YOUR_TAPJOY_SECRET_KEY_2",
                    "YOUR_TAPJOY_APP_ID_3",
                    "YOUR_TAPJOY_SECRET_KEY_3"
                );
            }
            return TapjoySettings;
        }

        /// <summary>
        /// adCount comes from GetNativeSettings, which defaults it to 3; the remaining numbers are
        /// fixed and passed in order.
        /// </summary>
        private static PubNativeSettings GetPubNativeSettings(int adCount)
        {
            if (PubNativeSettings == null)
            {
                PubNativeSettings = new PubNativeSettings(
                    "YOUR_PUBNATIVE_APP_TOKEN_1",
                    "YOUR_PUBNATIVE_APP_TOKEN_2",
                    adCount,
                    10,
                    5,
                    180,
                    240,
                    10,
                    5,
                    5
                );
            }
            return PubNativeSettings;
        }

        /// <summary>
        /// Defines two in-house ad specifications, identified as id1 and id2, each with the null
        /// entries passed as given; the final argument is true.
        /// </summary>
        private static InHouseAdsSettings GetInHouseAdsSettings()
        {
            if (InHouseAdsSettings == null)
            {
                InHouseAdsSettings = new InHouseAdsSettings(
                    new List<InHouseAdsAdSpecification>
                    {
                        new InHouseAdsAdSpecification(
                            "title1",
                            "desc1",
                            "cta1",
                            null,
                            null,
                            null,
                            "id1", "id1", false,
                    null),
                        new InHouseAdsAdSpecification(
                            "title2",
                            "desc2",
                            "cta2",
                            null,
                            null,
                            null,
                            "id2",
                            "id2",
                            false,
                        null
                    )},
                    true
                    
                );
            }
            return InHouseAdsSettings;
        }

        /// <summary>
        /// Builds the PubNative and in-house ad settings and runs Init. Callers pass the result to
        /// GetInterstitialSettings, so it should be created before interstitials if the PubNative
        /// interstitial is to share it.
        /// </summary>
        public static NativeSettings GetNativeSettings(int adCountPubNative = 3)
        {
            if (NativeSettings == null)
            {
                NativeSettings = new NativeSettings(
                    GetPubNativeSettings(adCountPubNative),
                    GetInHouseAdsSettings()
                    );
                NativeSettings.Init();
            }
            return NativeSettings;
        }

        /// <summary>
        /// Public, and also used by GetOfferwallSettings; the last two constructor arguments are
        /// string.Empty.
        /// </summary>
        public static FyberSettings GetFyberSettings()
        {
            if (FyberSettings == null)
            {
                FyberSettings = new FyberSettings(
                    "YOUR_FYBER_APP_ID",
                    "YOUR_FYBER_SECURITY_TOKEN",
                    "YOUR_FYBER_APP_ID",
                    "YOUR_FYBER_SECURITY_TOKEN",
                    string.Empty,
                    string.Empty
                );
            }
            return FyberSettings;
        }

        public static OfferwallSettings GetOfferwallSettings(
            NetworkSettings networkSettings,
            OnRewardReceivedDelegate callbackRewarded,
            OnOfferwallOpenedDelegate callbackOpened,
            OnOfferwallClosedDelegate callbackClosed,
            bool initAllTypes = false
            )
        {
            if (OfferwallSettings == null)
            {
                // Captured once; the lambda reads the Tapjoy order key, default 1, on each run.
                // Only Tapjoy gets an order key here, while the Fyber settings go to the
                // constructor.
                var externalSettings = networkSettings.GetNetwork().ExternalSettingsHandler;
                Func<IList<OfferwallTypes>> computePrioritiesOfferwall = () =>
                {
                    var orderHelper = new OrderHelper<int, OfferwallTypes>();
                    orderHelper.Add(externalSettings.GetInt(AdV1OWGPTapjoyOrderNum), OfferwallTypes.Tapjoy);
                    var sorted = orderHelper.GetSortedItems();

                    if (Logging.Logging.IsDebugging)
                    {
                        foreach (var sortedItem in sorted)
                        {
                            Logging.Logging.Log(
                                typeof(Helper),
                                "computePrioritiesOfferwall: " + sortedItem);
                        }
                    }

                    return sorted;
                };

                // The Tapjoy and Fyber settings are fetched through their own cached getters, so
                // this shares any instances already built by direct calls to those getters.
                OfferwallSettings = new OfferwallSettings(
                    computePrioritiesOfferwall,
                    callbackRewarded,
                    callbackOpened,
                    callbackClosed,
                    GetTapjoySettings(),
                    GetFyberSettings()
                );
                // initAllTypes defaults to false and is passed to Init only on the first call.
                OfferwallSettings.Init(initAllTypes);
            }
            return OfferwallSettings;
        }

        /// <summary>
        /// Reached only through GetSocialSettings; the auto sign-in flag and both mappings count
        /// only from the first call.
        /// </summary>
        private static GameCenterSettings GetGameCenterSettings(
            Action<bool, string> callbackAutoSignIn,
            bool autoSignIn,
            IDictionary<string, string> mappingAchievements,
            IDictionary<string, string> mappingLeaderboards
            )
        {
            if (GameCenterSettings == null)
            {
                GameCenterSettings = new GameCenterSettings(
                    mappingAchievements,
                    mappingLeaderboards,
                    autoSignIn,
                    callbackAutoSignIn
                    );
            }
            return GameCenterSettings;
        }

        /// <summary>
        /// Reached only through GetSocialSettings; the mappings come first and the callback last,
        /// as for Game Center.
        /// </summary>
        private static GameCircleSettings GetGameCircleSettings(
            Action<bool, string> callbackAutoSignIn,
            bool autoSignInLoudly,
            IDictionary<string, string> mappingAchievements,
            IDictionary<string, string> mappingLeaderboards
            )
        {
            if (GameCircleSettings == null)
            {
                GameCircleSettings = new GameCircleSettings(
                    mappingAchievements,
                    mappingLeaderboards,
                    autoSignInLoudly,
                    callbackAutoSignIn
                    );
            }
            return GameCircleSettings;
        }

        /// <summary>
        /// Reached only through GetSocialSettings, with the same argument order as the Game Center
        /// and GameCircle getters.
        /// </summary>
        private static GooglePlayGamesSettings GetGooglePlayGamesSettings(
            Action<bool, string> callbackAutoSignIn,
            bool autoSignInLoudly,
            IDictionary<string, string> mappingAchievements,
            IDictionary<string, string> mappingLeaderboards
            )
        {
            if (GooglePlayGamesSettings == null)
            {
                GooglePlayGamesSettings = new GooglePlayGamesSettings(
                    mappingAchievements,
                    mappingLeaderboards,
                    autoSignInLoudly,
                    callbackAutoSignIn
                    );
            }
            return GooglePlayGamesSettings;
        }

        /// <summary>
        /// Reached only through GetSocialSettings; instead of achievement and leaderboard mappings
        /// it takes the post link and picture, which may be null there by default.
        /// </summary>
        private static FacebookSettings GetFacebookSettings(
            Action<bool, string> callbackAutoSignIn,
            bool autoSignInLoudly,
            string postMessageLink,
            string postMessagePicture
        )
        {
            if (FacebookSettings == null)
            {
                FacebookSettings = new FacebookSettings(
                    autoSignInLoudly,
                    callbackAutoSignIn,
                    postMessageLink,
                    postMessagePicture);
            }
            return FacebookSettings;
        }

        /// <summary>
        /// Reached only through GetSocialSettings; it gets its own pair of mappings, separate from
        /// every store platform's.
        /// </summary>
        private static EditorSocialSettings GetEditorSocialSettings(
            Action<bool, string> callbackAutoSignIn,
            bool autoSignInLoudly,
            IDictionary<string, string> mappingAchievements,
            IDictionary<string, string> mappingLeaderboards
            )
        {
            if (EditorSocialSettings == null)
            {
                EditorSocialSettings = new EditorSocialSettings(
                    mappingAchievements,
                    mappingLeaderboards,
                    autoSignInLoudly,
                    callbackAutoSignIn
                    );
            }
            return EditorSocialSettings;
        }

        public static SocialSettings GetSocialSettings(
            Action<bool, string> callbackAutoSignIn,
            bool autoSignInGameCenter,
            bool autoSignInLoudlyGameCircle,
            bool autoSignInLoudlyGooglePlay,
            bool autoSignInLoudlyFacebook,
            bool autoSignInEditorDummy,
            IDictionary<string, string> mappingAchievementsGameCenter,
            IDictionary<string, string> mappingLeaderboardsGameCenter,
            IDictionary<string, string> mappingAchievementsGameCircle,
            IDictionary<string, string> mappingLeaderboardsGameCircle,
            IDictionary<string, string> mappingAchievementsGooglePlay,
            IDictionary<string, string> mappingLeaderboardsGooglePlay,
            IDictionary<string, string> mappingAchievementsEditorDummy,
            IDictionary<string, string> mappingLeaderboardsEditorDummy,
            Dictionary<SocialFeatures, ISocialSingleton[]> socialMapping = null,
            string postMessageLink = null,
            string postMessagePicture = null
        )
        {
            // The five platform settings are built in this call, each through its own cached
            // getter, and all share the single callbackAutoSignIn. socialMapping, postMessageLink
            // and postMessagePicture default to null.
            if (SocialSettings == null)
            {
                SocialSettings = new SocialSettings(
                    GetGameCenterSettings(
                        callbackAutoSignIn,
                        autoSignInGameCenter,
                        mappingAchievementsGameCenter,
                        mappingLeaderboardsGameCenter),
                    GetGameCircleSettings(
                        callbackAutoSignIn,
                        autoSignInLoudlyGameCircle,
                        mappingAchievementsGameCircle,
                        mappingLeaderboardsGameCircle),
                    GetGooglePlayGamesSettings(
                        callbackAutoSignIn,
                        autoSignInLoudlyGooglePlay,
                        mappingAchievementsGooglePlay,
                        mappingLeaderboardsGooglePlay),
                    GetEditorSocialSettings(
                        callbackAutoSignIn,
                        autoSignInEditorDummy,
                        mappingAchievementsEditorDummy,
                        mappingLeaderboardsEditorDummy),
                    GetFacebookSettings(
                        callbackAutoSignIn,
                        autoSignInLoudlyFacebook,
                        postMessageLink,
                        postMessagePicture),
                    socialMapping
                );

                if (InitSocial == null)
                {
                    // As with billing, the lambda reads the static SocialSettings field when it
                    // runs, so it initialises the instance cached above.
                    InitSocial = () =>
                    {
                        SocialSettings.Init();
                    };
                }

                // Init is queued on the main thread, not called here, so the returned instance may
                // not be initialised yet when the caller gets it.
                ThreadingHandler.Instance.QueueOnMainThread(InitSocial);
            }
            return SocialSettings;
        }

        public static ExpansionFilesSettings GetExpansionFilesSettings(
            string nextScene,
            Action<string> onError
            )
        {
            if (ExpansionFilesSettings == null)
            {
				// Analytics is fetched, and built and initialised if needed, before the expansion
				// files settings, because their constructor takes it.
				var analytics = GetAnalyticsSettings().GetAnalytics();

                // Takes the scene to load next, the shared Google Play key, the error callback,
                // analytics and a fixed error message string; only the first call's nextScene and
                // onError are kept.
                ExpansionFilesSettings = new ExpansionFilesSettings(
                    nextScene,
                    GOOGLEPLAY_KEY,
                    onError,
					analytics,
                    "Error loading asset bundle!"
                );
                ExpansionFilesSettings.Init();
            }
            return ExpansionFilesSettings;
        }

        public static LocalisationSettings GetLocalisationSettings(
                                                                   SystemLanguage? currentLanguage = null
                                                                   )
        {
            if (LocalisationSettings == null)
            {
                // SystemLanguage.English is the first argument, and currentLanguage is passed
                // through as given, including the default of null.
                LocalisationSettings = new LocalisationSettings(
                    SystemLanguage.English,
                    currentLanguage
                    );
                LocalisationSettings.Init();
            }
            return LocalisationSettings;
        }

        public static LocalNotificationSettings GetLocalNotificationSettings(
            OnGetLocalNotificationsDelegate onGetLocalNotifications
            )
        {
            if (LocalNotificationSettings == null)
            {
                // The delegate is kept from the first call only; Init follows construction
                // immediately.
                LocalNotificationSettings = new LocalNotificationSettings(onGetLocalNotifications);
                LocalNotificationSettings.Init();
            }
            return LocalNotificationSettings;
        }

        public static RatingSettings GetRatingSettings(
                                                       int delayCallbackRatingInSeconds = 7
                                                       )
        {
            if (RatingSettings == null)
            {
                // The store identifiers come from the constants at the top of the class. The
                // fourth argument is null, and the delay defaults to 7 seconds.
                RatingSettings = new RatingSettings(
                                                    PACKAGE_GOOGLE,
                                                    PACKAGE_AMAZON,
                                                    ID_IOS,
                                                    null,
                                                    delayCallbackRatingInSeconds
                                                    );
                RatingSettings.Init();
            }
            return RatingSettings;
        }

        public static SupportSettings GetSupportSettings(
            Func<string> onGetInternalState = null, 
            Action<List<List<string>>> onPersistRequested = null, 
            List<SupportResolution> registeredSupportResolutions = null,
            string eMail = "android@support.example",
            string subject = "Spit'N'Run Support Case"
        )
        {

            if (SupportSettings == null)
            {

                // The recipient and subject defaults apply only when the caller leaves them out,
                // and all five values are taken from the first call alone.
                SupportSettings = new SupportSettings(
                    eMail,
                    subject,
                    onGetInternalState,
                    onPersistRequested,
                    registeredSupportResolutions
                    );
                SupportSettings.Init();
            }
            return SupportSettings;
        }

        public static IFullscreenInterstitialSingleton GetNextRandomInterstitial(InterstitialSettings settings, bool markAsUsed = true)
        {
            // Starts from the stored rotation position, which is AdMob before the first call.
            var current = NextRandomInterstitialType;

            // Tries at most as many candidates as InterstitialTypes has values, then gives up and
            // returns null.
            for (int i = 0; i < Enum.GetValues(typeof(InterstitialTypes)).Length; i++)
            {
                // The settings are asked for the current type before current is advanced, so the
                // object checked below belongs to the type that was current at the top of this
                // pass.
                IFullscreenInterstitialSingleton interstitial = settings.GetFullscreen(current);

                // Advances along the fixed cycle AdMob, AmazonAds, Chartboost, IAd, MobFox,
                // InHouse, AppLovinNativeTVOS and back to AdMob.
                if (current == InterstitialTypes.AdMob)
                    current = InterstitialTypes.AmazonAds;
                else if (current == InterstitialTypes.AmazonAds)
                    current = InterstitialTypes.Chartboost;
                else if (current == InterstitialTypes.Chartboost)
                    current = InterstitialTypes.IAd;
                else if (current == InterstitialTypes.IAd)
                    current = InterstitialTypes.MobFox;
                else if (current == InterstitialTypes.MobFox)
                    current = InterstitialTypes.InHouse;
                else if (current == InterstitialTypes.InHouse)
                    current = InterstitialTypes.AppLovinNativeTVOS;
                else if (current == InterstitialTypes.AppLovinNativeTVOS)
                    current = InterstitialTypes.AdMob;

                // With markAsUsed, the stored position moves past every type tried, including the
                // one returned. For example, if the position is AdMob, AdMob has no ad and
                // AmazonAds has one, AmazonAds is returned and the next call starts at Chartboost.
                // With markAsUsed false, the position stays put.
                if(markAsUsed)
                    NextRandomInterstitialType = current;

                // A type is skipped when the settings return null for it or when HasFullscreen
                // reports no ad ready.
                if (interstitial != null && interstitial.HasFullscreen())
                    return interstitial;
            }
            return null;
        }

        public static IVideoSingleton GetNextRandomVideo(VideoSettings settings, bool markAsUsed = true)
        {
            // Starts from the stored video position, which holds the enum's default value until a
            // call with markAsUsed moves it.
            var current = NextRandomVideoType;

            for (int i = 0; i < Enum.GetValues(typeof(VideoTypes)).Length; i++)
            {
                // Fetched before current advances, so the check below applies to the type that
                // began this pass.
                IVideoSingleton video = settings.GetVideo(current);

                // Cycles AdColony, Chartboost, UnityAds and back to AdColony.
                if (current == VideoTypes.AdColony)
                    current = VideoTypes.Chartboost;
                else if (current == VideoTypes.Chartboost)
                    current = VideoTypes.UnityAds;
                else if (current == VideoTypes.UnityAds)
                    current = VideoTypes.AdColony;

                // Same rule as for interstitials. For example, from AdColony with no AdColony
                // video but one ready at Chartboost, Chartboost is returned and the next call
                // starts at UnityAds.
                if (markAsUsed)
                    NextRandomVideoType = current;

                // A type is skipped when GetVideo returns null or HasVideo is false; after as many
                // tries as VideoTypes has values, the method returns null.
                if (video != null && video.HasVideo())
                    return video;
            }
            return null;
        }

        #endregion

        #endregion
    }
}
