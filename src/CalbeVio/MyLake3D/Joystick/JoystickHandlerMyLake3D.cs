/*
 * Joystick handler that restores a UI selection. An open window gets first pick. Otherwise the
 * setup object's initial selection is chosen, but only in the two cases below.
 */
using CalbeVio.Joystick;
using CalbeVio.Singleton;
using CalbeVio.UI;
using CalbeVio.UI.Window;
using CalbeVio.MyLake3D.UI;
using UnityEngine.EventSystems;

namespace CalbeVio.MyLake3D.Joystick {
	public class JoystickHandlerMyLake3D : JoystickHandler<JoystickHandlerMyLake3D> {
		public JoystickHandlerMyLake3D() {
		}

		protected override void Start() {
			base.Start();
		}

		protected override void EnsureSelection() {
			// A true result means a window took the selection, so nothing else runs.
			if (!Singleton<WindowManager>.Instance.SelectFirstSelectableIfWindowOpen()) {
				if (UIInterface.GetBindingOptionSelected("CustomizeDeco").DataValue) {
					// The option is cleared as it is used, so this branch runs only once each time
					// the option is set true.
					UIInterface.GetBindingOptionSelected("CustomizeDeco").AsWritable().DataValue = false;
					EventSystem.current.SetSelectedGameObject(Singleton<UIManager>.Instance.JoystickSetupObject.InitialSelection);
				} else if ((UI.Button.OpenerStates)UIInterface.GetBindingOpenerState().DataValue == UI.Button.OpenerStates.OpenerHidden) {
					EventSystem.current.SetSelectedGameObject(Singleton<UIManager>.Instance.JoystickSetupObject.InitialSelection);
				}
			}
		}
	}
}
