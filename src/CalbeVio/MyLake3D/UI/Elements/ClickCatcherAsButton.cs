/*
 * Turns activity on a catcher area into opener-state changes: a pointer click without a joystick
 * brings back the bare opener, and with a joystick a press of the input module's submit button
 * opens the menu. Both paths are blocked in edit-deco mode, and the joystick path is also blocked
 * in the camera, food, knock and move modes.
 */
using CalbeVio.Singleton;
using CalbeVio.UI;
using CalbeVio.UI.DataBinding;
using CalbeVio.MyLake3D.UI.Button;
using CalbeVio.UI.Elements;
using UnityEngine;

namespace CalbeVio.MyLake3D.UI.Elements
{
    public class ClickCatcherAsButton : ClickCatcherAsButtonBase
    {
        /// <summary>
        /// Edge detector: true from the frame the submit button is first seen held until a frame
        /// where it is released, so holding it writes MenuShown only once.
        /// </summary>
        private bool SubmitPressed = false;

        protected override void Click()
        {
            base.Click();
            UIManager uiManager = Singleton<UIManager>.Instance;
            // Only users without a joystick get this; with a joystick the submit path in Update is
            // used instead.
            if (!uiManager.JoystickSettings.GetJoystick().HasJoysticks && !UIInterface.IsInEditDecoMode())
            {
                var openerStateBinding = UIInterface.GetBindingOpenerState();
                openerStateBinding.AsWritable().DataValue = OpenerStates.OpenerShown;
            }
        }

        private void Update()
        {
            if (Application.isPlaying)
            {
                UIManager uiManager = Singleton<UIManager>.Instance;
                if ((uiManager != null) && uiManager.JoystickSettings.GetJoystick().HasJoysticks)
                {
                    if (!UIInterface.IsInEditDecoMode() &&
                         !UIInterface.IsInCameraFishEyeMode() &&
                         !UIInterface.IsInCameraFishMode() &&
                         !UIInterface.IsInFoodMode() &&
                         !UIInterface.IsInKnockMode() &&
                         !UIInterface.IsInMoveMode())
                    {
                        string submitUI = UIManager.Instance.StandaloneInputModule.submitButton;
                        if (UnityEngine.Input.GetButton(submitUI) && !SubmitPressed)
                        {
                            SubmitPressed = true;
                            var openerStateBinding = UIInterface.GetBindingOpenerState();
                            openerStateBinding.AsWritable().DataValue = OpenerStates.MenuShown;
                        }
                        else if (!UnityEngine.Input.GetButton(submitUI))
                        {
                            SubmitPressed = false;
                        }
                    }
                }
            }
        }
    }
}
