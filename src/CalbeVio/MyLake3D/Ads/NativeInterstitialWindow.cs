/*
 * Fills the window with one interstitial native ad when it initialises, sends an impression
 * straight away, and wires the button to log a click event and pass the click on to the ad. Awake
 * starts the window at zero scale. CustomClose runs an optional callback that the opener supplies.
 */
using CalbeVio.Ads.Native;
using CalbeVio.Logging;
using CalbeVio.Singleton;
using CalbeVio.UI.Window;
using UnityEngine;
using UnityEngine.UI;

namespace CalbeVio.MyLake3D.Ads
{
    public class NativeInterstitialWindow : Window
    {
        #region Inspector
        [SerializeField]
        protected UnityEngine.UI.Text Title;
        [SerializeField]
        protected UnityEngine.UI.Text Description;
        [SerializeField]
        protected Image Image;
        [SerializeField]
        protected Button Button;
        [SerializeField]
        public NativeAdSource NativeAdSource;
        #endregion

        public System.Action OnAdditionalCloseAction { get; set; }

        protected override void CustomInit()
        {
            var settings = SettingsHelper.GetNativeSettings(5);
            var native = NativeAdSource.GetNative(settings, NativeAdType.Interstitial);

            // With no ad source or no ad available, the method returns early and the text, image
            // and button keep whatever they held before.
            if (native == null) { if (Logging.Logging.IsDebugging) Logging.Logging.Log(this, "No native ad singleton"); return; }

            var nativeAd = native.UseNativeAd(NativeAdUseMode.MoveToEnd, NativeAdType.Interstitial);
            if (nativeAd == null) { if (Logging.Logging.IsDebugging) Logging.Logging.Log(this, "no native ad"); return; }

            Title.text = nativeAd.Title;
            Description.text = nativeAd.Description;
            Image.sprite = nativeAd.InterstitialSprite;

            // Clearing first stops clicks from reaching an ad shown earlier; RemoveAllListeners
            // drops only listeners added from code, not ones set in the Inspector.
            Button.onClick.RemoveAllListeners();
            Button.onClick.AddListener(() => 
            {
                SettingsHelper.GetAnalyticsSettings().GetAnalytics().LogEvent("ads.native", nativeAd.Title, "clicked", 0L);
                nativeAd.InvokeOnClick();
            });

            nativeAd.InvokeOnImpression();
        }

        protected override void Awake()
        {
            base.Awake();

            // Zero X and Y scale keeps the window invisible until something scales it up; Z stays
            // 1, the same start value the animation helper lerps from.
            transform.localScale = new Vector3(0.0f, 0.0f, 1.0f);
        }

        protected override void CustomDestroy()
        {
        }

        protected override void CustomOpen()
        {
        }

        protected override void CustomClose()
        {
            if (OnAdditionalCloseAction != null) OnAdditionalCloseAction();
        }

        protected override void CustomHide()
        {
        }

        protected override void CustomUnhide()
        {
        }
    }
}
