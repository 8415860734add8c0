namespace CalbeVio.AndroidTV
{
    using CalbeVio.Joystick;
    using CalbeVio.Singleton;
    using CalbeVio.UI;
    using UnityEngine;

    /// <summary>
    /// Android TV specifics
    /// </summary>
    public class AndroidTVSpecifics
    {
        /// <summary>
        /// Must match an input axis name set up in the project's input settings, or the submit
        /// binding finds nothing.
        /// </summary>
        private const string ANDROIDTV_SUBMIT = "AndroidTVSubmit";

        /// <summary>
        /// Returns the joystick mode to use
        /// </summary>
        /// <returns>Returns the joystick mode to use</returns>
        public static JoystickMode GetJostickMode()
        {
            // Always returns the same mode, whatever the device.
            return JoystickMode.Always;
        }

        /// <summary>
        /// Sets up joystick and returns the back button name (Use keyboard default for not Android TV)
        /// </summary>
        /// <returns>Returns the back button name mapping (Use keyboard default for not Android TV)</returns>
        public static string SetupJoystickAndGetBackButtonName()
        {
            // Always returns an empty string; only the submit button is changed here.
            string buttonBack = string.Empty;
            // Without an input module there is nothing to set, and the method still returns the
            // empty name.
            if (UIManager.Instance.StandaloneInputModule != null)
            {
                // Setup submit for tv
                UIManager.Instance.StandaloneInputModule.submitButton = ANDROIDTV_SUBMIT;
            }
            return buttonBack;
        }
    }
}
