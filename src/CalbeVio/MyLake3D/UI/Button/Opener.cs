/*
 * Drives the three-state opener (hidden, opener shown, menu shown) held in the shared opener-state
 * binding, and runs the timers that step it back down. Entering MenuShown arms AutoHide, which
 * after SecondsAutoHide (SecondsAutoHideTV on TV builds) writes OpenerShown. Entering OpenerShown
 * arms AutoHideTotal, which after SecondsAutoHideTotal writes OpenerHidden, so with the defaults
 * an untouched menu falls back to the opener after 15 s and disappears 5 s later. Button presses,
 * group changes and main-menu selection changes restart the menu countdown, an open window
 * suspends all countdowns, and edit-deco mode forces the opener hidden. Each state change also
 * updates the sprite, the animator flag and, with a joystick, the current UI selection.
 */
using CalbeVio.Logging;
using CalbeVio.Singleton;
using CalbeVio.Target;
using CalbeVio.UI;
using CalbeVio.UI.DataBinding;
using CalbeVio.UI.Events;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CalbeVio.MyLake3D.UI.Button
{
    using Logging = CalbeVio.Logging.Logging;

    public class Opener : MonoBehaviour
    {
        /// <summary>
        /// Seconds a shown menu stays up before AutoHide steps it back to OpenerShown, on builds
        /// that are not TV.
        /// </summary>
        [SerializeField]
        protected int SecondsAutoHide = 15;

        /// <summary>
        /// Replaces SecondsAutoHide when BuildTarget.IsAnyTV() is true.
        /// </summary>
        [SerializeField]
        protected int SecondsAutoHideTV = 5;

        /// <summary>
        /// Seconds the bare opener stays shown before AutoHideTotal hides it; used on every build
        /// target.
        /// </summary>
        [SerializeField]
        protected int SecondsAutoHideTotal = 5;

        [SerializeField]
        protected Image Image;

        [SerializeField]
        protected Sprite MenuOpenGraphic;

        [SerializeField]
        protected Sprite MenuHiddenGraphic;

        /// <summary>
        /// Option names checked when the menu closes under joystick control; if any of them is
        /// selected, the current UI selection is kept instead of being cleared.
        /// </summary>
        [SerializeField]
        protected List<string> DoNotDeselectBubbleButton2WhenHiding;

        protected Animator Animator;

        /// <summary>
        /// Animator bool parameter; without a joystick it is set true only in OpenerShown.
        /// </summary>
        protected string AnimationShown = "Shown";

        protected int AnimationShownId;

        /// <summary>
        /// Selection captured when the menu closes under joystick control and restored when it
        /// reopens; it is never cleared, so a later reopen restores the last captured object.
        /// </summary>
        private GameObject LastSelected;

        /// <summary>
        /// Set from the first window opening until the last one closes; while set, WireAutoHide and
        /// WireAutoHideTotal arm nothing.
        /// </summary>
        private bool NoAutoHide;

        /// <summary>
        /// Guards SetupBinding and ClearDataBinding so subscriptions are added once and removed
        /// only if they were added.
        /// </summary>
        private bool BindingSetup;

        private void Awake()
        {
            // Runs before Start, so Animator is fetched before SetupBinding applies the first
            // state through UpdateImageOrAnimation.
            this.AnimationShownId = Animator.StringToHash(this.AnimationShown);
            this.Animator = this.gameObject.GetComponent<Animator>();
        }

        private void Start()
        {
            this.SetupBinding();
        }

        /// <summary>
        /// Arms the MenuShown-to-OpenerShown timer; Invoke finds AutoHide by its name string, so
        /// renaming that method silently stops the timer.
        /// </summary>
        private void WireAutoHide()
        {
            if (Logging.IsDebugging)
            {
                Logging.Info(this, "WireAutoHide");
            }

            int secondsAutoHide = SecondsAutoHide;
            if (BuildTarget.IsAnyTV())
            {
                secondsAutoHide = SecondsAutoHideTV;
            }

            if (!this.NoAutoHide)
            {
                this.Invoke("AutoHide", secondsAutoHide);
            }
        }

        private void WireAutoHideTotal()
        {
            if (Logging.IsDebugging)
            {
                Logging.Info(this, "WireAutoHideTotal");
            }

            if (!this.NoAutoHide)
            {
                this.Invoke("AutoHideTotal", this.SecondsAutoHideTotal);
            }
        }

        /// <summary>
        /// Restarts the menu countdown; both timers are cancelled first so only one hide is pending
        /// and an older total-hide timer cannot fire in between.
        /// </summary>
        private void RewireAutoHide()
        {
            if (Logging.IsDebugging)
            {
                Logging.Info(this, "RewireAutoHide");
            }

            this.ClearAutoHide();
            this.ClearAutoHideTotal();
            this.WireAutoHide();
        }

        /// <summary>
        /// Same pattern as RewireAutoHide, but leaves only the opener-to-hidden timer pending.
        /// </summary>
        private void RewireAutoHideTotal()
        {
            if (Logging.IsDebugging)
            {
                Logging.Info(this, "RewireAutoHideTotal");
            }

            this.ClearAutoHide();
            this.ClearAutoHideTotal();
            this.WireAutoHideTotal();
        }

        private void ClearAutoHide()
        {
            if (Logging.IsDebugging)
            {
                Logging.Info(this, "ClearAutoHide");
            }

            // CancelInvoke removes every pending AutoHide call on this component, so repeated
            // wiring never stacks timers.
            this.CancelInvoke("AutoHide");
        }

        private void ClearAutoHideTotal()
        {
            if (Logging.IsDebugging)
            {
                Logging.Info(this, "ClearAutoHideTotal");
            }

            this.CancelInvoke("AutoHideTotal");
        }

        /// <summary>
        /// Timer target that moves the menu down one step to the bare opener; the resulting state
        /// change arms AutoHideTotal through the binding handler.
        /// </summary>
        private void AutoHide()
        {
            if (Logging.IsDebugging)
            {
                Logging.Info(this, "auto hide");
            }

            var openerStateBinding = UIInterface.GetBindingOpenerState();
            openerStateBinding.AsWritable().DataValue = OpenerStates.OpenerShown;
        }

        /// <summary>
        /// Timer target for the last step; OpenerStateChanged then cancels both timers.
        /// </summary>
        private void AutoHideTotal()
        {
            if (Logging.IsDebugging)
            {
                Logging.Info(this, "auto hide total");
            }

            var openerStateBinding = UIInterface.GetBindingOpenerState();
            openerStateBinding.AsWritable().DataValue = OpenerStates.OpenerHidden;
        }

        public void OnClick()
        {
            // Clicks are ignored in edit-deco mode, where the opener is held hidden.
            if (!UIInterface.IsInEditDecoMode())
            {
                var openerStateBinding = UIInterface.GetBindingOpenerState();
                OpenerStates currentOpenerState = (OpenerStates)openerStateBinding.DataValue;
                // The transition itself comes from GetNewStateOnClick; writing the binding lets
                // OpenerStateChanged update visuals and timers.
                OpenerStates newOpenerState = currentOpenerState.GetNewStateOnClick();

                openerStateBinding.AsWritable().DataValue = newOpenerState;
            }
        }

        /// <summary>
        /// With a joystick the button keeps its hidden sprite and animator state; instead the UI
        /// selection is cleared when the menu closes and restored when it reopens. Without a
        /// joystick the Shown flag is true only in OpenerShown, so MenuShown and OpenerHidden both
        /// give false.
        /// </summary>
        private void UpdateImageOrAnimation(OpenerStates openerState)
        {
            bool isMenuShown = openerState == OpenerStates.MenuShown;
            bool isOpenerHiddenOrMenuShown = openerState == OpenerStates.OpenerHidden || openerState == OpenerStates.MenuShown;

            // Without a UIManager the non-joystick branch is used.
            UIManager uiManager = Singleton<UIManager>.Instance;
            if (uiManager != null && uiManager.JoystickSettings.GetJoystick().HasJoysticks)
            {
                this.Image.sprite = this.MenuHiddenGraphic;
                this.Animator.SetBool(this.AnimationShown, false);
                if (!isMenuShown)
                {
                    // Only a non-null selection is remembered, so closing with nothing selected
                    // keeps the previous LastSelected.
                    if (EventSystem.current.currentSelectedGameObject != null)
                    {
                        this.LastSelected = EventSystem.current.currentSelectedGameObject;
                        var customizeDecoBinding = UIInterface.GetBindingOptionSelected("CustomizeDeco");
                        // While CustomizeDeco is selected the selection is left untouched.
                        if (!customizeDecoBinding.DataValue)
                        {
                            // check of a bubble button 2 is selected => but do not call .selectable to another bubble button2
                            bool doDeselectCurrent = true;
                            if (this.DoNotDeselectBubbleButton2WhenHiding != null)
                            {
                                foreach (string element in this.DoNotDeselectBubbleButton2WhenHiding)
                                {
                                    var boolBinding = UIInterface.GetBindingOptionSelected(element);
                                    if (boolBinding.DataValue)
                                    {
                                        doDeselectCurrent = false;
                                        break;
                                    }
                                }
                            }

                            // Example: the list holds one option name and that option is selected,
                            // so doDeselectCurrent stays false and the joystick keeps its focus.
                            if (doDeselectCurrent)
                            {
                                UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);
                            }
                        }
                    }
                }
                else if (this.LastSelected != null)
                {
                    // Reopening the menu puts joystick focus back on the object that had it when
                    // the menu closed.
                    UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(this.LastSelected);
                }
            }
            else
            {
                if (isMenuShown)
                {
                    this.Image.sprite = this.MenuHiddenGraphic;
                }
                else
                {
                    this.Image.sprite = this.MenuHiddenGraphic;
                }

                // Without an Animator on this object only the sprite is set.
                if (this.Animator != null)
                {
                    if (isOpenerHiddenOrMenuShown)
                    {
                        this.Animator.SetBool(this.AnimationShown, false);
                    }
                    else
                    {
                        this.Animator.SetBool(this.AnimationShown, true);
                    }
                }
            }
        }

        /// <summary>
        /// Binding handler receiving the new state boxed as object. It redraws first, then sets
        /// timers: MenuShown arms only the menu timer, OpenerShown only the total timer, and
        /// OpenerHidden none.
        /// </summary>
        protected void OpenerStateChanged(object openerState)
        {
            OpenerStates newState = (OpenerStates)openerState;

            this.UpdateImageOrAnimation(newState);

            if (newState == OpenerStates.MenuShown)
            {
                this.RewireAutoHide();
            }
            else if (newState == OpenerStates.OpenerShown)
            {
                this.RewireAutoHideTotal();
            }
            else if (newState == OpenerStates.OpenerHidden)
            {
                this.ClearAutoHide();
                this.ClearAutoHideTotal();
            }
        }

        /// <summary>
        /// Any main-menu selection change restarts the full menu countdown and drops a pending
        /// total hide.
        /// </summary>
        private void MainMenuSelectionChanged()
        {
            // rewire Autohide on SelectionChange
            this.RewireAutoHide();
            this.ClearAutoHideTotal();
        }

        /// <summary>
        /// A pointer down on a grouped button counts as activity and keeps the menu up for another
        /// full delay.
        /// </summary>
        private void GroupedButtonPointerDown(string buttonName)
        {
            this.RewireAutoHide();
            this.ClearAutoHideTotal();
        }

        private void GroupedButtonPressed(string buttonName)
        {
            // ignore the "CustomizeDeco" button as it is last not bubble button-2
            // it should not keep opener shown when entering edit deco mode
            if (!("CustomizeDeco".Equals(buttonName)))
            {
                this.RewireAutoHide();
                this.ClearAutoHideTotal();
            }
        }

        /// <summary>
        /// Opening another option group is treated as activity too.
        /// </summary>
        private void GroupChanged(string groupName)
        {
            this.RewireAutoHide();
            this.ClearAutoHideTotal();
        }

        /// <summary>
        /// Cancels pending timers before setting NoAutoHide so nothing armed earlier fires while a
        /// window is open.
        /// </summary>
        private void FirstWindowOpened()
        {
            this.ClearAutoHideTotal();
            this.ClearAutoHide();
            this.NoAutoHide = true;
        }

        /// <summary>
        /// Clears NoAutoHide first, because the Wire methods do nothing while it is set, then
        /// rearms the timer matching the current state; OpenerHidden needs none.
        /// </summary>
        private void LastWindowClosed()
        {
            this.NoAutoHide = false;
            var openerStateBinding = UIInterface.GetBindingOpenerState();
            OpenerStates currentOpenerState = (OpenerStates)openerStateBinding.DataValue;
            if (currentOpenerState == OpenerStates.MenuShown)
            {
                this.RewireAutoHide();
                this.ClearAutoHideTotal();
            }
            else if (currentOpenerState == OpenerStates.OpenerShown)
            {
                this.RewireAutoHideTotal();
                this.ClearAutoHide();
            }
        }

        /// <summary>
        /// Receives the CustomizeDeco selection. Entering edit-deco hides the opener and cancels
        /// timers explicitly, so the opener stays hidden for the whole mode.
        /// </summary>
        private void EditDecoModeChangedHandler(bool enabled)
        {
            var openerStateBinding = UIInterface.GetBindingOpenerState();
            if (enabled)
            {
                openerStateBinding.AsWritable().DataValue = OpenerStates.OpenerHidden;
                this.ClearAutoHide();
                this.ClearAutoHideTotal();
            }
            else
            {
                // show menu instantly, regardless of state
                // e.g. side menu bubble button rearranged
                openerStateBinding.AsWritable().DataValue = OpenerStates.MenuShown;
            }
        }

        /// <summary>
        /// Called from Start and virtual so subclasses can extend it; missing bindings are skipped,
        /// but the EventManager listeners are always added once past the guard.
        /// </summary>
        protected virtual void SetupBinding()
        {
            if (this.BindingSetup)
            {
                return;
            }

            this.BindingSetup = true;
            var openerStateBinding = UIInterface.GetBindingOpenerState();
            if (openerStateBinding != null)
            {
                openerStateBinding.OnDataChangedAdvanced += this.OpenerStateChanged;
                // Applies the current state at once, since the handler only fires on later changes.
                this.OpenerStateChanged(openerStateBinding.DataValue);
            }

            var groupBinding = UIInterface.GetBindingOptionGroupOpened();
            if (groupBinding != null)
            {
                groupBinding.OnDataChangedAdvanced += this.GroupChanged;
            }

            // Invoking the edit-deco handler at once means that when CustomizeDeco is not selected
            // at startup, the opener state is forced to MenuShown; the opener handler is already
            // subscribed above, so a change raised by that write reaches OpenerStateChanged.
            var editDecoBinding = UIInterface.GetBindingOptionSelected("CustomizeDeco");
            if (editDecoBinding != null)
            {
                editDecoBinding.OnDataChangedAdvanced += this.EditDecoModeChangedHandler;
                this.EditDecoModeChangedHandler(editDecoBinding.DataValue);
            }

            // EventManager callbacks are matched by event name string; the same names must be
            // passed to RemoveListener in ClearDataBinding.
            Singleton<EventManager>.Instance.AddListener("ActionPressed", this.GroupedButtonPressed);
            Singleton<EventManager>.Instance.AddListener("ActionPointerDown", this.GroupedButtonPointerDown);

            Singleton<EventManager>.Instance.AddListener("WindowManager.FirstWindowOpened", this.FirstWindowOpened);
            Singleton<EventManager>.Instance.AddListener("WindowManager.LastWindowClosed", this.LastWindowClosed);
            Singleton<EventManager>.Instance.AddListener("MainMenuSelectionChangedName", this.MainMenuSelectionChanged);
        }

        /// <summary>
        /// Mirror of SetupBinding, run from OnDestroy; the EventManager is null-checked because it
        /// may no longer exist when this object is destroyed.
        /// </summary>
        protected virtual void ClearDataBinding()
        {
            if (!this.BindingSetup)
            {
                return;
            }

            var openerStateBinding = UIInterface.GetBindingOpenerState();
            if (openerStateBinding != null)
            {
                openerStateBinding.OnDataChangedAdvanced -= this.OpenerStateChanged;
            }

            var groupBinding = UIInterface.GetBindingOptionGroupOpened();
            if (groupBinding != null)
            {
                groupBinding.OnDataChangedAdvanced -= this.GroupChanged;
            }

            var editDecoBinding = UIInterface.GetBindingOptionSelected("CustomizeDeco");
            if (editDecoBinding != null)
            {
                editDecoBinding.OnDataChangedAdvanced -= this.EditDecoModeChangedHandler;
            }

            var eventManager = Singleton<EventManager>.Instance;
            if (eventManager != null)
            {
                eventManager.RemoveListener("ActionPressed", this.GroupedButtonPressed);
                eventManager.RemoveListener("ActionPointerDown", this.GroupedButtonPointerDown);

                eventManager.RemoveListener("WindowManager.FirstWindowOpened", this.FirstWindowOpened);
                eventManager.RemoveListener("WindowManager.LastWindowClosed", this.LastWindowClosed);
                eventManager.RemoveListener("MainMenuSelectionChangedName", this.MainMenuSelectionChanged);
            }

            this.BindingSetup = false;
        }

        private void OnDestroy()
        {
            this.ClearDataBinding();
        }
    }
}
