/*
 * A singleton that owns the main canvas and serves as the entry point for windows and dialogs.
 * Window calls are forwarded to WindowManager, which opens copies of the given window rather than
 * the window itself. OpenDialog fills in the texts and icon of the serialized YesNoCancelDialog
 * template, opens a copy of it, and gives each button of the copy a fresh event that closes the
 * current window and runs the caller's action. In every Update the screen orientation is compared
 * with the last one seen; on a change, OnOrientationChanged is raised and the CanvasScaler's
 * width/height match weight is switched.
 */
using CalbeVio.Joystick;
using CalbeVio.Localisation;
using CalbeVio.Logging;
using CalbeVio.Singleton;
using CalbeVio.UI.Text;
using CalbeVio.UI.Window;
using CalbeVio.UI.Window.Dialog;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CalbeVio.UI
{
    public class UIManager : Singleton<UIManager>
    {
        [SerializeField] protected Canvas Canvas;
        /// <summary>
        /// These are CanvasScaler.matchWidthOrHeight weights, where 0 matches the width and 1 the
        /// height. By default landscape matches the height and portrait matches the width.
        /// </summary>
        [SerializeField] protected float LandscapeMatchWidthOrHeight = 1f;
        [SerializeField] protected float PortraitMatchWidthOrHeight;
        [SerializeField] protected Window.Window WindowInitiallyOpen;
        [SerializeField] protected GameObject ModalBackground;
        [SerializeField] protected YesNoCancelDialog YesNoCancelDialog;
        [SerializeField] protected JoystickSetup JoystickSetup;
        [SerializeField] public StandaloneInputModule StandaloneInputModule;

        public event Action<bool> OnOrientationChanged;
        public LocalisationSettings LocalisationSettings { get; set; }
        public JoystickSettings JoystickSettings { get; set; }
        public JoystickSetup JoystickSetupObject { get => JoystickSetup; }
        public GameObject ModalBackgroundGameObject { get => ModalBackground; }

        /// <summary>
        /// A flag is used rather than a null check, so GetComponent runs only once even when the
        /// canvas has no CanvasScaler.
        /// </summary>
        private bool _CanvasScalerInited = false;
        private CanvasScaler _CanvasScaler;
        public CanvasScaler CanvasScaler
        {
            get
            {
                if (!_CanvasScalerInited)
                {
                    _CanvasScaler = Canvas.GetComponent<CanvasScaler>();
                    _CanvasScalerInited = true;
                }
                return _CanvasScaler;
            }
        }

        private bool _CanvasRectTransformInited = false;
        private RectTransform _CanvasRectTransform;
        public RectTransform CanvasRectTransform
        {
            get
            {
                if (!_CanvasRectTransformInited)
                {
                    _CanvasRectTransform = Canvas.GetComponent<RectTransform>();
                    _CanvasRectTransformInited = true;
                }
                return _CanvasRectTransform;
            }
        }

        public Vector2 GetCanvasSize()
        {
            return CanvasRectTransform.sizeDelta;
        }

        public YesNoCancelDialog OpenDialog(string title, string message, UnityEngine.Events.UnityAction closeAction,
            string button1Text, UnityEngine.Events.UnityAction button1Action,
            string button2Text = null, UnityEngine.Events.UnityAction button2Action = null,
            string button3Text = null, UnityEngine.Events.UnityAction button3Action = null,
            Sprite icon = null)
        {
            // The texts are written into the shared template before the copy is made, so the copy
            // carries them; the template then keeps the values of the last dialog opened.
            YesNoCancelDialog.DialogDetails.Title.BindingSpecification.Type = TextBindingTypes.Format;
            YesNoCancelDialog.DialogDetails.Title.BindingSpecification.Value = title;

            YesNoCancelDialog.DialogDetails.Icon = icon;

            YesNoCancelDialog.DialogDetails.Message.BindingSpecification.Type = TextBindingTypes.Format;
            YesNoCancelDialog.DialogDetails.Message.BindingSpecification.Value = message;

            YesNoCancelDialog.DialogDetails.Button.Title.BindingSpecification.Type = TextBindingTypes.Format;
            YesNoCancelDialog.DialogDetails.Button.Title.BindingSpecification.Value = button1Text;

            // Button2 and Button3 get null texts when omitted. Whether each button is shown is
            // decided later by SetupButton, from IsUnused of its Title.
            YesNoCancelDialog.YesNoCancelDialogDetails.Button2.Title.BindingSpecification.Type = TextBindingTypes.Format;
            YesNoCancelDialog.YesNoCancelDialogDetails.Button2.Title.BindingSpecification.Value = button2Text;

            YesNoCancelDialog.YesNoCancelDialogDetails.Button3.Title.BindingSpecification.Type = TextBindingTypes.Format;
            YesNoCancelDialog.YesNoCancelDialogDetails.Button3.Title.BindingSpecification.Value = button3Text;

            // The copy is cast back to YesNoCancelDialog so that its button details can be
            // reached.
            YesNoCancelDialog result = (YesNoCancelDialog)WindowManager.Instance.OpenWindowCopy(YesNoCancelDialog);

            if (closeAction != null)
            {
                // The close event is replaced only when closeAction is given. The caller's action
                // is then added before the closing listener, so it runs first.
                result.DialogDetails.Close.Action = new UnityEngine.Events.UnityEvent();
                result.DialogDetails.Close.Action.AddListener(closeAction);
            }
            result.DialogDetails.Close.Action.AddListener(() => { Instance.CloseCurrentWindow(); });

            // Each button gets a fresh UnityEvent, so listeners on the template's event are not
            // carried over, and the current window is closed before the caller's action runs.
            result.DialogDetails.Button.Action = new UnityEngine.Events.UnityEvent();
            result.DialogDetails.Button.Action.AddListener(() => { Instance.CloseCurrentWindow(); });
            if (button1Action != null)
            {
                result.DialogDetails.Button.Action.AddListener(button1Action);
            }

            result.YesNoCancelDialogDetails.Button2.Action = new UnityEngine.Events.UnityEvent();
            result.YesNoCancelDialogDetails.Button2.Action.AddListener(() => { Instance.CloseCurrentWindow(); });
            if (button2Action != null)
            {
                result.YesNoCancelDialogDetails.Button2.Action.AddListener(button2Action);
            }

            result.YesNoCancelDialogDetails.Button3.Action = new UnityEngine.Events.UnityEvent();
            result.YesNoCancelDialogDetails.Button3.Action.AddListener(() => { Instance.CloseCurrentWindow(); });
            if (button3Action != null)
            {
                result.YesNoCancelDialogDetails.Button3.Action.AddListener(button3Action);
            }

            return result;
        }

        /// <summary>
        /// Callers must keep using the returned copy, because the window passed in is not the one
        /// that is opened.
        /// </summary>
        public Window.Window OpenWindow(Window.Window window)
        {
            // First we need to open a copy of our window
            Window.Window windowCopy = WindowManager.Instance.OpenWindowCopy(window);
            return windowCopy;
        }

        /// <summary>
        /// Does the same as OpenWindow but returns void, which lets it be chosen as a UnityEvent
        /// listener in the Inspector.
        /// </summary>
        public void OpenWindowEditorVersion(Window.Window window)
        {
            OpenWindow(window);
        }

        public void CloseCurrentWindow()
        {
            WindowManager.Instance.CloseCurrentWindow();
        }

        public void CloseAllWindows()
        {
            WindowManager.Instance.CloseAllWindows();
        }

        private void Start()
        {
            if (WindowInitiallyOpen != null)
            {
                // The initial window is also opened as a copy.
                WindowManager.Instance.OpenWindowCopy(WindowInitiallyOpen);
            }
        }

        public bool IsLandscape()
        {
            // A square screen counts as landscape.
            return Screen.width >= Screen.height;
        }

        // Only set at runtime
        private bool? WasLandscape;

        private void AdjustToOrientation()
        {
            var isLandscape = IsLandscape();
            // Because WasLandscape starts out null, the first Update always enters this branch and
            // applies the starting orientation. For example, a 1920x1080 screen gives landscape
            // and a match weight of 1; turning it to 1080x1920 raises the event with false and
            // applies PortraitMatchWidthOrHeight.
            if (!WasLandscape.HasValue || isLandscape != WasLandscape.Value)
            {
                WasLandscape = isLandscape;
                if (Logging.Logging.IsDebugging)
                {
                    Logging.Logging.Info(this, $"Landscape: {isLandscape}");
                }
                // The event is raised before the scaler is changed, so handlers still see the
                // previous match weight.
                OnOrientationChanged?.Invoke(isLandscape);
                if (isLandscape)
                {
                    CanvasScaler.matchWidthOrHeight = LandscapeMatchWidthOrHeight;
                }
                else
                {
                    CanvasScaler.matchWidthOrHeight = PortraitMatchWidthOrHeight;
                }
            }
        }

        private void Update()
        {
            AdjustToOrientation();
        }
    }
}
