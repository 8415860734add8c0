/*
 * Shows one of two help panels, PanelHorizontal in landscape and PanelVertical in portrait,
 * switching them at init and on every orientation change, and logs an analytics event when the
 * window opens. The orientation subscription made in CustomInit is removed again in CustomDestroy.
 */
using CalbeVio.Singleton;
using CalbeVio.UI;
using CalbeVio.UI.Window;
using UnityEngine;

namespace CalbeVio.MyLake3D.UI.Window
{
    public class HelpWindow : CalbeVio.UI.Window.Window
    {
        [SerializeField]
        private GameObject PanelHorizontal;
        [SerializeField]
        private GameObject PanelVertical;

        [SerializeField]
        protected override void CustomInit()
        {
            base.CustomInit();

            InitOrResetHorizontalIfRequired();
            InitOrResetVerticalIfRequired();

            Singleton<UIManager>.Instance.OnOrientationChanged += OrientationChanged;
        }

        /// <summary>
        /// The landscape argument is ignored; both helpers read the orientation from UIManager
        /// again, so the two panels are always set from the same value.
        /// </summary>
        private void OrientationChanged(bool landscape)
        {
            InitOrResetHorizontalIfRequired();
            InitOrResetVerticalIfRequired();
        }

        protected override void CustomDestroy()
        {
            base.CustomDestroy();

            UIManager uimanager = Singleton<UIManager>.Instance;
            if (uimanager != null)
            {
                uimanager.OnOrientationChanged -= OrientationChanged;
            }
        }

        protected override void CustomOpen()
        {
            // The event is logged before base.CustomOpen runs, labelled "Help", with an empty
            // string and 0 as its remaining arguments.
            SettingsHelper.GetAnalyticsSettings().GetAnalytics().LogEvent("window.open","Help",string.Empty,0);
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

        /// <summary>
        /// Only toggles the horizontal panel; there is nothing here to initialise or reset.
        /// </summary>
        private void InitOrResetHorizontalIfRequired()
        {
            bool isLandscape = Singleton<UIManager>.Instance.IsLandscape();
            
            PanelHorizontal.SetActive(isLandscape);
        }

        private void InitOrResetVerticalIfRequired()
        {
            bool isLandscape = Singleton<UIManager>.Instance.IsLandscape();
            
            PanelVertical.gameObject.SetActive(!isLandscape);
        }
    }
}
