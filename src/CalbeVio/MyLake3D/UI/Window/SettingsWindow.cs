/*
 * Shows the settings content in a landscape or a portrait panel, toggled by orientation, and lays
 * it out depending on whether it fits. The gap is the active panel's ScrollRect content height
 * minus the window's own rect height. On open, content that fits is re-anchored with the
 * serialized anchors and pivot and padded down by half the spare height; once the window is fully
 * shown, content that does not fit gets an initial scroll velocity. Components are fetched lazily
 * and cached.
 */
using CalbeVio.Singleton;
using UnityEngine;
using UnityEngine.UI;
using CalbeVio.UI.Window;
using CalbeVio.UI;

namespace CalbeVio.MyLake3D.UI.Window
{
    public class SettingsWindow : CalbeVio.UI.Window.Window
    {
        [SerializeField]
        private GameObject PanelHorizontal;
        [SerializeField]
        private GameObject PanelVertical;

        /// <summary>
        /// Each Inited flag records that GetComponent has run, so a missing component is cached as
        /// null and not looked up again.
        /// </summary>
        private bool _ScrollRectVerticalInited = false;
        private ScrollRect _ScrollRectVertical;
        private bool _ScrollRectHorizontalInited = false;
        private ScrollRect _ScrollRectHorizontal;
        private bool _RectTransformInited = false;
        private RectTransform _RectTransform;

        /// <summary>
        /// Vertical velocity applied in WindowFullyShown when the content is taller than the
        /// window.
        /// </summary>
        [SerializeField]
        private float VelocityInitialScroll = -1000;
        /// <summary>
        /// Used only when the content fits; all three default to (0,1).
        /// </summary>
        [SerializeField]
        private Vector2 AnchorMinIfNoInitialScroll = new Vector2(0,1);
        [SerializeField]
        private Vector2 AnchorMaxIfNoInitialScroll = new Vector2(0,1);
        [SerializeField]
        private Vector2 PivotIfNoInitialScroll = new Vector2(0,1);

        /// <summary>
        /// Reads the orientation from UIManager rather than the landscape argument.
        /// </summary>
        private void OrientationChanged(bool landscape)
        {
            InitOrResetHorizontalIfRequired();
            InitOrResetVerticalIfRequired();
        }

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

        protected override void CustomInit()
        {
            base.CustomInit();

            InitOrResetHorizontalIfRequired();
            InitOrResetVerticalIfRequired();

            Singleton<UIManager>.Instance.OnOrientationChanged += OrientationChanged;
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
            SettingsHelper.GetAnalyticsSettings().GetAnalytics().LogEvent("window.open","Settings",string.Empty,0);
            base.CustomOpen();

            {
                // Runs after base.CustomOpen, on the ScrollRect for the orientation current at
                // that moment.
                ScrollRect currentRect = ScrollRect;

                if (NeedToScrollUp() == false)
                {
                    currentRect.content.anchorMax = AnchorMaxIfNoInitialScroll;
                    currentRect.content.anchorMin = AnchorMinIfNoInitialScroll;
                    currentRect.content.pivot = PivotIfNoInitialScroll;
                    // Half the spare height is added to the top padding: window 1000 and content
                    // 800 give ScrollAmount -200, so padding.top grows by 100. The cast comes
                    // before the integer division, so 201 spare gives 100.
                    currentRect.content.GetComponent<VerticalLayoutGroup>().padding.top += (int)(-ScrollAmount()) / 2;
                }
            }
        }

        private ScrollRect ScrollRectVertical
        {
            get
            {
                if (_ScrollRectVerticalInited == false)
                {
                    _ScrollRectVertical = PanelVertical.GetComponent<ScrollRect>();
                    _ScrollRectVerticalInited = true;
                }

                return _ScrollRectVertical;
            }
        }

        private ScrollRect ScrollRectHorizontal
        {
            get
            {
                if (_ScrollRectHorizontalInited == false)
                {
                    _ScrollRectHorizontal = PanelHorizontal.GetComponent<ScrollRect>();
                    _ScrollRectHorizontalInited = true;
                }

                return _ScrollRectHorizontal;
            }
        }

        private ScrollRect ScrollRect
        {
            get
            {
                // Portrait picks the vertical panel's ScrollRect and landscape the horizontal one,
                // checked again on every access.
                return Singleton<UIManager>.Instance.IsLandscape() == false ? ScrollRectVertical : ScrollRectHorizontal;
            }
        }

        private RectTransform RectTransform
        {
            get
            {
                if (_RectTransformInited == false)
                {
                    _RectTransform = GetComponent<RectTransform>();
                    _RectTransformInited = true;
                }

                return _RectTransform;
            }
        }

        /// <summary>
        /// Equal heights count as fitting.
        /// </summary>
        private bool NeedToScrollUp()
        {
            return ScrollAmount() > 0;
        }

        /// <summary>
        /// Positive when the content is taller than the whole window rect, zero or negative when it
        /// fits; the window's height is used, not the ScrollRect viewport's.
        /// </summary>
        private float ScrollAmount()
        {
            float heightOfScrollRect;
            float heightOfContent;

            heightOfScrollRect = RectTransform.rect.height;
            heightOfContent = ScrollRect.content.rect.height;

            return heightOfContent - heightOfScrollRect;
        }

        protected override void WindowFullyShown()
        {
            base.WindowFullyShown();

            {
                ScrollRect currentRect = ScrollRect;

                // Content that fits keeps its open-time layout and gets no velocity.
                if (NeedToScrollUp() == true)
                {
                    currentRect.velocity = new Vector2(0, VelocityInitialScroll);
                }
            }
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
