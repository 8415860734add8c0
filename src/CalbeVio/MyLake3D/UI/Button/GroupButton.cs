/*
 * Group header button driven by shared bindings. With a joystick connected, an Up move opens its
 * own group. A Down move closes the open group or, if none is open, hides the opener.
 * OpenedChanged mirrors the shared value into the animator and swaps the button's navigation.
 * OnClick toggles the group based on the animator's current state.
 */
using System;
using CalbeVio.Singleton;
using CalbeVio.Logging;
using CalbeVio.UI.DataBinding;
using CalbeVio.UI.Events;
using CalbeVio.UI.Window;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CalbeVio.MyLake3D.UI.Button
{
	public class GroupButton : GroupButtonBase, IMoveHandler
	{
        private Navigation DefaultNagivation;
        private Navigation ClosedNagivation;

        public void OnMove(AxisEventData eventData)
        {
            if (Singleton<CalbeVio.UI.UIManager>.Instance.JoystickSettings.GetJoystick().HasJoysticks == false) return;

            if (eventData.moveDir == MoveDirection.Up)
            {
                var binding = UIInterface.GetBindingOptionGroupOpened();

                if (binding != null)
                {
                    bool alreadyOpened = BubbleButtonType.Equals(binding.DataValue);
                    if (!alreadyOpened)
                    {
                        binding.AsWritable().DataValue = BubbleButtonType;
                    }
                }
            }
            else if (eventData.moveDir == MoveDirection.Down)
            {
                var binding = UIInterface.GetBindingOptionGroupOpened();
                if (binding != null)
                {
                    // Down works in two steps: the first press closes any open group, and a press
                    // with no group open hides the opener.
                    if (binding.DataValue != "None")
                    {
                        binding.AsWritable().DataValue = "None";
                    }
                    else 
                    {
                        var openerStateBinding = UIInterface.GetBindingOpenerState();
                        openerStateBinding.AsWritable().DataValue = OpenerStates.OpenerHidden;
                    }
                }
            }
        }

        protected override void OpenedChanged(string value)
        {
            bool open = BubbleButtonType.Equals(value);

            if (open)
            {
                Button.navigation = DefaultNagivation;
            }
            else 
            {
                // The closed copy has no Up or Down targets, so a vertical joystick move stays on
                // this button instead of selecting a neighbour.
                Button.navigation = ClosedNagivation;
            }

            Animator.SetBool(AnimationOpenedId, open);
        }

        public void OnClick()
	    {
            var opened = Animator.GetBool(AnimationOpenedId);
            if (!opened)
            {
                UIInterface.GetBindingOptionGroupOpened().AsWritable().DataValue = BubbleButtonType;
            }
            else 
            {
                UIInterface.GetBindingOptionGroupOpened().AsWritable().DataValue = "None";
            }
	    }

        protected override void Start()
        {
            // Navigation is a struct, so ClosedNagivation is an independent copy. It must be
            // captured before base.Start, because SetupBinding there calls OpenedChanged, which
            // overwrites Button.navigation.
            DefaultNagivation = Button.navigation;
            ClosedNagivation = DefaultNagivation;
            ClosedNagivation.selectOnDown = null;
            ClosedNagivation.selectOnUp = null;
            
            base.Start();
        }
	}
}
