/*
 * Configures the premium purchase window once at init: it picks the regular or the discounted
 * purchase button, fills the price text and an optional MyReef notice, and follows the premium
 * binding so the purchase and restore buttons disappear once premium is owned. The discounted mode
 * is on when MyReef is reported installed or the serialized Discounted flag is set. Opening logs
 * an analytics event, and CustomDestroy removes the premium subscription.
 */
using CalbeVio.MyLake3D.UI.Button;
using CalbeVio.MyLake3D.UI.Joystick;
using CalbeVio.Singleton;
using CalbeVio.UI;
using CalbeVio.UI.DataBinding;
using CalbeVio.UI.Scrolling;
using CalbeVio.UI.Text;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using CalbeVio.UI.Window;

namespace CalbeVio.MyLake3D.UI.Window
{
    public class InAppPurchaseWindow : CalbeVio.UI.Window.Window
    {
        private const string LOCALISATIONPOSTFIX_NOIAP = ".noiap";
        private const string LOCALISATIONKEY_MYREEF_INSTALLED = "ui.text.premium.info.myreefextension";

        [SerializeField]
        public bool Discounted;

        [SerializeField]
        protected GroupedButton ButtonPremiumDiscount;
        [SerializeField]
        protected GroupedButton ButtonPremium;
        [SerializeField]
        protected NavigationBasedOnCall CloseButton;
        [SerializeField]
        protected GroupedButton ButtonRestore;
        [SerializeField]
        protected TextBinding TextToFillInPrice;
        [SerializeField]
        protected TextBinding TextToFillInMyReef;
        [SerializeField]
        protected TextBinding TextToAlterIfNoIAP;

        [SerializeField]
        protected GameObject PanelUnderground;

        protected override void CustomInit()
        {
            base.CustomInit();

            bool isMyReefInstalled = false;

            isMyReefInstalled = Singleton<Manager>.Instance.IsMyReefInstalled();

            bool thisSetToDiscounted = false;
            // Example: Discounted false with MyReef installed still gives discounted mode, showing
            // ButtonPremiumDiscount and hiding ButtonPremium.
            thisSetToDiscounted = isMyReefInstalled || Discounted;

            ButtonPremium.gameObject.SetActive(!thisSetToDiscounted);
            ButtonPremiumDiscount.gameObject.SetActive(thisSetToDiscounted);
            CloseButton.SetNavigation(thisSetToDiscounted);
            ButtonRestore.GetComponent<NavigationBasedOnCall>().SetNavigation(thisSetToDiscounted);

            if (thisSetToDiscounted)
            {
                // Only the discounted case replaces FirstSelectable; otherwise the value set
                // elsewhere stays.
                FirstSelectable = ButtonPremiumDiscount.GetComponent<Selectable>();
            }

            {
                // A bare block scopes ip so the MyReef block below can declare its own.
                TextBindingInspector ip = TextToFillInPrice.Binding;

                // The price is the one for the chosen mode; only the first parameter is replaced
                // and the binding is re-applied with its existing specification and other two
                // parameters.
                ip.Parameter1.Parameter = Singleton<Manager>.Instance.GetPriceIAPItem(thisSetToDiscounted);
                TextToFillInPrice.UpdateBinding(ip.BindingSpecification, ip.Parameter1, ip.Parameter2, ip.Parameter3);
            }

            // Without MyReef the text keeps its unfilled binding.
            if (isMyReefInstalled)
            {
                TextBindingInspector ip = TextToFillInMyReef.Binding;
                ip.Parameter1.Parameter = Singleton<UIManager>.Instance.LocalisationSettings.GetLocalisation().GetString(LOCALISATIONKEY_MYREEF_INSTALLED);
                TextToFillInMyReef.UpdateBinding(ip.BindingSpecification, ip.Parameter1, ip.Parameter2, ip.Parameter3);
            }

            IDataBinding<ObscuredBool> mypremium = UIInterface.GetBindingPremiumVersion();
            mypremium.OnDataChangedAdvanced += PremiumChangedChanged;

            // Called once by hand so a premium flag that is already true hides the buttons now,
            // not only at the next change.
            PremiumChangedChanged(mypremium.DataValue);

            if (PanelUnderground != null)
            {
                PanelUnderground.SetActive(false);
            }
        }

        protected override void CustomDestroy()
        {
            base.CustomDestroy();

            var mypremium = UIInterface.GetBindingPremiumVersion();
            if (mypremium != null)
            {
                mypremium.OnDataChangedAdvanced -= PremiumChangedChanged;
            }
        }

        /// <summary>
        /// Only a true value acts; false changes nothing, so hidden buttons are not shown again.
        /// </summary>
        public void PremiumChangedChanged(ObscuredBool premium)
        {
            if (premium)
            {
                ButtonRestore.gameObject.SetActive(false);
                ButtonPremium.gameObject.SetActive(false);
                ButtonPremiumDiscount.gameObject.SetActive(false);
            }
        }

        protected override void CustomOpen()
        {
            // The third argument is the Discounted field as text, "True" or "False", not the
            // combined mode computed in CustomInit.
            SettingsHelper.GetAnalyticsSettings().GetAnalytics().LogEvent("window.open","IAP",""+Discounted,0);
            base.CustomOpen();
        }

        protected override void CustomClose()
        {
            base.CustomClose();
        }

        protected override void CustomHide()
        {
            base.CustomHide();
        }

        protected override void CustomUnhide()
        {
            base.CustomUnhide();
        }
    }
}
