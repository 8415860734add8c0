/*
 * Generic joystick controller for a singleton component. Once settings are registered, each Update
 * first checks that the mode supports joysticks. It then re-evaluates every two seconds whether
 * joysticks should count as present and raises the settings' connected event when that changes. It
 * also asks the subclass to restore a joystick-selectable UI selection when none is active, and
 * turns each press of a named back button into one simulated back key press. Update reads the mode
 * from Settings, so RegisterSettings must run before it.
 */
using CalbeVio.Infrastructure;
using CalbeVio.Logging;
using CalbeVio.Singleton;
using CalbeVio.UI;
using CalbeVio.UI.Joystick;
using UnityEngine;
using UnityEngine.EventSystems;

namespace CalbeVio.Joystick
{
    public abstract class JoystickHandler<T> : Singleton<T>, IJoystickHandler
        where T : MonoBehaviour
    {
        private const float SECONDS_CHECK_JOYSTICK = 2.0f;
        private JoystickSettings Settings;
        /// <summary>
        /// Dummy for testing.
        /// </summary>
        private bool TestingOnlyToggleJoystickOverriding = false;
        /// <summary>
        /// Dummy for testing.
        /// </summary>
        private bool TestingOnlyToggleJoystickConnectedPressed = false;
        /// <summary>
        /// Set when one check finds nothing joystick-selectable selected. A second check in a row
        /// with the same result calls EnsureSelection, which gives the UI one two-second interval
        /// to pick a selection itself.
        /// </summary>
        private bool EnsureSelectionOnNextRun;
        private float NextJoystickCheck;
        private string BackButtonName;
        /// <summary>
        /// Remembers that the back button is held, so holding it down fires only one simulated back
        /// press.
        /// </summary>
        private bool BackPressed;

        public void RegisterSettings(JoystickSettings settings)
        {
            if (Logging.Logging.IsDebugging)
            {
                Logging.Logging.Info(this, "RegisterSettings");
            }

            Settings = settings;
            SetupJoysticks();
        }

        public bool HasJoysticks { get; protected set; }

        private void Update()
        {
            if (!Settings.JoystickMode.SupportsJoystick())
            {
                return;
            }

            TestingOnlyToggleJoystickConnected();
            CheckJoysticksAndEnsureSelection();
            CheckBackButton();
        }

        protected virtual void Start()
        {
            UIManager.Instance.JoystickSettings.OnJoysticksConnectedChanged += OnJoysticksConnectedChanged;
            
            // Called once with the current state after subscribing, so a joystick that was already
            // connected before Start still gets a selection.
            OnJoysticksConnectedChanged(UIManager.Instance.JoystickSettings.GetJoystick().HasJoysticks);
        }

        private void OnJoysticksConnectedChanged(bool connected)
        {
            if (connected)
            {
                EnsureSelection();
            }
        }

        protected abstract void EnsureSelection();

        private void TestingOnlyToggleJoystickConnected()
        {
        }

        private void CheckJoysticksAndEnsureSelection()
        {
            var now = Time.time;
            if (now < NextJoystickCheck)
            {
                return;
            }

            // Example: a check at 10.0 s sets the next one to 12.0 s, and frames in between return
            // above.
            NextJoystickCheck = now + SECONDS_CHECK_JOYSTICK;

            var names = UnityEngine.Input.GetJoystickNames();
            var extected = false;
            // Always counts as connected, and IfConnected needs at least one name from Unity. Any
            // other mode leaves the expected value false.
            if (Settings.JoystickMode == JoystickMode.Always)
            {
                extected = true;
            }
            else if (Settings.JoystickMode == JoystickMode.IfConnected)
            {
                extected = (names != null) && (names.Length > 0);
            }

            if (HasJoysticks != extected)
            {
                // While TestingOnlyToggleJoystickOverriding is true, HasJoysticks and its
                // listeners keep their old value.
                if (!TestingOnlyToggleJoystickOverriding)
                {
                    HasJoysticks = extected;
                    Settings.InvokeJoysticksConnected(HasJoysticks);
                }
            }
            else
            {
                var selected = EventSystem.current.currentSelectedGameObject;
                // Example: a check at 10 s sees no selectable selection and sets the flag. If the
                // check at 12 s still sees none, it calls EnsureSelection and clears the flag; a
                // selection found in between clears the flag at once.
                if (HasJoysticks && ((selected == null) || (selected.GetComponent<ISelectableByJoystick>() == null)))
                {
                    if (EnsureSelectionOnNextRun)
                    {
                        EnsureSelection();
                        EnsureSelectionOnNextRun = false;
                    }
                    else
                    {
                        EnsureSelectionOnNextRun = true;
                    }
                }
                else
                {
                    EnsureSelectionOnNextRun = false;
                }
            }
        }

        private void CheckBackButton()
        {
            if (string.IsNullOrEmpty(BackButtonName))
            {
                return;
            }

            // Edge detection: the first frame the button is down fires once, and only a frame with
            // the button up clears the flag again.
            if (UnityEngine.Input.GetButton(BackButtonName) && !BackPressed)
            {
                BackPressed = true;
                BackKeyHandler.Instance.SimulateBackKeyPress();
            }
            else if (!UnityEngine.Input.GetButton(BackButtonName))
            {
                BackPressed = false; // to be able to capture it once again
            }
        }

        private void SetupJoysticks()
        {
            BackButtonName = string.Empty;
            // Because Always sets HasJoysticks here, the first periodic check finds no change and
            // raises no connected event for that mode.
            if (Settings.JoystickMode == JoystickMode.Always)
            {
                HasJoysticks = true;
            }
        }
    }
}
