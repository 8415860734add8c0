/*
 * Shows a native ad in a UI panel and keeps rotating it. Repopulate fetches the next ad and fills
 * the text, image and button, then schedules itself again after RefreshInSeconds. When no ad is
 * available it hides the panel and retries after RefreshInSecondsIfNoneAvailable instead.
 * LastAction tracks the click listener so each refresh swaps only its own handler. The impression
 * waits in Update until the panel is active in the hierarchy. Hide cancels the pending refresh.
 */
using CalbeVio.Ads.Native;
using UnityEngine;
using UnityEngine.UI;

namespace CalbeVio.MyLake3D.UI.Ads
{
    public class NativeAd : MonoBehaviour 
    {
        [SerializeField]
        protected UnityEngine.UI.Text Title;
        [SerializeField]
        protected UnityEngine.UI.Text Description;
        [SerializeField]
        protected Image Image;
        [SerializeField]
        protected UnityEngine.UI.Button Button;
        [SerializeField]
        protected UnityEngine.UI.Text CTA;

        [SerializeField]
        protected NativeAdType AdType;
        [SerializeField]
        public NativeAdSource AdSource;
        /// <summary>
        /// Set on each successful repopulate and cleared once the impression is sent, so each ad
        /// shown reports at most one impression.
        /// </summary>
        private NativeAdBase NativeAdToInvokeOnImpression;
        private UnityEngine.Events.UnityAction LastAction;
        protected int RefreshInSecondsIfNoneAvailable = 1;
        [SerializeField]
        protected int RefreshInSeconds = 10;

        public NativeAd Clone()
        {
            var go = Instantiate(gameObject);
            var n = go.GetComponent<NativeAd>();

            var c = GetComponentInParent<Canvas>();
            // Parents the copy to the nearest Canvas above the original; false keeps its local
            // layout values rather than its world position.
            n.transform.SetParent(c.transform, false);

            return n;
        }

        public void Start()
        {
            Repopulate();
        }

        private void RefreshLater()
        {
            RefreshLater(RefreshInSeconds);
        }

        private void RefreshLater(int interval)
        {
            // Cancelling first leaves at most one pending Repopulate, so repeated Show calls do
            // not stack refreshes; the string must match the method name.
            RefreshNever();
            Invoke("Repopulate", interval);
        }

        private void RefreshNever()
        {
            CancelInvoke("Repopulate");
        }

        public virtual void Show()
        {
            gameObject.SetActive(true);
            Repopulate();
        }

        public void Hide()
        {
            RefreshNever();
            gameObject.SetActive(false);
        }

        public void InvokeClick()
        {
            LastAction();
        }

        private void Update()
        {
            if (NativeAdToInvokeOnImpression != null && gameObject.activeInHierarchy)
            {
                NativeAdToInvokeOnImpression.InvokeOnImpression();
                NativeAdToInvokeOnImpression = null;
            }
        }

        private void Repopulate()
        {
            var settings = SettingsHelper.GetNativeSettings(5);
            var native = AdSource.GetNative(settings, AdType);

            if (native == null) { NativeAdToInvokeOnImpression = null; RefreshLater(RefreshInSecondsIfNoneAvailable); gameObject.SetActive(false); return; }

            var nativeAd = native.UseNativeAd(NativeAdUseMode.MoveToEnd, AdType);
            if (nativeAd == null) { NativeAdToInvokeOnImpression = null; RefreshLater(RefreshInSecondsIfNoneAvailable); gameObject.SetActive(false); return; }

            Title.text = nativeAd.Title;
            Description.text = nativeAd.Description;
            CTA.text = nativeAd.CallToActionText;
            Image.sprite = AdType.GetSprite(nativeAd);

            // Removing only the previous handler keeps other listeners on the button and stops
            // clicks from going to the ad shown before.
            if (LastAction != null)
            {
                this.Button.onClick.RemoveListener(LastAction);
            }

            LastAction = () => 
            {
                SettingsHelper.GetAnalyticsSettings().GetAnalytics().LogEvent("ads.native", nativeAd.Title, "clicked", 0L);
                nativeAd.InvokeOnClick();
            };
            
            this.Button.onClick.AddListener(LastAction);

            NativeAdToInvokeOnImpression = nativeAd;

            RefreshLater();
            gameObject.SetActive(true);
        }
    }
}
