/*
 * Sets up Fire TV input: joystick mode is always on, and the UI submit button is switched to the
 * FireTVSubmit input when an input module exists. The back button name it returns is empty.
 */
using CalbeVio.Joystick;
using CalbeVio.Singleton;
using CalbeVio.UI;

namespace CalbeVio.FireTV
{
  public class FireTVSpecifics
  {
    private const string FIRETV_SUBMIT = "FireTVSubmit";

    public static JoystickMode GetJostickMode()
    {
      return JoystickMode.Always;
    }

    public static string SetupJoystickAndGetBackButtonName()
    {
      string nameOfBackButton = string.Empty;

      if (Singleton<UIManager>.Instance.StandaloneInputModule != null)
      {
        Singleton<UIManager>.Instance.StandaloneInputModule.submitButton = FIRETV_SUBMIT;
      }

      return nameOfBackButton;
    }
  }
}
