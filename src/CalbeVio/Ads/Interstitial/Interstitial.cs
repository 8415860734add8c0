/*
 * Holds the shared interstitial machinery. Each ad network's singleton derives from
 * InterstitialSingletonBase and forwards show and query calls to an InterstitialBase component it
 * owns, answering false while none exists. InterstitialSettings keeps the per-network settings,
 * the fullscreen and more-games priority lists and the opened and closed callbacks. Lookups
 * through it run Init once, which hands the settings to each listed network's singleton, and a
 * singleton passes them on to its component. Resuming the app asks for the fullscreen priorities
 * to be recomputed, which happens at most once an hour.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using CalbeVio.Ads.Interstitial.IAd;

using CalbeVio.Logging;
using CalbeVio.Threading;
using CalbeVio.Target;

namespace CalbeVio.Ads.Interstitial {

    // ############################################################################
    // Base
    // ############################################################################

    public abstract class InterstitialBase : MonoBehaviour {
        /// <summary>
        /// Assigned only through RegisterSettings on a supported platform. Subclasses use it to
        /// raise the opened and closed events.
        /// </summary>
        protected InterstitialSettings Settings;

        /// <summary>
        /// Set by subclasses. HasFullscreen returns it unless overridden.
        /// </summary>
        protected bool FullscreenAvailable;
        /// <summary>
        /// Set true by subclasses when a show starts and cleared by their close callbacks. While it
        /// is true, Update skips the orientation hook.
        /// </summary>
        protected bool FullscreenOpen;
        protected bool MoreGamesAvailable;
        protected bool MoreGamesOpen;
        /// <summary>
        /// Subclasses set this to make Update watch for orientation changes. While it is false,
        /// Update does nothing.
        /// </summary>
        protected bool ReloadOnOrientationChange;
        /// <summary>
        /// Last orientation recorded by Update. It starts false, so the first frame seen in
        /// landscape counts as a change.
        /// </summary>
        bool IsLandscape;

        protected abstract void InitOnStart ();
        protected abstract void InitOnAwake ();

        protected abstract bool ShowFullscreenInternal ();
        protected abstract bool ShowMoreGamesInternal ();

        protected abstract bool IsSupportedPlatform ();

        /// <summary>
        /// Unity calls Awake before Start, so InitOnAwake runs before InitOnStart.
        /// </summary>
        void Start () {
            InitOnStart ();
        }

        void Awake () {
            InitOnAwake ();
        }

        /// <summary>
        /// Short-circuits: on an unsupported platform ShowFullscreenInternal is not called and the
        /// result is false.
        /// </summary>
        public bool ShowFullscreen () {
            return IsSupportedPlatform () && ShowFullscreenInternal ();
        }

        public virtual bool HasFullscreen () {
            return FullscreenAvailable;
        }

        public bool IsFullscreenOpen () {
            return FullscreenOpen;
        }

        public virtual bool HasMoreGames () {
            return MoreGamesAvailable;
        }

        public bool IsMoreGamesOpen () {
            return MoreGamesOpen;
        }

        /// <summary>
        /// Defaults to true. The in-house and PubNative components override it to return false.
        /// </summary>
        public virtual bool HandlesBackKeyItSelf () {
            return true;
        }

        public bool ShowMoreGames () {
            return IsSupportedPlatform () && ShowMoreGamesInternal ();
        }

        /// <summary>
        /// On an unsupported platform the call is ignored and any earlier settings stay.
        /// </summary>
        public void RegisterSettings (InterstitialSettings settings) {
            if (Logging.Logging.IsDebugging) { Logging.Logging.Info (this, "registerSettings"); }
            if (IsSupportedPlatform ()) {
                Settings = settings;
            }
        }

        protected virtual void OrientationChangeCodeWhenNotOpen () {
        }

        /// <summary>
        /// Compares pixel sizes only, so a square screen counts as portrait.
        /// </summary>
        bool IsLandscapeOrientation () {
            return Screen.width > Screen.height;
        }

        /// <summary>
        /// Polls every frame. Example: with IsLandscape false, a 1920 by 1080 screen runs the hook
        /// once (if no fullscreen is open) and sets IsLandscape true. Later frames at that size
        /// then do nothing.
        /// </summary>
        void Update () {
            if (ReloadOnOrientationChange) {
                bool landscape = IsLandscapeOrientation ();
                if (landscape != IsLandscape) {
                    // The new orientation is recorded even while an ad is open. A change during an
                    // ad therefore skips the hook and is not replayed after the ad closes.
                    if (!FullscreenOpen) { OrientationChangeCodeWhenNotOpen (); }
                    IsLandscape = landscape;
                }
            }
        }
    }

    // ############################################################################
    // Settings, enums and extensions
    // ############################################################################

    internal static class InterstitialTypesExtension {

        /// <summary>
        /// Maps a type to its network singleton through that singleton's Instance. Types without a
        /// case yield null, which the lookup loops in InterstitialSettings skip.
        /// </summary>
        public static IFullscreenAndMoreGamesInterstitialSingleton GetInterstitial (this InterstitialTypes interstitialType) {
            switch (interstitialType) {
                case  InterstitialTypes.Chartboost:          return Chartboost.ChartboostSingleton.Instance; 
                case  InterstitialTypes.AdMob:               return AdMob.AdMobSingleton.Instance; 
                case  InterstitialTypes.AmazonAds:           return AmazonAds.AmazonAdsSingleton.Instance;
                case  InterstitialTypes.IAd:                 return IAd.IAdSingleton.Instance;
                case  InterstitialTypes.AppLovinNativeTVOS:  return AppLovinTVOSNative.AppLovinTVOSNativeSingleton.Instance;
                case  InterstitialTypes.MobFox:              return MobFox.MobFoxSingleton.Instance;
                case  InterstitialTypes.InHouse:             return InHouseAds.InHouseInterstitialAdsSingleton.Instance;
                case  InterstitialTypes.PubNative:            return PubNative.PubNativeInterstitialAdsSingleton.Instance;
            }
            return null;
        }

        /// <summary>
        /// Reports through HasInstance whether a network's singleton already exists, without going
        /// through Instance. Types without a case yield false.
        /// </summary>
        public static bool IsInstantiated (this InterstitialTypes interstitialType) {
            switch (interstitialType) {
                case  InterstitialTypes.Chartboost:          return Chartboost.ChartboostSingleton.HasInstance; 
                case  InterstitialTypes.AdMob:               return AdMob.AdMobSingleton.HasInstance; 
                case  InterstitialTypes.AmazonAds:           return AmazonAds.AmazonAdsSingleton.HasInstance;
                case  InterstitialTypes.AppLovinNativeTVOS:  return AppLovinTVOSNative.AppLovinTVOSNativeSingleton.HasInstance;
                case  InterstitialTypes.IAd:                 return IAd.IAdSingleton.HasInstance;
                case  InterstitialTypes.MobFox:              return MobFox.MobFoxSingleton.HasInstance;
                case  InterstitialTypes.InHouse:             return InHouseAds.InHouseInterstitialAdsSingleton.HasInstance;
            }
            return false;
        }
    }

    // ############################################################################
    // Contains the priorities for MoreGames and Fullscreen
    // ############################################################################

    public class InterstitialSettings {
        /// <summary>
        /// Minimum age, in minutes, the fullscreen priorities must reach before
        /// RecomputePrioritiesFullscreen builds them again.
        /// </summary>
        const int MINUTES_RECOMPUTE = 60;

        /// <summary>
        /// Set by the first Init, so registration with the singletons happens once per settings
        /// object.
        /// </summary>
        protected bool Initialized = false;

        OnInterstitialOpenedDelegate    OnInterstitialOpened;
        OnInterstitialClosedDelegate    OnInterstitialClosed;

        DateTime LastRecompute;

        /// <summary>
        /// The fullscreen priorities come from a function so they can be rebuilt later. It is
        /// called once here and the time is noted, which starts the hourly window. Network settings
        /// and callbacks are optional.
        /// </summary>
        public InterstitialSettings (
            Func <IList <InterstitialTypes>>            computePrioritiesFullscreen,
            IList<InterstitialTypes>                    prioritiesMoreGames,

            Multipurpose.Chartboost.ChartboostSettings  chartboostSettings      = null,
            Multipurpose.AdMob.AdMobSettings            admobSettings           = null,
            Multipurpose.AmazonAds.AmazonAdsSettings    amazonAdsSettings       = null,
            Multipurpose.IAd.IAdSettings                iAdSettings             = null,
            Multipurpose.MobFox.MobFoxSettings          mobFoxSettings          = null,

            InHouseAds.InHouseInterstitialAdsSettings   inHouseSettings         = null,
            PubNative.PubNativeInterstitialAdsSettings  pubNativeSettings       = null,
 
            OnInterstitialOpenedDelegate                callbackOpened          = null,
            OnInterstitialClosedDelegate                callbackClosed          = null 
        ) {

            if (Logging.Logging.IsDebugging) { Logging.Logging.Info (this, "ctor"); }

            if (callbackOpened != null) { this.OnInterstitialOpened += callbackOpened; }
            if (callbackClosed != null) { this.OnInterstitialClosed += callbackClosed; }

            this.ChartboostSettings         = chartboostSettings; 
            this.AdMobSettings              = admobSettings;
            this.AmazonAdsSettings          = amazonAdsSettings;
            this.IAdSettings                = iAdSettings;
            this.MobFoxSettings             = mobFoxSettings;

            this.InHouseSettings            = inHouseSettings;
            this.PubNativeSettings          = pubNativeSettings;

            this.ComputePrioritiesFullscreen    = computePrioritiesFullscreen;
            this.PrioritiesMoreGames            = prioritiesMoreGames;

            this.PrioritiesFullscreen   = this.ComputePrioritiesFullscreen();
            this.LastRecompute          = DateTime.UtcNow;
        }

        /// <summary>
        /// On the main thread the callback runs at once. From another thread it is queued, and the
        /// null check is repeated when the queued call runs.
        /// </summary>
        public void InvokeInterstitialOpened  () { 
            if (OnInterstitialOpened != null) { 
                // Dispatch on Main Thread
                if (!ThreadingHandler.Instance.IsOnMainThread ()) {
                    ThreadingHandler.Instance.QueueOnMainThread 
                    (
                        () => { if (OnInterstitialOpened != null) { OnInterstitialOpened (); } }                  
                    );
                } else {
                    if (OnInterstitialOpened != null) { OnInterstitialOpened (); }     
                }
            } 
        }
        /// <summary>
        /// Unlike the opened event, this queues through ThreadingHandler even when the caller is
        /// already on the main thread.
        /// </summary>
        public void InvokeInterstitialClosed  () { 
            if (OnInterstitialClosed != null) { 
                // Dispatch on Main Thread
                ThreadingHandler.Instance.QueueOnMainThread 
                (
                    () => { if (OnInterstitialClosed != null) { OnInterstitialClosed (); } }                  
                );
            } 
        }

        // Network Settings
        public Multipurpose.IAd.IAdSettings                 IAdSettings         { get; protected set; }
        public Multipurpose.Chartboost.ChartboostSettings   ChartboostSettings  { get; protected set; }
        public Multipurpose.AdMob.AdMobSettings             AdMobSettings       { get; protected set; }
        public Multipurpose.AmazonAds.AmazonAdsSettings     AmazonAdsSettings   { get; protected set; }
        public Multipurpose.MobFox.MobFoxSettings           MobFoxSettings      { get; protected set; }

        public InHouseAds.InHouseInterstitialAdsSettings    InHouseSettings     { get; protected set; }
        public PubNative.PubNativeInterstitialAdsSettings   PubNativeSettings   { get; protected set; }


        /// <summary>
        /// Current fullscreen order. It is private and replaced only by
        /// RecomputePrioritiesFullscreen.
        /// </summary>
        IList <InterstitialTypes>   PrioritiesFullscreen        { get; set; }
        /// <summary>
        /// Fixed at construction and never recomputed.
        /// </summary>
        public IList <InterstitialTypes>  PrioritiesMoreGames   { get; protected set; }

        public Func <IList <InterstitialTypes>> ComputePrioritiesFullscreen { get; protected set; }

        // ############################################################################
        // On Button Pressed or every hour. Otherwise, no recompute
        // ############################################################################

        public void RecomputePrioritiesFullscreen () {
            if (Logging.Logging.IsDebugging) { Logging.Logging.Info (this, "RecomputePrioritiesFullscreen"); }

            // Runs only when strictly more than 60 minutes have passed. The timestamp is reset
            // before computing, so a compute that throws still waits another hour.
            if (DateTime.UtcNow.Subtract (LastRecompute).TotalMinutes > MINUTES_RECOMPUTE) {
                LastRecompute = DateTime.UtcNow;

                var priorities  = ComputePrioritiesFullscreen();

                // A null result is treated as empty, both for registration and for the stored list.
                IList <InterstitialTypes>   prioritiesRegister 
                    = (priorities == null) ? 
                        new List<InterstitialTypes> (0) :
                        new List<InterstitialTypes> (priorities);

                // Copy of the old list. Its entries are removed from the new copy, so only newly
                // added networks get registered.
                IList <InterstitialTypes> prioritiesRemoveRegister
                    = (PrioritiesFullscreen == null) ?
                        new List<InterstitialTypes> (0) :
                        new List<InterstitialTypes> (PrioritiesFullscreen);

                // Example: old [AdMob, Chartboost] and new [Chartboost, InHouse, AdMob] leave
                // [InHouse] to register. Remove drops one occurrence per old entry. Networks
                // dropped from the list keep their settings.
                foreach (InterstitialTypes intType in prioritiesRemoveRegister) {
                    prioritiesRegister.Remove (intType);
                }

                // Register with new settings
                foreach (InterstitialTypes intType in prioritiesRegister) {
                    IFullscreenInterstitialSingleton fullscreen = GetFullscreen (intType);
                    if (fullscreen != null) { fullscreen.RegisterSettings (this); }
                }

                // The new list itself is stored, not the copy made above.
                PrioritiesFullscreen = priorities ?? new List<InterstitialTypes> (0);
            }

        }

        /// <summary>
        /// Registers the settings with each network in both priority lists whose singleton
        /// resolves. This happens only on the first call, which the first lookup of any kind
        /// triggers.
        /// </summary>
        public void Init () {
            if (!Initialized) {
                // Set before the loops because GetFullscreen and GetMoreGames call Init again. The
                // flag makes those nested calls return at once.
                Initialized = true;

                // Register with new settings
                foreach (InterstitialTypes intType in this.PrioritiesFullscreen) {
                    IFullscreenInterstitialSingleton fullscreen = GetFullscreen (intType);
                    if (fullscreen != null) { fullscreen.RegisterSettings (this); }
                }
                // A type in both lists is registered twice. For singletons built on
                // InterstitialSingletonBase this only stores the same object again.
                foreach (InterstitialTypes intType in this.PrioritiesMoreGames) {
                    IMoreGamesSingleton moreGames = GetMoreGames (intType);
                    if (moreGames != null) { moreGames.RegisterSettings (this); }
                }
            }
        }

        /// <summary>
        /// Walks the fullscreen priorities in order and returns the first singleton whose
        /// HasFullscreen is true. Returns null if none qualifies or the list is empty.
        /// </summary>
        public IFullscreenInterstitialSingleton GetNextAvailableFullscreen () {
            foreach (InterstitialTypes intType in PrioritiesFullscreen) {
                IFullscreenInterstitialSingleton inter = GetFullscreen (intType);
                if (inter != null && inter.HasFullscreen ()) {
                    return inter;
                }
            }
            return null;
        }

        /// <summary>
        /// Same walk over the more-games priorities, testing HasMoreGames.
        /// </summary>
        public IMoreGamesSingleton GetNextAvailableMoreGames () {
            foreach (InterstitialTypes intType in PrioritiesMoreGames) {
                IMoreGamesSingleton inter = GetMoreGames (intType);
                if (inter != null && inter.HasMoreGames ()) {
                    return inter;
                }
            }
            return null;
        }

        /// <summary>
        /// Runs Init first, so registration has happened before any singleton is returned.
        /// </summary>
        public IFullscreenInterstitialSingleton GetFullscreen (InterstitialTypes interstitialType) {
            Init ();
            return interstitialType.GetInterstitial ();
        }

        /// <summary>
        /// Same lookup as GetFullscreen. The returned singleton serves both interfaces.
        /// </summary>
        public IMoreGamesSingleton GetMoreGames (InterstitialTypes interstitialType) {
            Init ();
            return interstitialType.GetInterstitial ();
        }

    }

    // ############################################################################
    // Singleton base
    // ############################################################################

    public abstract class InterstitialSingletonBase<T> : Singleton.Singleton<T>, IFullscreenAndMoreGamesInterstitialSingleton where T : MonoBehaviour {
        
        /// <summary>
        /// Component that does the showing. Subclasses create it in InitOnStart. While it is null,
        /// every query here returns false.
        /// </summary>
        protected InterstitialBase Interstitial;
        /// <summary>
        /// Kept even when it cannot be forwarded yet, so Start can pass it on once the component
        /// exists.
        /// </summary>
        protected InterstitialSettings Settings;

        protected abstract void InitOnStart ();

        protected InterstitialSingletonBase () {
        }

        /// <summary>
        /// InitOnStart runs first, so a component created there receives settings that were
        /// registered before Start.
        /// </summary>
        void Start () {
            InitOnStart ();
            if (Settings != null) { RegisterSettings (Settings); }
        }

        public virtual bool ShowFullscreen () {
            if (Logging.Logging.IsDebugging) { Logging.Logging.Log (this, "ShowFullscreen"); }

            return Interstitial != null && Interstitial.ShowFullscreen() ;
        }

        public bool HasFullscreen () {
            if (Logging.Logging.IsDebugging) { Logging.Logging.Info (this, "HasFullscreen"); }

            return Interstitial != null && Interstitial.HasFullscreen ();
        }

        public bool IsFullscreenOpen () {
            return Interstitial != null && Interstitial.IsFullscreenOpen ();
        }

        public bool ShowMoreGames () {
            if (Logging.Logging.IsDebugging) { Logging.Logging.Log (this, "ShowMoreGames"); }

            return Interstitial != null && Interstitial.ShowMoreGames ();
        }

        public bool HasMoreGames () {
            if (Logging.Logging.IsDebugging) { Logging.Logging.Info (this, "HasMoreGames"); }

            return Interstitial != null && Interstitial.HasMoreGames ();
        }

        public bool IsMoreGamesOpen () {
            return Interstitial != null && Interstitial.IsMoreGamesOpen ();
        }

        public bool HandlesBackKeyItSelf () {
            return Interstitial != null && Interstitial.HandlesBackKeyItSelf ();
        }

        /// <summary>
        /// Default platform rule: any Android or iOS target. Subclasses narrow or replace it.
        /// </summary>
        public virtual bool IsSupportedPlatformOrEditor () {
            return (BuildTarget.IsAnyAndroid () || BuildTarget.IsAnyIOS ());
        }

        /// <summary>
        /// Always stores the settings, but forwards them only when the platform is supported and
        /// the component exists. If this is called before Start, Start forwards them after
        /// InitOnStart.
        /// </summary>
        public void RegisterSettings (InterstitialSettings settings) {
            if (Logging.Logging.IsDebugging) { Logging.Logging.Info (this, "RegisterSettings"); }

            Settings = settings;

            if (IsSupportedPlatformOrEditor () && Interstitial != null && Settings != null) {
                Interstitial.RegisterSettings (settings);
            }

        }

        // ############################################################################
        // Event functions
        // ############################################################################

        private void OnApplicationPause (bool pauseStatus) {
            if (Logging.Logging.IsDebugging) {
                 Logging.Logging.Info (this, "OnApplicationPause: " + pauseStatus); 
            }
            // Acts only on resume (pauseStatus false). RecomputePrioritiesFullscreen itself skips
            // the work unless an hour has passed.
            if (!pauseStatus) {
                if (Settings != null) {
                    Settings.RecomputePrioritiesFullscreen ();
                }
            }
        }
    }

}
