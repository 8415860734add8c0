using CalbeVio.Joystick;
using CalbeVio.Singleton;
using CalbeVio.UI;
using UnityEngine;

namespace CalbeVio.TVOS
{
	/// <summary>
	/// Class containing all tvOS specifics
	/// </summary>
	public class TVOSSpecifics
	{
		private const string TVOS_SUBMIT = "TVOSSubmit";
		private const string TVOS_BACK = "TVOSBack";

		/// <summary>
		/// Allows the go to home screen when menu button is pressed
		/// </summary>
		public static void AllowGoToHomeScreenOnMenuPress()
		{
		}

		/// <summary>
		/// Disallows the go to home screen but keeps default behaviour for an eventually connected world controller.
		/// </summary>
		public static void DisallowGoToHomeScreenOnMenuPress()
		{
		}

		/// <summary>
		/// Gets the joystick mode.
		/// </summary>
		/// <returns>The joystick mode.</returns>
		public static JoystickMode GetJostickMode()
		{
			// Always reports Always; nothing here depends on the platform.
			return JoystickMode.Always;
		}

		/// <summary>
		/// Fixes the axes and submit and returns the back button's name for fixing the back key as well.
		/// </summary>
		/// <returns>The axes and submit.</returns>
		public static string SetupJoystickAndGetBackButtonName()
		{
			string backButton = string.Empty;
			if(Singleton<UIManager>.Instance.StandaloneInputModule != null)
			{
				// Input module is only changed when one exists; without it, the empty back name
				// tells the caller to leave the back key as is.
				Singleton<UIManager>.Instance.StandaloneInputModule.submitButton = TVOS_SUBMIT;
				// Set only together with the submit remap, so either both names apply or neither
				// does.
				backButton = TVOS_BACK;
			}
			return backButton;
		}
	}
}
