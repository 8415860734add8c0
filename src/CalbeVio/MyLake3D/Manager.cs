/*
 * Runs the app's ad, prompt and purchase flow around the UI layer. It schedules interstitials,
 * banners and notification dialogs with MonoBehaviour Invoke timers, and it gates them on the
 * premium binding, open windows, edit-deco mode and TV builds. Each timer kind pairs with a Wired
 * flag: the Wire methods skip scheduling while it is set, and the Clear methods cancel the Invoke
 * and reset it. Dialog callbacks, window events, billing callbacks and the premium binding's
 * change handler all feed back into these same wiring methods, so the schedule resumes after each
 * prompt. Start wires everything, OnApplicationPause restarts the schedules after a long pause,
 * and with Testing set, Awake builds a persisted, sample-filled UI.
 */
using UnityEngine;
using System;
using CalbeVio.Singleton;
using CalbeVio.UI;
using CalbeVio.UI.Events;
using CodeStage.AntiCheat.ObscuredTypes;
using CalbeVio.MyLake3D.Ads;
using CalbeVio.MyLake3D.UI;
using CalbeVio.UI.DataBinding;
using CalbeVio.Persistence;
using CalbeVio.Ads.Banner;
using CalbeVio.MyLake3D.UI.Window;
using CalbeVio.MyLake3D.UI.Joystick.Binding;
using CalbeVio.Ads.Interstitial;
using System.Collections.Generic;
using CalbeVio.Rating;
using CalbeVio.MyLake3D.UI.Button;
using CalbeVio.Billing;
using CalbeVio.Logging;
using CalbeVio.UI.Scrolling;
using CalbeVio.UI.Slider;
using CalbeVio.Ads.Native;
using CalbeVio.MyLake3D.UI.Ads;
using CalbeVio.Network.Notification;
using CalbeVio.Network.Notification.External;
using CalbeVio.TVOS;
using CalbeVio.Infrastructure;
using CalbeVio.Threading;
using CalbeVio.Target;
using CalbeVio.ForeignApp;

namespace CalbeVio.MyLake3D
{
    /// <summary>
    /// Singleton&lt;Manager&gt; exposes the instance as Manager.Instance, which the testing path in
    /// Awake uses to reach BillingSettings and WireUIForTesting.
    /// </summary>
    public class Manager : Singleton<Manager>
    {
        /// <summary>
        /// Localisation keys for the information dialog that WireMoreGames opens when no more-games
        /// provider can be shown.
        /// </summary>
        private const string MOREGAMES_UNAVAILABLE_TITLE_LOCALISATION_ID = "ui.dialog.information.title";
        private const string MOREGAMES_UNAVAILABLE_MESSAGE_LOCALISATION_ID = "ui.dialog.moregames.unavailable.message";

        /// <summary>
        /// Action name compared against every ActionPressed event in WireMoreGames; only an exact
        /// match opens more games.
        /// </summary>
        private const string OptionSettingsMoreGames = "SettingsMoreGames";

        // Full version teaser
        private const string TEASERFULLVERSION_TITLE_LOCALISATION_ID = "ui.dialog.permiumad.title";
        /// <summary>
        /// Message and button keys for the buy-premium teaser dialog built in
        /// ShowBuyPremiumVersionTeaser; the title key sits just above.
        /// </summary>
        private const string TEASERFULLVERSION_MESSAGE_LOCALISATION_ID = "ui.dialog.permiumad.message";
        private const string TEASERFULLVERSION_BUTTON_LOCALISATION_ID = "ui.dialog.permiumad.ok";

        // Rating teaser
        private const string TEASERRATING_TITLE_LOCALISATION_ID = "ui.dialog.rating.title";
        /// <summary>
        /// Keys for the rating teaser: message plus the now, later and never buttons that
        /// ShowRatingTeaser wires to different outcomes.
        /// </summary>
        private const string TEASERRATING_MESSAGE_LOCALISATION_ID = "ui.dialog.rating.message";
        private const string TEASERRATING_NOW_LOCALISATION_ID = "ui.dialog.rating.now";
        private const string TEASERRATING_LATER_LOCALISATION_ID = "ui.dialog.rating.later";
        private const string TEASERRATING_NEVER_LOCALISATION_ID = "ui.dialog.rating.never";

        /// <summary>
        /// Cache lifetime for IsMyReefInstalled. The check recomputes only when the elapsed time is
        /// strictly greater, so a call at exactly 60 minutes still returns the cached value.
        /// </summary>
        private const int IsMyReefInstalledMinutesToRecompute = 1 * 60; // 1 hour

        /// <summary>
        /// URL scheme handed to ForeignAppHelper.IsAppInstalled to probe whether the other app is
        /// present.
        /// </summary>
        private const string urlSchemeMyReef = "raiXMyReef2";

        // some interactions
        private const string TV_DIALOG_FOOD_TITLE_LOCALISATION_ID = "tv.ui.dialog.food.title";
        /// <summary>
        /// Title and message keys for the one-time TV hint dialogs opened from
        /// HideLowerMenuIfInvokedViaButton. Each pair is shown until its popup-shown binding
        /// becomes true.
        /// </summary>
        private const string TV_DIALOG_FOOD_MESSAGE_LOCALISATION_ID = "tv.ui.dialog.food.message";
        private const string TV_DIALOG_KNOCK_TITLE_LOCALISATION_ID = "tv.ui.dialog.knock.title";
        private const string TV_DIALOG_KNOCK_MESSAGE_LOCALISATION_ID = "tv.ui.dialog.knock.message";

        private const string TV_DIALOG_CAMERA_FISH_TITLE_LOCALISATION_ID = "tv.ui.dialog.camera.fish.title";
        private const string TV_DIALOG_CAMERA_FISH_MESSAGE_LOCALISATION_ID = "tv.ui.dialog.camera.fish.message";
        private const string TV_DIALOG_CAMERA_FISHEYE_TITLE_LOCALISATION_ID = "tv.ui.dialog.camera.fisheye.title";
        private const string TV_DIALOG_CAMERA_FISHEYE_MESSAGE_LOCALISATION_ID = "tv.ui.dialog.camera.fisheye.message";

        private const string TV_DIALOG_MOVE_TITLE_LOCALISATION_ID = "tv.ui.dialog.move.title";
        private const string TV_DIALOG_MOVE_MESSAGE_LOCALISATION_ID = "tv.ui.dialog.move.message";

        // for testing
        [SerializeField]
        protected bool Testing = false;
        // only used if so, so no probs here
        [SerializeField]
        protected GameObject BackgroundForTesting;

        /// <summary>
        /// Cached probe result. Null means not yet queried, which forces the first call to probe
        /// whatever the timestamp says.
        /// </summary>
        private System.Nullable<bool> _IsMyReefInstalled;
        /// <summary>
        /// Time of the last probe. Starting it at construction time does not suppress the first
        /// probe, because the HasValue check comes first.
        /// </summary>
        private DateTime LastQueryTimeIsMyReefInstalled = DateTime.UtcNow;

        public bool IsMyReefInstalled()
        {
            // Example: probed at 10:00, a call at 10:59 returns the cache, while a call at 11:01
            // (61 minutes) probes again and restarts the clock.
            if (!_IsMyReefInstalled.HasValue || DateTime.UtcNow.Subtract(LastQueryTimeIsMyReefInstalled).TotalMinutes > IsMyReefInstalledMinutesToRecompute)
            {
                _IsMyReefInstalled = ForeignAppHelper.IsAppInstalled(urlSchemeMyReef);
                LastQueryTimeIsMyReefInstalled = DateTime.UtcNow;
            }

            // Reading Value cannot throw here, because the branch above assigns the nullable
            // whenever HasValue was false.
            return _IsMyReefInstalled.Value;
        }


        /// <summary>
        /// Lazily filled cache of in-house ad descriptions keyed by ad index. Entries are never
        /// removed, so text changed in localisation after first use is not picked up for that
        /// index.
        /// </summary>
        private Dictionary<int, InHouseAdInfo> InHouseAdInfo = new Dictionary<int, InHouseAdInfo>();

        /// <summary>
        /// Window reference reused for every native interstitial; ShowNativeInterstitial overwrites
        /// its NativeAdSource before each open.
        /// </summary>
        [SerializeField]
        protected NativeInterstitialWindow NativeInterstitial;

        /// <summary>
        /// Single banner view shared by all in-house banners; ShowNativeBanner reconfigures its
        /// source and position before every Show.
        /// </summary>
        [SerializeField]
        protected NativeBannerAd NativeBanner;

        /// <summary>
        /// Template for carousel ads; GetNewCarouselNativeAd hands out clones rather than this
        /// object.
        /// </summary>
        [SerializeField]
        protected NativeAd NativeCarouselAd;

        [SerializeField]
        public BannerPosition BannerPosition;

        /// <summary>
        /// Purchase window opened by OpenInAppPurchaseWindow; its Discounted flag is set only
        /// around the open call.
        /// </summary>
        [SerializeField]
        protected InAppPurchaseWindow InAppPurchaseWindow;

        /// <summary>
        /// Sprite tables indexed by the localised ads.inhouse.N.index value. All three arrays are
        /// read with the same index, so entry i of each belongs to the same ad.
        /// </summary>
        [SerializeField]
        protected Sprite[] InHouseAdsIcons;
        [SerializeField]
        protected Sprite[] InHouseAdsBanners;
        [SerializeField]
        protected Sprite[] InHouseAdsInterstitials;

        /// <summary>
        /// Picture passed as the last OpenDialog argument of the buy-premium teaser.
        /// </summary>
        [SerializeField]
        protected Sprite PremiumTeaser;

        /// <summary>
        /// Seconds before the first interstitial after start or after a fresh start. It is used
        /// while InterstitialShows is 0.
        /// </summary>
        [HideInInspector]
        public int InterstitialInitialSeconds = 10;
        /// <summary>
        /// Seconds between later interstitials, used once InterstitialShows is above zero.
        /// </summary>
        [HideInInspector]
        public int InterstitialIntervalSeconds = 10;

        /// <summary>
        /// Interstitial slots handled since the last fresh start. Zero selects the initial delay in
        /// WireInterstitialIfRequired.
        /// </summary>
        private int InterstitialShows = 0;

        // true if the invoke call was done and not yet invoked.
        private bool InterstitialWired = false;

        /// <summary>
        /// True while a ShowBanner Invoke is pending; WireBannerIfRequired returns early while it
        /// is set.
        /// </summary>
        private bool BannerWired = false;

        /// <summary>
        /// Mirrors the CustomizeDeco option binding. While it is true, ShowBanner shows nothing.
        /// </summary>
        private bool InEditDeco = false;
        /// <summary>
        /// True from the first full-screen window starting to open until the last one closes. It
        /// blocks ShowBanner and makes BannerOpened close any banner that appears meanwhile.
        /// </summary>
        private bool FullscreenShown = false;

        /// <summary>
        /// Builds the ad description from localisation keys of the form ads.inhouse.{idx}.*; for
        /// example, idx 3 reads ads.inhouse.3.title. The result is cached, so later calls return
        /// the same instance.
        /// </summary>
        public InHouseAdInfo GetInHouseAdInfo(int idx)
        {
            InHouseAdInfo result;

            if (!InHouseAdInfo.TryGetValue(idx, out result))
            {
                // Every store id and URL scheme comes from localisation text, so which app an
                // in-house ad points to per platform is set by data, not by code.
                string title = SettingsHelper.GetLocalisationSettings().GetLocalisation().GetString(string.Format("ads.inhouse.{0}.title", idx));
                string description = SettingsHelper.GetLocalisationSettings().GetLocalisation().GetString(string.Format("ads.inhouse.{0}.description", idx));
                string cta = SettingsHelper.GetLocalisationSettings().GetLocalisation().GetString(string.Format("ads.inhouse.{0}.cta", idx));
                string appIdIOs = SettingsHelper.GetLocalisationSettings().GetLocalisation().GetString(string.Format("ads.inhouse.{0}.id.ios", idx));
                string urlSchemeIOs = SettingsHelper.GetLocalisationSettings().GetLocalisation().GetString(string.Format("ads.inhouse.{0}.urlscheme.ios", idx));
                string appIdTVOs = SettingsHelper.GetLocalisationSettings().GetLocalisation().GetString(string.Format("ads.inhouse.{0}.link.tvos", idx));
                string urlSchemeTVOs = SettingsHelper.GetLocalisationSettings().GetLocalisation().GetString(string.Format("ads.inhouse.{0}.urlscheme.tvos", idx));
                string appIdGP = SettingsHelper.GetLocalisationSettings().GetLocalisation().GetString(string.Format("ads.inhouse.{0}.id.googleplay", idx));
                string appIdGPTV = SettingsHelper.GetLocalisationSettings().GetLocalisation().GetString(string.Format("ads.inhouse.{0}.id.googleplaytv", idx));
                string appIdAmazon = SettingsHelper.GetLocalisationSettings().GetLocalisation().GetString(string.Format("ads.inhouse.{0}.id.amazon", idx));
                string appIdAmazontv = SettingsHelper.GetLocalisationSettings().GetLocalisation().GetString(string.Format("ads.inhouse.{0}.id.amazontv", idx));
                // int.Parse throws on a non-numeric index string; in that case nothing is cached
                // and the next call tries again.
                int imageIndex = int.Parse(SettingsHelper.GetLocalisationSettings().GetLocalisation().GetString(string.Format("ads.inhouse.{0}.index", idx)));

                string appIsIAP = SettingsHelper.GetLocalisationSettings().GetLocalisation().GetString(string.Format("ads.inhouse.{0}.isiap", idx));
                // Only "true" or "1", compared case-insensitively, mark the ad as an in-app
                // purchase. "TRUE" gives true, while "yes" or an empty string gives false.
                bool isIAP = !(String.IsNullOrEmpty(appIsIAP) || !(String.Compare(appIsIAP, "true", true) == 0 || String.Compare(appIsIAP, "1", true) == 0));

                // An index at or past an array's length yields a null sprite. For example, index 4
                // with three icons gives no icon, so an ad may lack some of its images.
                Sprite icon = InHouseAdsIcons.Length <= imageIndex ? null : InHouseAdsIcons[imageIndex];
                Sprite banner = InHouseAdsBanners.Length <= imageIndex ? null : InHouseAdsBanners[imageIndex];
                Sprite interstitial = InHouseAdsInterstitials.Length <= imageIndex ? null : InHouseAdsInterstitials[imageIndex];
				result = new InHouseAdInfo(title, description, cta, appIdIOs, appIdTVOs, appIdGP, appIdGPTV, appIdAmazon, appIdAmazontv, urlSchemeIOs, urlSchemeTVOs, icon, banner, interstitial, isIAP);

                // The indexer is used instead of Add, so storing never conflicts with an existing
                // key.
                InHouseAdInfo[idx] = result;
            }

            return result;
        }

        /// <summary>
        /// Sets the shared window's ad source, opens it through UIManager and attaches onClose, so
        /// the caller runs its follow-up when the window closes.
        /// </summary>
        protected void ShowNativeInterstitial(Action onClose, NativeAdSource interstitialSource)
        {
            // The source is written to the shared reference before OpenWindow is called with that
            // same reference.
            NativeInterstitial.NativeAdSource = interstitialSource;
            var window = (NativeInterstitialWindow)UIManager.Instance.OpenWindow(NativeInterstitial);
            // The cast expects OpenWindow to return the NativeInterstitialWindow instance; the
            // close action is attached only after opening.
            window.OnAdditionalCloseAction = onClose;
        }

        public void ShowInHouseInterstitial(Action onClose)
        {
            // Shared window with in-house ad content.
            this.ShowNativeInterstitial(onClose, NativeAdSource.InHouse);
        }

        public void ShowPubNativeInterstitial(Action onClose)
        {
            // Shared window with PubNative ad content.
            this.ShowNativeInterstitial(onClose, NativeAdSource.PubNative);
        }

        /// <summary>
        /// Only broadcasts InterstitialOpened to other listeners; no banner or timer state changes
        /// here.
        /// </summary>
        public void InterstitialOpened()
        {
            if (Logging.Logging.IsDebugging) Logging.Logging.Log(this, "InterstitialOpened");

            EventManager.Instance.InvokeListeners("InterstitialOpened");
        }

        /// <summary>
        /// After an interstitial closes, listeners are told, the next slot is scheduled (a no-op
        /// while a timer is pending) and banners are brought back, subject to ShowBanner's own
        /// conditions.
        /// </summary>
        public void InterstitialClosed()
        {
            if (Logging.Logging.IsDebugging) Logging.Logging.Log(this, "InterstitialClosed");

            EventManager.Instance.InvokeListeners("InterstitialClosed");
            WireInterstitialIfRequired();
            ShowBanner();
        }

        /// <summary>
        /// A banner that finishes opening while a full-screen window covers the screen is closed
        /// again at once, so it does not stay on top of that window.
        /// </summary>
        public void BannerOpened()
        {
            // Broadcast comes first, so listeners hear of every banner, including one that is
            // closed immediately afterwards.
            EventManager.Instance.InvokeListeners("BannerOpened");

            if (this.FullscreenShown)
            {
                this.BannerSettings.CloseAllBanners();
            }
        }

        /// <summary>
        /// Only broadcasts BannerClosed; no rewiring happens here.
        /// </summary>
        public void BannerClosed()
        {
            EventManager.Instance.InvokeListeners("BannerClosed");
        }

        /// <summary>
        /// Shows the shared native banner with in-house content at the given position, not at the
        /// BannerPosition field.
        /// </summary>
        public void ShowInHouseBanner(BannerPosition position)
        {
            this.ShowNativeBanner(position, NativeAdSource.InHouse);
        }

        protected void ShowNativeBanner(BannerPosition position, NativeAdSource bannerSource)
        {
            this.NativeBanner.AdSource = bannerSource;
            this.NativeBanner.Position = position;
            this.NativeBanner.Show();
        }

        /// <summary>
        /// Hides the shared native banner view that ShowInHouseBanner uses.
        /// </summary>
        public void CloseInHouseBanner()
        {
            this.NativeBanner.Hide();
        }

        /// <summary>
        /// Each call returns a fresh clone of the template, so every carousel gets its own ad
        /// instance.
        /// </summary>
        public NativeAd GetNewCarouselNativeAd()
        {
            var bannerCarousel = this.NativeCarouselAd.Clone();
            return bannerCarousel;
        }

        /// <summary>
        /// Schedules ShowInterstitial through Unity's Invoke unless one is already pending. It
        /// waits InterstitialInitialSeconds before the first slot, InterstitialIntervalSeconds
        /// afterwards, and a fixed 10 seconds when shownAgainASAP requests a quick retry.
        /// </summary>
        void WireInterstitialIfRequired(bool shownAgainASAP = false)
        {
            // This guard keeps a single pending timer. Callers that need a different delay must
            // call ClearWireInterstitial first, as ShowInterstitial's retry branch does.
            if (this.InterstitialWired)
            {
                return;
            }

            if (!shownAgainASAP)
            {
                // if none shown not shown yet it's initial delay on app start
                if (this.InterstitialShows == 0)
                {
                    // With the defaults of 10 seconds each, both branches wait 10 s; they differ
                    // only when the public fields are changed.
                    Invoke("ShowInterstitial", this.InterstitialInitialSeconds);
                }
                else
                {
                    Invoke("ShowInterstitial", this.InterstitialIntervalSeconds);
                }
            }
            else
            {
                // Retry delay used when ShowInterstitial found a window open or no fullscreen
                // provider.
                Invoke("ShowInterstitial", 10);
            }

            // The flag is set after Invoke, so any further wiring attempt returns early until the
            // timer is cleared.
            this.InterstitialWired = true;
        }

        /// <summary>
        /// Cancels the pending ShowInterstitial Invoke and clears the flag, so the next Wire call
        /// can schedule again.
        /// </summary>
        void ClearWireInterstitial()
        {
            CancelInvoke("ShowInterstitial");
            this.InterstitialWired = false;
        }

        /// <summary>
        /// Chance, from 0 to 1, that a due non-premium slot first tries the buy-premium teaser; 0.1
        /// means about one slot in ten.
        /// </summary>
        [SerializeField]
        protected float TeaserProbalility = 0.1f;

        /// <summary>
        /// Chance, from 0 to 1, that a due slot tries the rating teaser first. This draw happens
        /// for premium users too.
        /// </summary>
        [SerializeField]
        protected float RatingProbalility = 0.1f;

        /// <summary>
        /// Timer target. When no window is open and a provider has a fullscreen ad, it fills the
        /// slot with a rating teaser, a premium teaser or the provider's interstitial, in that
        /// order of preference. Otherwise it reschedules itself 10 seconds later.
        /// </summary>
        void ShowInterstitial()
        {
            var fullscreen = this.InterstitialSettings.GetNextAvailableFullscreen();
            if (!WindowOpen && fullscreen != null && fullscreen.HasFullscreen())
            {
                // Premium is read once, so every branch below judges the same state.
                ObscuredBool premiumVersion = UIInterface.GetBindingPremiumVersion().DataValue;
                bool teaserShown = false;

                // Random.value lies in [0,1]. With RatingProbalility 0.1, a draw of 0.05 tries the
                // rating teaser and a draw of 0.5 skips it.
                if (UnityEngine.Random.value < RatingProbalility)
                {
                    teaserShown = ShowRatingTeaser();
                }

                // Premium users, and slots already filled by the rating teaser, skip both the
                // premium teaser and the interstitial.
                if ((!(bool)premiumVersion) && (!teaserShown))
                {
                    if (UnityEngine.Random.value < TeaserProbalility)
                    {
                        teaserShown = ShowBuyPremiumVersionTeaser();
                    }

                    if (!teaserShown)
                    {
                        // Banners are closed before the fullscreen ad so they do not overlap it;
                        // InterstitialClosed brings them back later.
                        CloseBanners();
                        teaserShown = fullscreen.ShowFullscreen();
                        if (!teaserShown)
                        {
                            // If the fullscreen ad did not start, the banners closed just above
                            // are restored.
                            ShowBanner();
                        }
                    }
                }

                // A premium user's slot counts as handled even when nothing was shown, so the
                // counter advances and the timer flag clears.
                if (((bool)premiumVersion) || teaserShown)
                {
                    this.InterstitialShows++;
                    // The flag is cleared but nothing is scheduled here. The next slot is wired
                    // when a teaser dialog is dismissed or when the interstitial reports closing.
                    ClearWireInterstitial();
                }
            }
            else
            {
                // Busy screen or no provider: cancel and reschedule with the 10-second retry
                // delay.
                ClearWireInterstitial();
                WireInterstitialIfRequired(true);
            }
        }

        /// <summary>
        /// Returns false for premium users. Otherwise it opens the teaser and returns true as soon
        /// as the dialog is requested. Closing the dialog or pressing its button rewires the
        /// interstitial timer, and the button also opens the purchase window.
        /// </summary>
        bool ShowBuyPremiumVersionTeaser()
        {
            if ((bool)UIInterface.GetBindingPremiumVersion().DataValue)
            {
                return false;
            }

            UIInterface.OpenDialog(UIManager.Instance.LocalisationSettings.GetLocalisation().GetString(TEASERFULLVERSION_TITLE_LOCALISATION_ID),
                                   UIManager.Instance.LocalisationSettings.GetLocalisation().GetString(TEASERFULLVERSION_MESSAGE_LOCALISATION_ID),
                                   () =>
                {
                    WireInterstitialIfRequired();
                },
                UIManager.Instance.LocalisationSettings.GetLocalisation().GetString(TEASERFULLVERSION_BUTTON_LOCALISATION_ID),
                () =>
                {
                    // The purchase window opens before the next interstitial countdown is started.
                    OpenInAppPurchaseWindow();

                    WireInterstitialIfRequired();
                },
                null, null, null, null, PremiumTeaser);
            return true;
        }

        /// <summary>
        /// Opens the rating prompt only while the show-rating binding is true and the rating
        /// service allows a dialog; returns whether the prompt was opened.
        /// </summary>
        bool ShowRatingTeaser()
        {
            if (!UIInterface.GetBindingShowRating().DataValue)
            {
                return false;
            }

            if (!RatingSettings.GetRating().CanShowRatingDialog())
            {
                return false;
            }

            // Every exit path, including the close action, rewires the interstitial timer, so the
            // ad schedule resumes after the prompt.
            UIInterface.OpenDialog(UIManager.Instance.LocalisationSettings.GetLocalisation().GetString(TEASERRATING_TITLE_LOCALISATION_ID),
                                   UIManager.Instance.LocalisationSettings.GetLocalisation().GetString(TEASERRATING_MESSAGE_LOCALISATION_ID),
                                   () =>
                {
                    WireInterstitialIfRequired();
                },
                UIManager.Instance.LocalisationSettings.GetLocalisation().GetString(TEASERRATING_NOW_LOCALISATION_ID),
                () =>
                {
                    // Rate now: the show-rating binding is switched off only from inside the
                    // rating dialog's callback, while the interstitial timer is rewired right
                    // away.
                    RatingSettings.GetRating().ShowRatingDialog(() =>
                            {
                                    UIInterface.GetBindingShowRating().AsWritable().DataValue = false;
                            });
                    WireInterstitialIfRequired();
                },
                UIManager.Instance.LocalisationSettings.GetLocalisation().GetString(TEASERRATING_LATER_LOCALISATION_ID),
                ()=>
                {
                    WireInterstitialIfRequired();
                },
                UIManager.Instance.LocalisationSettings.GetLocalisation().GetString(TEASERRATING_NEVER_LOCALISATION_ID),
                ()=>
                {
                    // Never: with the binding false, ShowRatingTeaser returns false for as long as
                    // it stays off.
                    UIInterface.GetBindingShowRating().AsWritable().DataValue = false;
                    WireInterstitialIfRequired();
                },
                null);

            return true;
        }

        /// <summary>
        /// Restarts the interstitial schedule as if the app had just started: it cancels any
        /// pending timer, zeroes the counter so the initial delay applies, and wires again.
        /// </summary>
        void InterstitialAssumeNewStart()
        {
            // if user was not on app for x minutes restart fresh wireing
            ClearWireInterstitial();

            this.InterstitialShows = 0;

            WireInterstitialIfRequired();
        }

        /// <summary>
        /// Follows the CustomizeDeco option by subscribing to its changes and applying the current
        /// value at once, so a mode already active at start is honoured. It does nothing if the
        /// binding is missing.
        /// </summary>
        void WireBannerAndEditDecoMode()
        {
            var binding = UIInterface.GetBindingOptionSelected("CustomizeDeco");
            if (binding != null)
            {
                binding.OnDataChangedAdvanced += BannerAndEditDecoModeChangedHandler;
                this.BannerAndEditDecoModeChangedHandler(binding.DataValue);
            }
        }

        /// <summary>
        /// Window-manager events for full-screen coverage drive FullscreenShown and banner
        /// visibility.
        /// </summary>
        void WireBannerAndWindowOpen()
        {
            EventManager.Instance.AddListener("WindowManager.CoversScreenStartBefore", FirstFullscreenWindowStartsOpening);
            EventManager.Instance.AddListener("WindowManager.CoversScreenEndAfter", LastFullscreenWindowClosed);
        }

        /// <summary>
        /// The flag is set before banners close, so a banner that reports opening during this time
        /// is closed by BannerOpened.
        /// </summary>
        void FirstFullscreenWindowStartsOpening()
        {
            this.FullscreenShown = true;
            CloseBanners();
        }

        /// <summary>
        /// Clearing the flag does not force a banner, because ShowBanner still checks premium, edit
        /// mode and TV.
        /// </summary>
        void LastFullscreenWindowClosed()
        {
            this.FullscreenShown = false;
            ShowBanner();
        }

        /// <summary>
        /// Entering edit mode closes banners and cancels the pending banner timer. Leaving it
        /// schedules a banner with the NearlyImmediate delay.
        /// </summary>
        void BannerAndEditDecoModeChangedHandler(bool enabled)
        {
            InEditDeco = enabled;
            if (enabled)
            {
                CloseBanners();
            }
            else
            {
                WireBannerIfRequired(WireBannerMode.NearlyImmediate);
            }
        }

        /// <summary>
        /// Timer target and direct entry point. It drops any pending banner timer, then requests
        /// the next banner only when the user is not premium, not editing decorations, no
        /// full-screen window is showing and the build is not a TV. If the provider reports failure
        /// and no timer is pending, it schedules a retry with the Normal delay.
        /// </summary>
        void ShowBanner()
        {
            // Clearing first means a direct call replaces a pending timer instead of leading to a
            // second show.
            ClearWireBanner();
            if (!(bool)UIInterface.GetBindingPremiumVersion().DataValue && !InEditDeco && !FullscreenShown && (!BuildTarget.IsAnyTV(false)))
            {
                // The callback may run later, so it checks BannerWired again and does not stack a
                // retry on a timer that was wired in the meantime.
                BannerSettings.ShowNextAvailableBanner((result, bannerType) =>
                    {
                        if (!result && !BannerWired)
                        {
                            ClearWireBanner();
                            WireBannerIfRequired();
                        }
                    });
            }
        }

        /// <summary>
        /// Schedules ShowBanner once, using the delay that WireBannerModeExtensions.GetDelay
        /// returns for the mode; skipped while a banner timer is pending.
        /// </summary>
        void WireBannerIfRequired(WireBannerMode mode = WireBannerMode.Normal)
        {
            if (this.BannerWired)
            {
                return;
            }

            // Example: leaving edit mode passes NearlyImmediate, Start passes InitialStart, and
            // the failure retry in ShowBanner uses the default Normal.
            Invoke("ShowBanner", WireBannerModeExtensions.GetDelay(mode));

            this.BannerWired = true;
        }

        /// <summary>
        /// Cancels the pending ShowBanner Invoke and clears its flag.
        /// </summary>
        void ClearWireBanner()
        {
            CancelInvoke("ShowBanner");
            this.BannerWired = false;
        }

        /// <summary>
        /// Banners hide while a dialog is up; OnCloseDialog brings them back under ShowBanner's
        /// conditions.
        /// </summary>
        public void OnOpenDialog()
        {
            CloseBanners();
        }

        public void OnCloseDialog()
        {
            ShowBanner();
        }

        /// <summary>
        /// Used wherever the screen becomes covered. It also cancels the pending banner timer, so
        /// no banner appears under the covering view.
        /// </summary>
        void CloseBanners()
        {
            ClearWireBanner();
            BannerSettings.CloseAllBanners();
        }

        /// <summary>
        /// Minimum pause, in minutes, for OnApplicationPause to treat resuming as a fresh start.
        /// With 5, a 4-minute pause keeps the schedule and a 5-minute pause resets it.
        /// </summary>
        [SerializeField]
        protected int MinutesPauseToCountAsFreshStart = 5;

        // Notification
        public void PersistExternalSettings(List<List<String>> data)
        {
            // Passes the lists to UIInterface's persistence hook; the testing setup in Awake
            // registers a listener that saves them to externalSettings.
            UIInterface.InvokePersistExternalSettings(data);
        }

        public void PersistNotifications(List<List<String>> data)
        {
            // Same hand-off for notification state, saved under notification in testing.
            UIInterface.InvokePersistNotifications(data);
        }

        public void NotificationEnteredFinishedState(NotificationClientState clientState, NotificationFinishedStates finishedState)
        {
            // Relays the notification state change to UIInterface without any local handling.
            UIInterface.InvokeNotificationEnteredFinishedState(clientState, finishedState);
        }

        /// <summary>
        /// Keys for the IAP discount dialog, which has yes, no and later buttons besides close.
        /// </summary>
        private string NOTIFICATION_IAP_TITLE_LOCALISATION_ID = "notifications.iap.title";
        private string NOTIFICATION_IAP_TEXT_LOCALISATION_ID = "notifications.iap.message";
        private string NOTIFICATION_IAP_NO_LOCALISATION_ID = "notifications.iap.no";
        private string NOTIFICATION_IAP_YES_LOCALISATION_ID = "notifications.iap.yes";
        private string NOTIFICATION_IAP_LATER_LOCALISATION_ID = "notifications.iap.later";

        /// <summary>
        /// Notification timing mirrors the interstitial fields: an initial delay before the first
        /// shown notification, then the interval.
        /// </summary>
        [HideInInspector]
        public int NotificationInitialSeconds = 10;
        [HideInInspector]
        public int NotificationIntervalSeconds = 10;

        /// <summary>
        /// Notifications shown since the last fresh start, incremented by each Show method before
        /// the user answers.
        /// </summary>
        private int NotificationShows = 0;

        // true if the invoke call was done and not yet invoked.
        private bool NotificationWired = false;


        /// <summary>
        /// Shared ending for notification dialogs: record the outcome, restart the timer (interval
        /// or initial delay depending on NotificationShows) and save notification state if it
        /// changed.
        /// </summary>
        void DefaultNeutralHandling(ShowableNotification notification)
        {
            notification.WasHandledNeutral();
            // Clear comes before wire; otherwise a pending timer would make
            // WireNotificationIfRequired return without scheduling.
            ClearWireNotification();
            WireNotificationIfRequired();
            NetworkSettings.GetNetwork().GetNotifications().SavePersistentStateIfDirty();
        }

        /// <summary>
        /// Same sequence as the neutral handler, but records a positive outcome.
        /// </summary>
        void DefaultPositiveHandling(ShowableNotification notification)
        {
            notification.WasHandledPositive();
            ClearWireNotification();
            WireNotificationIfRequired();
            NetworkSettings.GetNetwork().GetNotifications().SavePersistentStateIfDirty();
        }

        /// <summary>
        /// Negative outcome; only the IAP discount dialog's no button leads here.
        /// </summary>
        void DefaultNegativeHandling(ShowableNotification notification)
        {
            notification.WasHandledNegative();
            ClearWireNotification();
            WireNotificationIfRequired();
            NetworkSettings.GetNetwork().GetNotifications().SavePersistentStateIfDirty();
        }

        /// <summary>
        /// Shows an install-app notification with OK (positive) and cancel (neutral) buttons, and
        /// closing counts as neutral. The cast depends on ShowNotification having matched
        /// NotificationType first; any other type would make the cast give null.
        /// </summary>
        void ShowInstallApp(ShowableNotification notification)
        {
            var castedNotification = notification.Notification as InstallAppNotification;

            UIInterface.OpenDialog(castedNotification.Title, castedNotification.Text, () =>
                {
                    DefaultNeutralHandling(notification);
                },
                UIManager.Instance.LocalisationSettings.GetLocalisation().GetString("ui.dialog.button.ok"),
                () =>
                {
                    DefaultPositiveHandling(notification);
                },
                UIManager.Instance.LocalisationSettings.GetLocalisation().GetString("ui.dialog.button.cancel"),
                () =>
                {
                    DefaultNeutralHandling(notification);
                },
                null, null, castedNotification.SpritePicture);

            // Shown state and counter update right after the dialog is requested, not when it is
            // answered.
            notification.WasShown();
            this.NotificationShows++;
        }

        /// <summary>
        /// Same dialog layout as ShowInstallApp, but OK also opens the notification's UrlAction
        /// after the positive outcome is recorded.
        /// </summary>
        void ShowMessageWithIcon(ShowableNotification notification)
        {
            var castedNotification = notification.Notification as TextPictureActionNotification;

            UIInterface.OpenDialog(castedNotification.Title, castedNotification.Text, () =>
                {
                    DefaultNeutralHandling(notification);
                },
                UIManager.Instance.LocalisationSettings.GetLocalisation().GetString("ui.dialog.button.ok"),
                () =>
                {
                    DefaultPositiveHandling(notification);
                    // The URL opens only after the positive handling has rewired the timer and
                    // saved state.
                    Application.OpenURL(castedNotification.UrlAction);
                },
                UIManager.Instance.LocalisationSettings.GetLocalisation().GetString("ui.dialog.button.cancel"),
                () =>
                {
                    DefaultNeutralHandling(notification);
                },
                null, null, castedNotification.SpritePicture);

            notification.WasShown();
            this.NotificationShows++;
        }

        /// <summary>
        /// Discount offer: yes opens the purchase window in discount mode and counts as positive,
        /// no is negative, and later or close are neutral.
        /// </summary>
        void ShowIAPDiscount(ShowableNotification notification)
        {
            UIInterface.OpenDialog(UIManager.Instance.LocalisationSettings.GetLocalisation().GetString(NOTIFICATION_IAP_TITLE_LOCALISATION_ID),
                                   UIManager.Instance.LocalisationSettings.GetLocalisation().GetString(NOTIFICATION_IAP_TEXT_LOCALISATION_ID),
                                   () =>
                {
                    DefaultNeutralHandling(notification);
                },
                UIManager.Instance.LocalisationSettings.GetLocalisation().GetString(NOTIFICATION_IAP_YES_LOCALISATION_ID),
                () =>
                {
                    // The discounted flag applies only to this opening of the purchase window.
                    OpenInAppPurchaseWindow(true);
                    DefaultPositiveHandling(notification);
                },
                UIManager.Instance.LocalisationSettings.GetLocalisation().GetString(NOTIFICATION_IAP_NO_LOCALISATION_ID),
                () =>
                {
                    DefaultNegativeHandling(notification);
                },
                UIManager.Instance.LocalisationSettings.GetLocalisation().GetString(NOTIFICATION_IAP_LATER_LOCALISATION_ID),
                () =>
                {
                    DefaultNeutralHandling(notification);
                },
                null);

            notification.WasShown();
            this.NotificationShows++;
        }

        /// <summary>
        /// Counterpart of WireInterstitialIfRequired for ShowNotification, with the same three
        /// delays and the same one-pending-timer guard.
        /// </summary>
        void WireNotificationIfRequired(bool shownAgainASAP = false)
        {
            if (this.NotificationWired)
            {
                return;
            }

            if (!shownAgainASAP)
            {
                // if none shown not shown yet it's initial delay on app start
                if (this.NotificationShows == 0)
                {
                    Invoke("ShowNotification", this.NotificationInitialSeconds);
                }
                else
                {
                    Invoke("ShowNotification", this.NotificationIntervalSeconds);
                }
            }
            else
            {
                // Retry delay used when ShowNotification found a window open or nothing to show.
                Invoke("ShowNotification", 10);
            }

            this.NotificationWired = true;
        }


        /// <summary>
        /// Cancels the pending ShowNotification Invoke and clears its flag.
        /// </summary>
        void ClearWireNotification()
        {
            CancelInvoke("ShowNotification");
            this.NotificationWired = false;
        }

        /// <summary>
        /// Timer target. When no window is open, it walks the notifications in order and shows the
        /// first one that fits; otherwise it retries in 10 seconds.
        /// </summary>
        void ShowNotification()
        {
            var notifications = NetworkSettings.GetNetwork().GetNotifications().GetNotifications();
            if (Logging.Logging.IsDebugging) Logging.Logging.Log(this, "ShowNotification: " + notifications.Length);
            if ((!WindowOpen) && (notifications != null) && (notifications.Length > 0))
            {
                // Example: with [IAPDiscount, InstallApp] and a premium user, the discount entry
                // is skipped and the install dialog is shown.
                for (int i = 0; i < notifications.Length; i++)
                {
                    var notification = notifications[i];

                    // Discount offers are skipped for premium users, and the search continues with
                    // the next entry.
                    if (notification.NotificationType == NotificationTypes.IAPDiscount)
                    {
                        if (!(bool)UIInterface.GetBindingPremiumVersion().DataValue)
                        {
                            ShowIAPDiscount(notification);
                            break;
                        }
                        continue;
                    }

                    if (notification.NotificationType == NotificationTypes.TextPictureAction)
                    {
                        ShowMessageWithIcon(notification);
                        break;
                    }

                    // Entries of any other type fail all three checks and are passed over.
                    if (notification.NotificationType == NotificationTypes.InstallApp)
                    {
                        ShowInstallApp(notification);
                        break;
                    }
                }
            }
            else
            {
                // Open window or empty list: retry after 10 seconds.
                ClearWireNotification();
                WireNotificationIfRequired(true);
            }
        }

        /// <summary>
        /// Notification counterpart of InterstitialAssumeNewStart; the next notification waits the
        /// initial delay.
        /// </summary>
        void NotificationAssumeNewStart()
        {
            // if user was not on app for x minutes restart fresh wireing
            ClearWireNotification();

            this.NotificationShows = 0;

            WireNotificationIfRequired();
        }

        /// <summary>
        /// Settings objects are assigned from outside and dereferenced directly by the methods
        /// here, so they must be set before Start wires listeners and timers.
        /// </summary>
        public RatingSettings RatingSettings { get; set; }

        public InterstitialSettings InterstitialSettings { get; set; } 

        public BannerSettings BannerSettings { get; set; }

        public NativeSettings NativeSettings { get; set; }

        public Network.NetworkSettings NetworkSettings { get; set; }

        public BillingSettings BillingSettings { get; set; }

        /// <summary>
        /// Registers a back-key handler. Outside edit-deco mode it asks whether to quit; inside, it
        /// sends the CustomizeDecoExit action, so the key leaves the mode instead.
        /// </summary>
        public void SetupBackKeyQuitApp()
        {
            OnBackKeyPressedDelegate onBackKeyPressed = () =>
            {
                if (!UIInterface.IsInEditDecoMode())
                {
                    UIInterface.OpenDialog(UIManager.Instance.LocalisationSettings.GetLocalisation().GetString(EXIT_MESSAGE_TITLE_LOCALISATION_ID),
                                           UIManager.Instance.LocalisationSettings.GetLocalisation().GetString(EXIT_MESSAGE_MESSAGE_LOCALISATION_ID),
                                           null,
                        UIManager.Instance.LocalisationSettings.GetLocalisation().GetString("ui.dialog.button.yes"),
                        () =>
                        {
                            // Only the yes button quits; no and close pass null actions.
                            Application.Quit();
                        },
                        UIManager.Instance.LocalisationSettings.GetLocalisation().GetString("ui.dialog.button.no"),
                        null,
                        null, null, null);
                }
                else
                {
                    EventManager.Instance.InvokeListeners("ActionPressed", "CustomizeDecoExit");
                }
            };
            // The handler is registered with BackKeyHandler through PushDelegate.
            BackKeyHandler.Instance.PushDelegate(onBackKeyPressed);
        }

        /// <summary>
        /// Runs only in testing mode and sets up the UI on its own. Persisted state is injected
        /// between Setup0 and Setup1, and bindings and listeners are wired between Setup1 and
        /// Setup2.
        /// </summary>
        void Awake()
        {
            if (Testing)
            {
                UIInterface.Setup0ToBeCalledAtTheVeryBeginning();

                Application.targetFrameRate = IsMyReefInstalledMinutesToRecompute;

                string settingsBucket = "ttt"; // unique string for each setup

                // Bucket name passed to GetPersistenceSettings; the three lists below are stored
                // under it.
                PersistenceSettings persistence = SettingsHelper.GetPersistenceSettings(settingsBucket);

                List<List<string>> billing;
                // Lists load under the fixed key "a" and the listeners below save them under the
                // same names, so test state carries over between runs.
                persistence.GetPersistenceFileSystem().LoadStringsList("a", "billing", out billing);

                List<List<string>> notification;
                persistence.GetPersistenceFileSystem().LoadStringsList("a", "notification", out notification);

                List<List<string>> externalSettings;
                persistence.GetPersistenceFileSystem().LoadStringsList("a", "externalSettings", out externalSettings);

                // Injection happens before Setup1, which its name ties to running after game
                // progress is loaded.
                UIInterface.InjectBillingPersistedState(billing);
                UIInterface.InjectNotificationsPersistedState(notification);
                UIInterface.InjectExternalSettingsPersistedState(externalSettings);

                UIInterface.Setup1ToBeCalledAfterGameProgressLoadedAndBeforeConnectingToUI();

                Manager.Instance.BillingSettings.GetBilling().JustTestingDoNotUseSandbox = true;

                // Called through Instance; it does its work only because Testing is true here.
                Instance.WireUIForTesting();

                // persist testing settings:
                UIInterface.AddListenerPersistBilling((data) =>
                {
                    persistence.GetPersistenceFileSystem().SaveStringsList("a", "billing", data);
                });

                UIInterface.AddListenerPersistNotifications((data) =>
                {
                    persistence.GetPersistenceFileSystem().SaveStringsList("a", "notification", data);
                });

                UIInterface.AddListenerPersistExternalSettings((data) =>
                {
                    persistence.GetPersistenceFileSystem().SaveStringsList("a", "externalSettings", data);
                });

                // Exactly one tank option ends up selected: with selectedWorld = 1 only index 1,
                // SelectTank2, is set true, and the other four are set false.
                string[] variation1 = { "SelectTank1", "SelectTank2", "SelectTank3", "SelectTank4", "SelectTank5" };
                int selectedWorld = 1;
                for (int i = 0; i < variation1.Length; i++)
                {
                    var should = selectedWorld == i;
                    UIInterface.GetBindingOptionSelected(variation1[i]).AsWritable().DataValue = should;
                }

                // Final setup step, after all bindings and listeners above exist.
                UIInterface.Setup2ToBeCalledAfterConnectionToUIEstablished();
            }
        }

        /// <summary>
        /// With Testing on, it feeds the UI sample data and logging listeners. With Testing off, it
        /// destroys the test background object.
        /// </summary>
        public void WireUIForTesting()
        {
            if (Testing)
            {
                // Customize Fish
                UIInterface.SetCustomizeFishSelectionChangedHandler((model) =>
                    {
                        // Models flagged ShouldBeIgnoredByLogic leave the bindings untouched.
                        if (!model.ShouldBeIgnoredByLogic())
                        {
                            UIInterface.GetBindingCustomizeFishSelectedFishName().AsWritable().DataValue = model.ToString();
                            // Fake premium flag: a hash of 157 leaves 57 and counts as premium, 42
                            // does not. Negative hashes give remainders of 0 or less and never
                            // count.
                            UIInterface.GetBindingCustomizeFishSelectedFishPremium().AsWritable().DataValue = model.GetHashCode() % 100 > 50;
                        }
                    });

                // Customize Deco
                UIInterface.SetCustomizeDecoSelectionChangedHandler((model) =>
                    {
                        if (!model.ShouldBeIgnoredByLogic())
                        {
                            UIInterface.GetBindingCustomizeDecoSelectedDecoName().AsWritable().DataValue = model.ToString();
                            UIInterface.GetBindingCustomizeDecoSelectedDecoIsPremium().AsWritable().DataValue = model.GetHashCode() % 100 > 50;
                        }
                    });

                // Customize Gravel
                UIInterface.SetCustomizeGravelSelectionChangedHandler((model) =>
                    {
                        if (!model.ShouldBeIgnoredByLogic())
                        {
                            UIInterface.GetBindingCustomizeGravelSelectedGravelName().AsWritable().DataValue = model.ToString();
                            UIInterface.GetBindingCustomizeGravelSelectedGravelIsPremium().AsWritable().DataValue = model.GetHashCode() % 100 > 50;
                        }
                    });

                    // Customize Background
                UIInterface.SetCustomizeBackgroundSelectionChangedHandler((model) =>
                    {
                        if (!model.ShouldBeIgnoredByLogic())
                        {
                            UIInterface.GetBindingCustomizeBackgroundSelectedBackgroundName().AsWritable().DataValue = model.ToString();
                            UIInterface.GetBindingCustomizeBackgroundSelectedBackgroundIsPremium().AsWritable().DataValue = model.GetHashCode() % 100 > 50;
                        }
                    });

                // Fishes
                CarouselItemModel fish11 = new TestCarouselItemModel(0);
                // The marked item has id 0 but sits fifth, after ids 1 to 4, so the initial
                // selection is not the first list entry; the list holds 25 items.
                List<CarouselItemModel> fishes2 = new List<CarouselItemModel>();
                fishes2.Add(new TestCarouselItemModel(1));
                fishes2.Add(new TestCarouselItemModel(2));
                fishes2.Add(new TestCarouselItemModel(3));
                fishes2.Add(new TestCarouselItemModel(4));
                fishes2.Add(fish11);
                fishes2.Add(new TestCarouselItemModel(5));
                fishes2.Add(new TestCarouselItemModel(6));
                fishes2.Add(new TestCarouselItemModel(7));
                fishes2.Add(new TestCarouselItemModel(8));
                fishes2.Add(new TestCarouselItemModel(9));
                fishes2.Add(new TestCarouselItemModel(10));
                fishes2.Add(new TestCarouselItemModel(11));
                fishes2.Add(new TestCarouselItemModel(12));
                fishes2.Add(new TestCarouselItemModel(13));
                fishes2.Add(new TestCarouselItemModel(14));
                fishes2.Add(new TestCarouselItemModel(15));
                fishes2.Add(new TestCarouselItemModel(16));
                fishes2.Add(new TestCarouselItemModel(17));
                fishes2.Add(new TestCarouselItemModel(18));
                fishes2.Add(new TestCarouselItemModel(19));
                fishes2.Add(new TestCarouselItemModel(20));
                fishes2.Add(new TestCarouselItemModel(21));
                fishes2.Add(new TestCarouselItemModel(22));
                fishes2.Add(new TestCarouselItemModel(23));
                fishes2.Add(new TestCarouselItemModel(24));
                UIInterface.SetFishesForCustomizeFish(fishes2);
                UIInterface.SetInitialFishForCustomizeFish(fish11);

                // Decos
                CarouselItemModel deco11 = new TestCarouselItemModel(10);
                // Decos, gravels and backgrounds follow one pattern: four items, then the initial
                // item appended last, five in all.
                List<CarouselItemModel> decos = new List<CarouselItemModel>();
                decos.Add(new TestCarouselItemModel(11));
                decos.Add(new TestCarouselItemModel(12));
                decos.Add(new TestCarouselItemModel(13));
                decos.Add(new TestCarouselItemModel(14));
                decos.Add(deco11);
                UIInterface.SetDecosForCustomizeDeco(decos);
                UIInterface.SetInitialDecoForCustomizeDeco(deco11);

                // Gravels
                CarouselItemModel gravel11 = new TestCarouselItemModel(100);
                List<CarouselItemModel> gravels = new List<CarouselItemModel>();
                gravels.Add(new TestCarouselItemModel(110));
                gravels.Add(new TestCarouselItemModel(120));
                gravels.Add(new TestCarouselItemModel(130));
                gravels.Add(new TestCarouselItemModel(140));
                gravels.Add(gravel11);
                UIInterface.SetGravelsForCustomizeGravel(gravels);
                UIInterface.SetInitialGravelForCustomizeGravel(gravel11);

                // Backgrounds
                CarouselItemModel background11 = new TestCarouselItemModel(200);
                List<CarouselItemModel> backgrounds = new List<CarouselItemModel>();
                backgrounds.Add(new TestCarouselItemModel(210));
                backgrounds.Add(new TestCarouselItemModel(220));
                backgrounds.Add(new TestCarouselItemModel(230));
                backgrounds.Add(new TestCarouselItemModel(240));
                backgrounds.Add(background11);
                UIInterface.SetBackgroundsForCustomizeBackground(backgrounds);
                UIInterface.SetInitialBackgroundForCustomizeBackground(background11);

                // Logs every pointer-down on an action button.
                EventManager.Instance.AddListener("ActionPointerDown", (string buttonName) =>
                    {
                        Debug.Log("Down BB2: " + buttonName);
                    });

                // Test actions reuse several buttons to change bindings. For example, InteractFood
                // or SelectTank3 flips premium, which runs PremiumVersionChanged through WireIAP's
                // subscription.
                EventManager.Instance.AddListener("ActionPressed", (string buttonName) =>
                    {
                        Debug.Log("Pressed BB2: " + buttonName);
                        if (buttonName.Equals("CustomizeDecoExit"))
                        {
                            UIInterface.GetBindingOptionSelected("CustomizeDeco").AsWritable().DataValue = false;
                        }
                        if (buttonName.Equals("CustomizeSelectedDecoDelete"))
                        {
                            // The pattern match skips null values. The replacement moves the deco
                            // by 50 on both axes and appends "!!" to its name, so the change is
                            // visible.
                            if (UIInterface.GetBindingCustomizeSelectedDeco().DataValue is UIInterface.CustomizeSelectedDecoInformation val)
                            {
                                var copy = new UIInterface.CustomizeSelectedDecoInformation(
                                            val.Position.x + 50, val.Position.y + 50, val.Name + "!!", val.Shown);
                                UIInterface.GetBindingCustomizeSelectedDeco().AsWritable().DataValue = copy;
                            }
                        }
                        if (buttonName.Equals("CustomizeFishRandom"))
                        {
                            // Toggles InteractLight by writing back its negation.
                            UIInterface.GetBindingOptionSelected("InteractLight").AsWritable().DataValue =
                                !UIInterface.GetBindingOptionSelected("InteractLight").AsWritable().DataValue;
                        }
                        if (buttonName.Equals("CustomizeFishClear"))
                        {
                            // Long-text dialog with buttons one and three set and button two left
                            // empty.
                            UIInterface.OpenDialog("Test Titel", "Eine längere Testnachricht um zu schauen, wie das mit den Linebreakes klappt. Dazu muss das ganze ja ziemlich lang sein. Mal sehen, wie das denn so werden wird. Ich bin gespannt.",
                                () => { Debug.Log("close pressed"); },
                                "B1 Text", () => { Debug.Log("B1 pressed"); },
                                null, null, "B3 Text", () => { Debug.Log("B3 pressed"); },
                                null);
                        }
                        if (buttonName.Equals("InteractFood") || buttonName.Equals("SelectTank3"))
                        {
                            UIInterface.GetBindingPremiumVersion().AsWritable().DataValue = !(bool)UIInterface.GetBindingPremiumVersion().DataValue;
                            Debug.Log("Set premium:" + UIInterface.GetBindingPremiumVersion().DataValue);
                        }
                    });


                // The first callback runs when rendering can stop and hides the test background;
                // the second restores it when drawing must continue.
                UIInterface.AddListenersRequiresRendering(() =>
                    {
                        Debug.Log("can stop drawing");
                        if (BackgroundForTesting != null)
                        {
                            BackgroundForTesting.SetActive(false);
                        }
                    },
                                       () =>
                    {
                        Debug.Log("must continue drawing");
                        if (BackgroundForTesting != null)
                        {
                            BackgroundForTesting.SetActive(true);
                        }
                    }
                                      );

                UIInterface.GetBindingOptionGroupOpened().OnDataChangedAdvanced += (obj) =>
                    {
                        Debug.Log("BB change: " + obj);
                    };

                UIInterface.GetBindingSettingsFishShadows().OnDataChangedAdvanced += (obj) =>
                    {
                        Debug.Log("shadows: " + obj);
                    };

                UIInterface.GetBindingSettingsAntialias().OnDataChangedAdvanced += (obj) =>
                    {
                        Debug.Log("antialias: " + obj);
                    };

                UIInterface.GetBindingSettingsFrameRateShow().OnDataChangedAdvanced += (obj) =>
                    {
                        Debug.Log("fps show: " + obj);
                    };

                UIInterface.GetBindingSettingsFrameRateHigh().OnDataChangedAdvanced += (obj) =>
                    {
                        Debug.Log("fps high: " + obj);
                    };

                UIInterface.GetBindingSettingsVolumeSfx().OnDataChangedAdvanced += (obj) =>
                    {
                        // Slider bindings deliver SliderBindingData; the cast throws if another
                        // type arrives.
                        Debug.Log("sfx: " + ((SliderBindingData)obj).Value);
                    };

                UIInterface.GetBindingSettingsVolumeBubbles().OnDataChangedAdvanced += (obj) =>
                    {
                        Debug.Log("bubble: " + ((SliderBindingData)obj).Value);
                    };

                UIInterface.GetBindingSettingsFishCount().OnDataChangedAdvanced += (obj) =>
                    {
                        Debug.Log("fish cnt: " + ((SliderBindingData)obj).Value);
                    };

                UIInterface.GetBindingSettingsPitchBubbles().OnDataChangedAdvanced += (obj) =>
                    {
                        Debug.Log("bubble pitch: " + ((SliderBindingData)obj).Value);
                    };

                UIInterface.AddListenerAutoPlaceFood((obj) =>
                    {
                        // "as MoveInfo?" yields null when the object is not a MoveInfo, so the log
                        // shows an empty value instead of throwing.
                        Debug.Log("AutoPlaceFood: " + (obj as MoveInfo?));
                    });

                UIInterface.AddListenerAutoKnock((obj) =>
                    {
                        Debug.Log("AutoKnock: " + (obj as MoveInfo?));
                    });

                UIInterface.AddListenerAutoFishCam((obj) =>
                    {
                        Debug.Log("AutoFishCam: " + (obj as MoveInfo?));
                    });
                    
                UIInterface.AddListenerAutoFishEyeCam((obj) =>
                    {
                        Debug.Log("AutoFishEyeCam: " + (obj as MoveInfo?));
                    });

                UIInterface.AddListenerMoveMode((obj) =>
                    {
                        Debug.Log("MoveMode: " + (obj as MoveInfo?));
                    });

                // The test background starts visible until the rendering callbacks hide it.
                if (BackgroundForTesting != null)
                {
                    BackgroundForTesting.SetActive(true);
                }
            }
            else
            {
                if (BackgroundForTesting != null)
                {
                    // Outside testing, the helper object is destroyed and the reference dropped,
                    // so the null checks above see null afterwards.
                    Destroy(BackgroundForTesting);
                    BackgroundForTesting = null;
                }
            }
        }

        /// <summary>
        /// Listens for the more-games action. It uses the next more-games provider when it has
        /// content, closing banners first, and shows an information dialog when none is available
        /// or it fails to open.
        /// </summary>
        void WireMoreGames()
        {
            EventManager.Instance.AddListener("ActionPressed", (string action) =>
                {
                    if (OptionSettingsMoreGames.Equals(action))
                    {
                        var moreGames = InterstitialSettings.GetNextAvailableMoreGames();
                        // opened starts out as availability and is then replaced by the actual
                        // show result.
                        bool opened = (moreGames != null && moreGames.HasMoreGames());
                        if (opened)
                        {
                            CloseBanners();
                            opened = moreGames.ShowMoreGames();
                        }
                        if (!opened)
                        {
                            UIInterface.OpenDialog(UIManager.Instance.LocalisationSettings.GetLocalisation().GetString(MOREGAMES_UNAVAILABLE_TITLE_LOCALISATION_ID),
                                                   UIManager.Instance.LocalisationSettings.GetLocalisation().GetString(MOREGAMES_UNAVAILABLE_MESSAGE_LOCALISATION_ID),
                                                   null, UIManager.Instance.LocalisationSettings.GetLocalisation().GetString("ui.dialog.button.ok"), null,
                                                   null, null, null, null, null);
                        }
                    }
                });
        }

        // IAP Stuff
        string IAP_PREMIUM = "premium";
        /// <summary>
        /// Global item ids shared across stores; the GetIAPMapping methods translate them to
        /// store-specific product ids, and BillingSettings maps them back.
        /// </summary>
        string IAP_PREMIUM_DISCOUNT = "premium_discount";

        /// <summary>
        /// Fallback texts, read through GetIAPItemDefinitions, for when the store supplies no data;
        /// GetPriceIAPItem uses the price.
        /// </summary>
        string IAP_PREMIUM_FALLBACK_NAME_LOCALISATION_ID = "iap.premium.fallback.name";
        string IAP_PREMIUM_FALLBACK_DESCRIPTION_LOCALISATION_ID = "iap.premium.fallback.description";
        string IAP_PREMIUM_FALLBACK_PRICE_LOCALISATION_ID = "iap.premium.fallback.price";

        string IAP_PREMIUM_DISCOUNT_FALLBACK_NAME_LOCALISATION_ID = "iap.premiumdiscount.fallback.name"; 
        string IAP_PREMIUM_DISCOUNT_FALLBACK_DESCRIPTION_LOCALISATION_ID = "iap.premiumdiscount.fallback.description";
        string IAP_PREMIUM_DISCOUNT_FALLBACK_PRICE_LOCALISATION_ID = "iap.premiumdiscount.fallback.price";

        // this is the app id for amazon, not for the item
        string IAP_BY_APPID_GP = String.Empty;

        /// <summary>
        /// App ids for buying through another app, copied into each BillingByOtherAppSettings.
        /// </summary>
        string IAP_BY_APPID_AMAZON = String.Empty;

        // design problem Apples IAP, iOs, tvOs item ids include app id
        string IAP_BY_APPID_IOS = "YOUR_IOS_APP_ID";

        string IAP_BY_APPID_OR_STORELINK_TVOS = "https://itunes.apple.com/us/app/myreef-3d-aquarium-tv/idYOUR_TVOS_APP_ID?mt=8"; // this is really the link to ios app on iTunes US
        string IAP_PREMIUM_SECRET = "YOUR_PREMIUM_DEVELOPER_SECRET";

        string IAP_PREMIUM_DISCOUNT_SECRET = "YOUR_PREMIUM_DISCOUNT_DEVELOPER_SECRET";

        /// <summary>
        /// Store product ids, each paired with a global id in the matching mapping method.
        /// </summary>
        string IAP_PREMIUM_GP = "com.calbevio.myreef3d.android.googleplay.premium";
        string IAP_PREMIUM_DISCOUNT_GP = "com.calbevio.myreef3d.android.googleplay.premiumdiscount";

        string IAP_PREMIUM_AMAZON = "com.calbevio.myreef3d.android.amazon.premium";
        string IAP_PREMIUM_DISCOUNT_AMAZON = "com.calbevio.myreef3d.android.amazon.premiumdiscount";

        string IAP_PREMIUM_IOS = "com.calbevio.myreef3d.ios.premium";
        string IAP_PREMIUM_DISCOUNT_IOS = "com.calbevio.myreef3d.ios.premiumdiscount";

        /// <summary>
        /// Lazy caches, null until the matching getter first runs.
        /// </summary>
        Dictionary<string, string> IAPMappingIOS;
        Dictionary<string, string> IAPMappingAmazon;
        Dictionary<string, string> IAPMappingGooglePlay;
        List<ItemDefinition> IAPItems;

        /// <summary>
        /// Builds the mapping once and returns the same dictionary afterwards, so any caller that
        /// changes it changes it for every caller.
        /// </summary>
        public Dictionary<string, string> GetIAPMappingAmazon()
        {
            if (IAPMappingAmazon == null)
            {
                IAPMappingAmazon = new Dictionary<string, string>();

                // Add would throw on a repeated key, but the dictionary is filled only while it is
                // still null.
                IAPMappingAmazon.Add(IAP_PREMIUM, IAP_PREMIUM_AMAZON);
                IAPMappingAmazon.Add(IAP_PREMIUM_DISCOUNT, IAP_PREMIUM_DISCOUNT_AMAZON);
            }
            return IAPMappingAmazon;
        }

        /// <summary>
        /// Same lazy build for the Google Play ids.
        /// </summary>
        public Dictionary<string, string> GetIAPMappingGooglePlay()
        {
            if (IAPMappingGooglePlay == null)
            {
                IAPMappingGooglePlay = new Dictionary<string, string>();

                IAPMappingGooglePlay.Add(IAP_PREMIUM, IAP_PREMIUM_GP);
                IAPMappingGooglePlay.Add(IAP_PREMIUM_DISCOUNT, IAP_PREMIUM_DISCOUNT_GP);
            }
            return IAPMappingGooglePlay;
        }

        /// <summary>
        /// Same lazy build for the iOS ids.
        /// </summary>
        public Dictionary<string, string> GetIAPMappingIOS()
        {
            if (IAPMappingIOS == null)
            {
                IAPMappingIOS = new Dictionary<string, string>();

                IAPMappingIOS.Add(IAP_PREMIUM, IAP_PREMIUM_IOS);
                IAPMappingIOS.Add(IAP_PREMIUM_DISCOUNT, IAP_PREMIUM_DISCOUNT_IOS);
            }
            return IAPMappingIOS;
        }

        /// <summary>
        /// Definitions are built on the first call and cached, so fallback title, description and
        /// price come from the language active at that moment and are not refreshed later.
        /// </summary>
        public List<ItemDefinition> GetIAPItemDefinitions()
        {
            if (IAPItems == null)
            {
                IAPItems = new List<ItemDefinition>() {
                    new ItemDefinition()
                    {
                        Identifier = IAP_PREMIUM,
                        Type = ItemType.NonConsumable,
                        DeveloperSecret = IAP_PREMIUM_SECRET,
                        FallbackTitle = UIManager.Instance.LocalisationSettings.GetLocalisation().GetString(IAP_PREMIUM_FALLBACK_NAME_LOCALISATION_ID),
                        FallbackDescription = UIManager.Instance.LocalisationSettings.GetLocalisation().GetString(IAP_PREMIUM_FALLBACK_DESCRIPTION_LOCALISATION_ID),
                        FallbackPrice =  UIManager.Instance.LocalisationSettings.GetLocalisation().GetString(IAP_PREMIUM_FALLBACK_PRICE_LOCALISATION_ID)
                    },
                    new ItemDefinition()
                    {
                        Identifier = IAP_PREMIUM_DISCOUNT,
                        Type = ItemType.NonConsumable,
                        DeveloperSecret = IAP_PREMIUM_DISCOUNT_SECRET,
                        FallbackTitle = UIManager.Instance.LocalisationSettings.GetLocalisation().GetString(IAP_PREMIUM_DISCOUNT_FALLBACK_NAME_LOCALISATION_ID),
                        FallbackDescription = UIManager.Instance.LocalisationSettings.GetLocalisation().GetString(IAP_PREMIUM_DISCOUNT_FALLBACK_DESCRIPTION_LOCALISATION_ID),
                        FallbackPrice =  UIManager.Instance.LocalisationSettings.GetLocalisation().GetString(IAP_PREMIUM_DISCOUNT_FALLBACK_PRICE_LOCALISATION_ID)
                    }
                };
            }
            return IAPItems;
        }

        /// <summary>
        /// Returns a new settings object on every call, filled from the fields above.
        /// </summary>
        public BillingByOtherAppSettings GetBillingByOtherAppSettings()
        {
            var settings = new BillingByOtherAppSettings();
            settings.AppIdAmazon = IAP_BY_APPID_AMAZON;
            settings.AppIdGooglePlay = IAP_BY_APPID_GP;
            settings.AppIdIOS = IAP_BY_APPID_IOS;
            settings.StoreLinkTVOS = IAP_BY_APPID_OR_STORELINK_TVOS;
            return settings;
        }

        string IAP_MESSAGE_TITLE_LOCALISATION_ID = "iap.message.title";
        string IAP_MESSAGE_CRACKED_LOCALISATION_ID = "iap.message.cracked";
        string IAP_MESSAGE_FAILED_LOCALISATION_ID = "iap.message.failed";
        string IAP_MESSAGE_ERROR_LOCALISATION_ID = "iap.message.error";
        string IAP_MESSAGE_RESTORE_SUCCESS_LOCALISATION_ID = "iap.message.restore.success";
        string IAP_MESSAGE_RESTORE_ERROR_LOCALISATION_ID = "iap.message.restore.error";
        string IAP_MESSAGE_UNAVAILABLE_LOCALISATION_ID = "iap.message.unavailable";

        string PREMIUMVERSIONREQUIRED_MESSAGE_TITLE_LOCALISATION_ID = "ui.dialog.premiumrequired.title";
        string PREMIUMVERSIONREQUIRED_MESSAGE_MESSAGE_LOCALISATION_ID = "ui.dialog.premiumrequired.message";

        /// <summary>
        /// Stores whether billing setup succeeded. While it is false, buy and restore show the
        /// unavailable dialog instead.
        /// </summary>
        public void IAPInitialized(bool result)
        {
            if (Logging.Logging.IsDebugging) Logging.Logging.Log(this, "IAPInitialized: " + result);

            this._IAPInitialized = result;
        }

        /// <summary>
        /// Maps the store item id back to a global id. Either premium variant unlocks premium by
        /// writing the binding, which triggers PremiumVersionChanged and analytics.
        /// </summary>
        public void IAPSucceeded(Item item)
        {
            if (Logging.Logging.IsDebugging) Logging.Logging.Log(this, "IAPSucceeded: " + item.Identifier);

            if (IAP_PREMIUM.Equals(BillingSettings.GetGlobalItemIdentifier(item.Identifier)) ||
               IAP_PREMIUM_DISCOUNT.Equals(BillingSettings.GetGlobalItemIdentifier(item.Identifier)))
            {
                UIInterface.GetBindingPremiumVersion().AsWritable().DataValue = true;
            }
            else
            {
                // Any other item is only logged, and only when debugging.
                if (Logging.Logging.IsDebugging) Logging.Logging.Log(this, "IAPSucceeded but unknown item: " + item.Identifier);
            }
        }

        /// <summary>
        /// Shows a message with the code inserted through GetString's second argument; premium is
        /// not granted here.
        /// </summary>
        public void IAPSucceededButPotentiallyCracked(Item item, String code)
        {
            if (Logging.Logging.IsDebugging) Logging.Logging.Log(this, "IAPSucceededButPotentiallyCracked: " + item.Identifier + "/" + code);

            UIInterface.OpenDialog(UIManager.Instance.LocalisationSettings.GetLocalisation().GetString(IAP_MESSAGE_TITLE_LOCALISATION_ID),
                                   UIManager.Instance.LocalisationSettings.GetLocalisation().GetString(IAP_MESSAGE_CRACKED_LOCALISATION_ID, code),
                                   null,
                UIManager.Instance.LocalisationSettings.GetLocalisation().GetString("ui.dialog.button.ok"),
                null,
                null,
                null,
                null, null, null);
        }

        /// <summary>
        /// A cancelled purchase is only logged.
        /// </summary>
        public void IAPCancelled(Item item)
        {
            if (Logging.Logging.IsDebugging) Logging.Logging.Log(this, "IAPCancelled: " + item.Identifier);
        }

        public void IAPFailed(Item item)
        {
            if (Logging.Logging.IsDebugging) Logging.Logging.Log(this, "IAPFailed: " + item.Identifier);

            UIInterface.OpenDialog(UIManager.Instance.LocalisationSettings.GetLocalisation().GetString(IAP_MESSAGE_TITLE_LOCALISATION_ID),
                                   UIManager.Instance.LocalisationSettings.GetLocalisation().GetString(IAP_MESSAGE_FAILED_LOCALISATION_ID),
                                   null,
                UIManager.Instance.LocalisationSettings.GetLocalisation().GetString("ui.dialog.button.ok"),
                null,
                null,
                null,
                null, null, null);
        }

        /// <summary>
        /// A refund of either premium item turns premium off, which re-enables ads through
        /// PremiumVersionChanged.
        /// </summary>
        public void IAPRefunded(Item item)
        {
            if (Logging.Logging.IsDebugging) Logging.Logging.Log(this, "IAPRefunded: " + item.Identifier);

            if (IAP_PREMIUM.Equals(BillingSettings.GetGlobalItemIdentifier(item.Identifier)) ||
               IAP_PREMIUM_DISCOUNT.Equals(BillingSettings.GetGlobalItemIdentifier(item.Identifier)))
            {
                UIInterface.GetBindingPremiumVersion().AsWritable().DataValue = false;
            }
        }

        /// <summary>
        /// Shows one dialog with either the success or the error text.
        /// </summary>
        public void IAPRestored(bool success)
        {
            if (Logging.Logging.IsDebugging) Logging.Logging.Log(this, "IAPRestored: " + success);

            UIInterface.OpenDialog(UIManager.Instance.LocalisationSettings.GetLocalisation().GetString(IAP_MESSAGE_TITLE_LOCALISATION_ID),
                                   UIManager.Instance.LocalisationSettings.GetLocalisation().GetString(success ? IAP_MESSAGE_RESTORE_SUCCESS_LOCALISATION_ID : IAP_MESSAGE_RESTORE_ERROR_LOCALISATION_ID),
                null,
                UIManager.Instance.LocalisationSettings.GetLocalisation().GetString("ui.dialog.button.ok"), null, null, null, null, null, null);
        }

        /// <summary>
        /// The dialog appears only on the first handling of an error; repeated reports are only
        /// logged.
        /// </summary>
        public void IAPError(Item item, String message, bool isFirstHandling)
        {
            if (Logging.Logging.IsDebugging) Logging.Logging.Log(this, "IAPSucceeded: " + item.Identifier + "/" + message + "/" + isFirstHandling);

            if (isFirstHandling)
            {
                UIInterface.OpenDialog(UIManager.Instance.LocalisationSettings.GetLocalisation().GetString(IAP_MESSAGE_TITLE_LOCALISATION_ID),
                                       UIManager.Instance.LocalisationSettings.GetLocalisation().GetString(IAP_MESSAGE_ERROR_LOCALISATION_ID, message),
                    null,
                UIManager.Instance.LocalisationSettings.GetLocalisation().GetString("ui.dialog.button.ok"), null, null, null, null, null, null);
            }
        }

        /// <summary>
        /// Passes billing state to UIInterface's persistence hook; the testing setup saves it to
        /// the billing list.
        /// </summary>
        public void IAPPersist(List<List<String>> data)
        {
            if (Logging.Logging.IsDebugging) Logging.Logging.Log(this, "IAPPersist");

            UIInterface.InvokePersistBilling(data);
        }

        private void ShowIAPUnavailable()
        {
            UIInterface.OpenDialog(UIManager.Instance.LocalisationSettings.GetLocalisation().GetString(IAP_MESSAGE_TITLE_LOCALISATION_ID),
                                   UIManager.Instance.LocalisationSettings.GetLocalisation().GetString(IAP_MESSAGE_UNAVAILABLE_LOCALISATION_ID),
                    null,
                UIManager.Instance.LocalisationSettings.GetLocalisation().GetString("ui.dialog.button.ok"), null, null, null, null, null, null);
        }

        /// <summary>
        /// Starts false, so purchases are refused until IAPInitialized(true) arrives.
        /// </summary>
        private bool _IAPInitialized = false;

        /// <summary>
        /// Premium changes drive ad wiring, and IAP buttons arrive as ActionPressed events shared
        /// with other listeners.
        /// </summary>
        private void WireIAP()
        {
            UIInterface.GetBindingPremiumVersion().OnDataChangedAdvanced += PremiumVersionChanged;

            EventManager.Instance.AddListener("ActionPressed", HandleIAPButtons);
        }

        /// <summary>
        /// Unrecognised button names are ignored, since ActionPressed also carries every other
        /// action.
        /// </summary>
        private void HandleIAPButtons(string buttonName)
        {
            if ("IAPBuyPremium".Equals(buttonName))
            {
                HandleIAPBuyPremium();
            }
            else if ("IAPBuyPremiumDiscounted".Equals(buttonName))
            {
                HandleIAPBuyPremiumDiscounted();
            }
            else if ("IAPRestore".Equals(buttonName))
            {
                HandleIAPRestore();
            }
        }
        /// <summary>
        /// Buys only when the billing service is available and initialisation succeeded; otherwise
        /// it tells the user purchases are unavailable.
        /// </summary>
        public void HandleIAPBuyPremium()
        {           
            if (Logging.Logging.IsDebugging) Logging.Logging.Log(this, "HandleIAPBuyPremium");

            if (BillingSettings.GetBilling().IsAvailable() && _IAPInitialized)
            {
                // Buy receives the global id, not a store product id.
                BillingSettings.GetBilling().Buy(IAP_PREMIUM);
            }
            else
            {
                ShowIAPUnavailable();
            }
        }

        /// <summary>
        /// Same checks as HandleIAPBuyPremium, but for the discounted item.
        /// </summary>
        private void HandleIAPBuyPremiumDiscounted()
        {
            if (Logging.Logging.IsDebugging) Logging.Logging.Log(this, "HandleIAPBuyPremiumDiscounted");

            if (BillingSettings.GetBilling().IsAvailable() && _IAPInitialized)
            {
                BillingSettings.GetBilling().Buy(IAP_PREMIUM_DISCOUNT);
            }
            else
            {
                ShowIAPUnavailable();
            }            
        }

        /// <summary>
        /// Same availability checks, then asks billing to restore earlier purchases; the result
        /// arrives through IAPRestored.
        /// </summary>
        private void HandleIAPRestore()
        {
            if (Logging.Logging.IsDebugging) Logging.Logging.Log(this, "HandleIAPRestore");

            if (BillingSettings.GetBilling().IsAvailable() && _IAPInitialized)
            {
                BillingSettings.GetBilling().Restore();
            }
            else
            {
                ShowIAPUnavailable();
            }
        }

        /// <summary>
        /// Discounted is set only around the OpenWindow call and reset afterwards, so a later call
        /// without the argument opens the normal variant.
        /// </summary>
        public void OpenInAppPurchaseWindow(bool discounted = false)
        {
            InAppPurchaseWindow.Discounted = discounted;
            UIManager.Instance.OpenWindow(InAppPurchaseWindow);
            InAppPurchaseWindow.Discounted = false;
        }

        public void ShowPremiumVersionRequiredMessage()
        {
            UIInterface.OpenDialog(UIManager.Instance.LocalisationSettings.GetLocalisation().GetString(PREMIUMVERSIONREQUIRED_MESSAGE_TITLE_LOCALISATION_ID),
                UIManager.Instance.LocalisationSettings.GetLocalisation().GetString(PREMIUMVERSIONREQUIRED_MESSAGE_MESSAGE_LOCALISATION_ID),
                                   null, UIManager.Instance.LocalisationSettings.GetLocalisation().GetString("ui.dialog.button.ok"), () =>
                {
                    // OK opens the purchase window; closing does nothing further.
                    OpenInAppPurchaseWindow();
                }, null, null, null, null, null);
        }

        /// <summary>
        /// Looks for the store's price of the premium or discount item first. Without a match it
        /// returns the fallback price from the definitions, and an empty string if neither has the
        /// id.
        /// </summary>
        public string GetPriceIAPItem(bool discounted)
        {
            foreach (var item in BillingSettings.GetBilling().GetNonConsumables())
            {
                // Store ids are mapped to global ids before comparing.
                if (BillingSettings.GetGlobalItemIdentifier(item.Identifier).Equals(discounted ? IAP_PREMIUM_DISCOUNT : IAP_PREMIUM))
                {
                    return item.Price;
                }
            }
            foreach (var item in GetIAPItemDefinitions())
            {
                if ((item.Identifier).Equals(discounted ? IAP_PREMIUM_DISCOUNT : IAP_PREMIUM))
                {
                    return item.FallbackPrice;
                }
            }
            return String.Empty;
        }

        // Other System
        public void AutoPlaceFood(object direction)
        {
            // Republishes the direction under the AutoPlaceFood event.
            EventManager.Instance.InvokeListeners("AutoPlaceFood", direction);
        }

        public void AutoKnock(object direction)
        {
           EventManager.Instance.InvokeListeners("AutoKnock", direction);
        }

        public void AutoMove(object direction)
        {
            // The event name is MoveMode, not AutoMove, so listeners must subscribe to that name.
            EventManager.Instance.InvokeListeners("MoveMode", direction);
        }

        public void AutoFishCam(object direction)
        {
            EventManager.Instance.InvokeListeners("AutoFishCam", direction);
        }

        public void AutoFishEyeCam(object direction)
        {
            // The event name is AutoFisheye, spelled differently from the method.
            EventManager.Instance.InvokeListeners("AutoFisheye", direction);
        }

        /// <summary>
        /// Acts only while the submit button is held, so a pointer click without submit does
        /// nothing. It then shows the matching TV hint once and hides the lower menu afterwards.
        /// </summary>
        public void HideLowerMenuIfInvokedViaButton(object parameter)
        {
            var submitKey = UIManager.Instance.StandaloneInputModule.submitButton;
            // key pressed at all?
            if (!UnityEngine.Input.GetButton(submitKey))
            {
                return;
            }

            // Hiding is queued on the main thread with a 0.1 second delay instead of happening at
            // once.
            Action hide = () =>
            {
                Threading.ThreadingHandler.Instance.QueueOnMainThread(() =>
                {
                    UIInterface.GetBindingOpenerState().AsWritable().DataValue = OpenerStates.OpenerHidden;
                }, 0.1f);
            };

            // Unknown parameters do nothing, not even the hiding.
            if ("InteractFood".Equals(parameter))
            {
                OpenFoodModeTVDialog(hide);
            }
            else if ("InteractMove".Equals(parameter))
            {
                OpenMoveModeTVDialog(hide);
            }
            else if ("InteractKnock".Equals(parameter))
            {
                OpenKnockModeTVDialog(hide);
            }
            else if ("CameraFish".Equals(parameter))
            {
                OpenFishCamTVDialog(hide);
            }
            else if ("CameraFishEye".Equals(parameter))
            {
                OpenFishEyeCamTVDialog(hide);
            }
        }

        #region tvos dialogs
        // TV dialogs
        private void OpenFoodModeTVDialog(Action additionalAction)
        {
            // If the hint was shown before, the follow-up runs at once. Otherwise closing the hint
            // or pressing OK marks it shown and runs the follow-up, so the hint appears only once.
            if (UIInterface.GetBindingTVFoodModePopupShown().DataValue)
            {
                additionalAction?.Invoke();
            }
            else
            {
                UIInterface.OpenDialog(UIManager.Instance.LocalisationSettings.GetLocalisation().GetString(TV_DIALOG_FOOD_TITLE_LOCALISATION_ID),
                                       UIManager.Instance.LocalisationSettings.GetLocalisation().GetString(TV_DIALOG_FOOD_MESSAGE_LOCALISATION_ID),
                                       () =>
                    {
                        UIInterface.GetBindingTVFoodModePopupShown().AsWritable().DataValue = true;
                        additionalAction?.Invoke();
                    },
                    UIManager.Instance.LocalisationSettings.GetLocalisation().GetString("ui.dialog.button.ok"),
                    () =>
                    {
                        UIInterface.GetBindingTVFoodModePopupShown().AsWritable().DataValue = true;
                        additionalAction?.Invoke();
                    },
                    null,
                    null,
                    null, null, null);
            }
        }

        private void OpenKnockModeTVDialog(Action additionalAction)
        {
            // Same one-time pattern as the food hint, using the knock flag.
            if (UIInterface.GetBindingTVKnockModePopupShown().DataValue)
            {
                additionalAction?.Invoke();
            }
            else
            {
                UIInterface.OpenDialog(UIManager.Instance.LocalisationSettings.GetLocalisation().GetString(TV_DIALOG_KNOCK_TITLE_LOCALISATION_ID),
                                       UIManager.Instance.LocalisationSettings.GetLocalisation().GetString(TV_DIALOG_KNOCK_MESSAGE_LOCALISATION_ID),
                                       () =>
                    {
                        UIInterface.GetBindingTVKnockModePopupShown().AsWritable().DataValue = true;
                        additionalAction?.Invoke();
                    },
                    UIManager.Instance.LocalisationSettings.GetLocalisation().GetString("ui.dialog.button.ok"),
                    () =>
                    {
                        UIInterface.GetBindingTVKnockModePopupShown().AsWritable().DataValue = true;
                        additionalAction?.Invoke();
                    },
                    null,
                    null,
                    null, null, null);
            }
        }

        private void OpenFishCamTVDialog(Action additionalAction)
        {
            // Same one-time pattern, using the fish-camera flag.
            if (UIInterface.GetBindingTVFishCamPopupShown().DataValue)
            {
                additionalAction?.Invoke();
            }
            else
            {
                UIInterface.OpenDialog(UIManager.Instance.LocalisationSettings.GetLocalisation().GetString(TV_DIALOG_CAMERA_FISH_TITLE_LOCALISATION_ID),
                                       UIManager.Instance.LocalisationSettings.GetLocalisation().GetString(TV_DIALOG_CAMERA_FISH_MESSAGE_LOCALISATION_ID),
                                       () =>
                    {
                        UIInterface.GetBindingTVFishCamPopupShown().AsWritable().DataValue = true;
                        additionalAction?.Invoke();
                    },
                    UIManager.Instance.LocalisationSettings.GetLocalisation().GetString("ui.dialog.button.ok"),
                    () =>
                    {
                        UIInterface.GetBindingTVFishCamPopupShown().AsWritable().DataValue = true;
                        additionalAction?.Invoke();
                    },
                    null,
                    null,
                    null, null, null);
            }
        }

        private void OpenFishEyeCamTVDialog(Action additionalAction)
        {
            // Same one-time pattern, using the fish-eye camera flag.
            if (UIInterface.GetBindingTVFishEyeCamPopupShown().DataValue)
            {
                additionalAction?.Invoke();
            }
            else
            {
                UIInterface.OpenDialog(UIManager.Instance.LocalisationSettings.GetLocalisation().GetString(TV_DIALOG_CAMERA_FISHEYE_TITLE_LOCALISATION_ID),
                                       UIManager.Instance.LocalisationSettings.GetLocalisation().GetString(TV_DIALOG_CAMERA_FISHEYE_MESSAGE_LOCALISATION_ID),
                                       () =>
                    {
                        UIInterface.GetBindingTVFishEyeCamPopupShown().AsWritable().DataValue = true;
                        additionalAction?.Invoke();
                    },
                    UIManager.Instance.LocalisationSettings.GetLocalisation().GetString("ui.dialog.button.ok"),
                    () =>
                    {
                        UIInterface.GetBindingTVFishEyeCamPopupShown().AsWritable().DataValue = true;
                        additionalAction?.Invoke();
                    },
                    null,
                    null,
                    null, null, null);
            }
        }

        private void OpenMoveModeTVDialog(Action additionalAction)
        {
            // Same one-time pattern, using the move-mode flag.
            if (UIInterface.GetBindingTVMoveModePopupShown().DataValue)
            {
                additionalAction?.Invoke();
            }
            else
            {
                UIInterface.OpenDialog(UIManager.Instance.LocalisationSettings.GetLocalisation().GetString(TV_DIALOG_MOVE_TITLE_LOCALISATION_ID),
                                       UIManager.Instance.LocalisationSettings.GetLocalisation().GetString(TV_DIALOG_MOVE_MESSAGE_LOCALISATION_ID),
                                       () =>
                    {
                        UIInterface.GetBindingTVMoveModePopupShown().AsWritable().DataValue = true;
                        additionalAction?.Invoke();
                    },
                    UIManager.Instance.LocalisationSettings.GetLocalisation().GetString("ui.dialog.button.ok"),
                    () =>
                    {
                        UIInterface.GetBindingTVMoveModePopupShown().AsWritable().DataValue = true;
                        additionalAction?.Invoke();
                    },
                    null,
                    null,
                    null, null, null);
            }
        }
        #endregion

        /// <summary>
        /// Opens the privacy policy in the browser, except on TV builds, where it does nothing.
        /// </summary>
        public void OpenPrivacyPolicy()
        {
            if (!BuildTarget.IsAnyTV(false))
            {
                Application.OpenURL("http://www.studio-games.example/privacy-policy");
            }
        }

        // Internal


        private void WireWindowOpen()
        {
            // WindowOpen is true from the first window opening to the last window closing;
            // ShowInterstitial and ShowNotification postpone themselves while it is set.
            EventManager.Instance.AddListener("WindowManager.FirstWindowOpened", () =>
                {
                    WindowOpen = true;
                });
            EventManager.Instance.AddListener("WindowManager.LastWindowClosed", () =>
                {
                    WindowOpen = false;
                });
        }

        /// <summary>
        /// Written only by the two listeners above.
        /// </summary>
        private bool WindowOpen = false;

        /// <summary>
        /// Set when the app pauses; default DateTime.MinValue until then.
        /// </summary>
        private DateTime PauseTime;

        /// <summary>
        /// Logs the premium state together with the advertising id.
        /// </summary>
        private void PremiumVersionChangedAnalytics(ObscuredBool premium)
        {
            SettingsHelper.GetAnalyticsSettings().GetAnalytics().LogEvent("cheatcontrol.premium", premium.ToString(), Infrastructure.NativeCodeHelper.GetAdId());
        }

        // this must be called after persistence was done and UI was connected
        private void WireAnalytics()
        {
            // The current value is logged once before subscribing, so the starting state is
            // recorded even if it never changes.
            var premiumVersionBinding = UIInterface.GetBindingPremiumVersion();
            PremiumVersionChangedAnalytics(premiumVersionBinding.DataValue);
            premiumVersionBinding.OnDataChangedAdvanced += PremiumVersionChangedAnalytics;

            UIInterface.GetBindingSettingsFrameRateHigh().OnDataChangedAdvanced += (obj) =>
            {
                SettingsHelper.GetAnalyticsSettings().GetAnalytics().LogEvent("settings", "frameratehigh", string.Empty + obj);
            };

            UIInterface.GetBindingSettingsFrameRateShow().OnDataChangedAdvanced += (obj) =>
            {
                SettingsHelper.GetAnalyticsSettings().GetAnalytics().LogEvent("settings", "framerateshow", string.Empty + obj);
            };

            UIInterface.GetBindingSettingsAntialias().OnDataChangedAdvanced += (obj) =>
            {
                SettingsHelper.GetAnalyticsSettings().GetAnalytics().LogEvent("settings", "antialias", string.Empty + obj);
            };

            UIInterface.GetBindingSettingsFishShadows().OnDataChangedAdvanced += (obj) =>
            {
                SettingsHelper.GetAnalyticsSettings().GetAnalytics().LogEvent("settings", "fishshadows", string.Empty + obj);
            };

            // Button-click analytics for the interaction and camera actions; all other actions go
            // unlogged.
            EventManager.Instance.AddListener("ActionPressed", (string arg0) =>
            {
                if ("InteractKnock".Equals(arg0))
                {
                    SettingsHelper.GetAnalyticsSettings().GetAnalytics().LogEvent("buttonclick", "interact.knock", string.Empty);
                }
                else if ("InteractFood".Equals(arg0))
                {
                    SettingsHelper.GetAnalyticsSettings().GetAnalytics().LogEvent("buttonclick", "interact.food", string.Empty);
                }
                else if ("InteractLight".Equals(arg0))
                {
                    SettingsHelper.GetAnalyticsSettings().GetAnalytics().LogEvent("buttonclick", "interact.light", string.Empty);
                }
                else if ("InteractMove".Equals(arg0))
                {
                    SettingsHelper.GetAnalyticsSettings().GetAnalytics().LogEvent("buttonclick", "interact.move", string.Empty);
                }
                else if ("CameraAuto".Equals(arg0))
                {
                    SettingsHelper.GetAnalyticsSettings().GetAnalytics().LogEvent("buttonclick", "camera.auto", string.Empty);
                }
                else if ("CameraFish".Equals(arg0))
                {
                    SettingsHelper.GetAnalyticsSettings().GetAnalytics().LogEvent("buttonclick", "camera.fish", string.Empty);
                }
                else if ("CameraFishEye".Equals(arg0))
                {
                    SettingsHelper.GetAnalyticsSettings().GetAnalytics().LogEvent("buttonclick", "camera.fish.eye", string.Empty);
                }
            });
        }

        /// <summary>
        /// Premium on closes banners. Premium off wires the banner timer, restarts the interstitial
        /// schedule from the initial delay and wires the notification timer. In both cases ads in
        /// carousel models are refreshed.
        /// </summary>
        private void PremiumVersionChanged(ObscuredBool premium)
        {
            if (premium)
            {
                CloseBanners();
            }
            else
            {
                WireBannerIfRequired();
                InterstitialAssumeNewStart();
                // Returns at once, because InterstitialAssumeNewStart has just wired the timer.
                WireInterstitialIfRequired();
                WireNotificationIfRequired();
            }
            UIInterface.ReInsertAdsIntoCarouselItemModels();
        }

        /// <summary>
        /// Wiring order: IAP first, so the premium handler is subscribed before the timers, window
        /// tracking, banner start, edit-deco and full-screen tracking, more games and analytics
        /// follow.
        /// </summary>
        void Start()
        {
            WireIAP();
            WireInterstitialIfRequired();
            WireNotificationIfRequired();
            WireWindowOpen();
            // The first banner uses the InitialStart delay mode.
            WireBannerIfRequired(WireBannerMode.InitialStart);
            WireBannerAndEditDecoMode();
            WireBannerAndWindowOpen();
            WireMoreGames();
            WireAnalytics();
            // Seeds Unity's random generator with the seconds since local midnight (for example,
            // 13:30:00 gives 48600); this feeds the teaser probability draws.
            UnityEngine.Random.seed = (int)System.DateTime.Now.TimeOfDay.TotalSeconds;
        }

        /// <summary>
        /// Records the time on pause. On resume, a pause long enough restarts both the interstitial
        /// and the notification schedules.
        /// </summary>
        void OnApplicationPause(bool pauseStatus)
        {
            if (Logging.Logging.IsDebugging) Logging.Logging.Log(this, "OnApplicationPause: " + pauseStatus);

            if (pauseStatus)
            {
                // UTC is used on both sides, so clock-zone changes do not skew the pause length.
                PauseTime = DateTime.UtcNow;
            }
            else
            {
                // fresh start, reset interstitial offset
                if (DateTime.UtcNow.Subtract(PauseTime).TotalMinutes >= MinutesPauseToCountAsFreshStart)
                {
                    // If no pause was recorded, PauseTime is DateTime.MinValue, so the difference
                    // is huge and this resume counts as a fresh start.
                    InterstitialAssumeNewStart();
                    NotificationAssumeNewStart();
                }

                // Also for the TV to not go to menu immediately
                CalbeVio.TVOS.TVOSSpecifics.DisallowGoToHomeScreenOnMenuPress();
            }
        }


        /// <summary>
        /// Keys for the exit dialog opened by the back-key handler in SetupBackKeyQuitApp.
        /// </summary>
        private string EXIT_MESSAGE_TITLE_LOCALISATION_ID = "ui.dialog.exit.title";
        private string EXIT_MESSAGE_MESSAGE_LOCALISATION_ID = "ui.dialog.exit.message";
    }
}
