/*
 * Option button inside a group, driving two animator states. Opened shows when its group is open,
 * a required option (if configured) is selected, and it is not forced closed. Selected mirrors a
 * per-option boolean binding keyed by BubbleButton2Type. A click opens a configured window,
 * toggles the selected binding when the can-select or can-deselect bindings allow it, and raises
 * an ActionPressed event. With HandlePointerDownEvents set, holding the pointer down inside the
 * button raises ActionPointerDown every frame. SetupBinding subscribes the bindings and
 * ClearDataBinding releases them.
 */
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
    public class GroupedButton : GroupButtonBase, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField] protected bool AllowsSelection;
        [SerializeField] protected bool IsSelected;
        [SerializeField] protected bool IgnoreIsSelected = false;
        [SerializeField] protected bool AllowsDeselection;
        [SerializeField] protected string BubbleButton2Type = "None";
        [SerializeField] protected CalbeVio.UI.Window.Window WindowToOpen;

        [SerializeField] protected string RequiredBubbleButton2Type = "None";

        protected string AnimationSelected = "Selected";
        protected int AnimationSelectedId;

        [SerializeField]
        protected bool HandlePointerDownEvents = false;

        protected bool RequiredBubbleButton2Selected;

        private bool BindingSetup = false;

        /// <summary>
        /// Opened is the AND of three conditions. For example, group open, required option selected
        /// and ForcedNotOpen false give true; any one of them failing gives false.
        /// </summary>
        protected void SetAnimationOpen(bool groupOpen)
        {
            bool value = groupOpen;            
            value &= RequiredBubbleButton2Selected;
            value &= !ForcedNotOpen;

            Animator.SetBool(AnimationOpenedId, value);
        }

        protected override void OpenedChanged(string value)
        {
            // An empty or None BubbleButtonType means the button belongs to no group and counts as
            // open; otherwise it is open only when the shared value names its group.
            bool groupOpen = true;
            if (!string.IsNullOrEmpty(BubbleButtonType) && !"None".Equals(BubbleButtonType))
            {
                groupOpen = BubbleButtonType.Equals(value);
            }
            
            SetAnimationOpen(groupOpen);
        }

        bool ForcedNotOpen = false;
        public void ForceNotOpen()
        {
            ForcedNotOpen = true;
            SetAnimationOpen(false);
        }

        /// <summary>
        /// Undoes ForceNotOpen and recomputes from the shared bindings instead of waiting for the
        /// next change.
        /// </summary>
        public void SetOpenAccordingToInternalState()
        {
            ForcedNotOpen = false;
            SetAnimationOpen(DetermineGroupOpenBasedOnData());
        }


        public override void Awake()
        {
            base.Awake();

            AnimationSelectedId = Animator.StringToHash(AnimationSelected);
            Animator.logWarnings = false;
        }

        public void OnClick()
        {
            if (WindowToOpen != null) 
            {
               Singleton<CalbeVio.UI.UIManager>.Instance.OpenWindow(WindowToOpen);
            }

            // The current selected state is read back from the animator, which SelectedChanged
            // keeps equal to the binding.
            var selected = Animator.GetBool(AnimationSelectedId);

            bool allowedToSelect = UIInterface.GetBindingOptionCanSelect(BubbleButton2Type, false).DataValue;
            bool allowedToDeselect = UIInterface.GetBindingOptionCanDeselect(BubbleButton2Type, false).DataValue;

            // An unselected option flips to selected only if selecting is allowed, and a selected
            // one flips back only if deselecting is allowed; for example, allowedToSelect true
            // with allowedToDeselect false makes the option stick once chosen.
            if ((allowedToSelect && !selected) || (allowedToDeselect && selected == true))
            {
                bool newValue = !selected;
                UIInterface.GetBindingOptionSelected(BubbleButton2Type).AsWritable().DataValue = newValue;
            }

            if (BubbleButton2Type != null) 
	        {
                Singleton<EventManager>.Instance.InvokeListeners("ActionPressed", BubbleButton2Type);
	        }
        }

        protected void SelectedChanged(bool value)
        {
            Animator.SetBool(AnimationSelectedId, value);
        }

        protected bool DetermineGroupOpenBasedOnData()
        {
            // Same rule as OpenedChanged, but reads the shared value directly for callers outside
            // a change notification.
            bool groupOpen = true;
            if (!string.IsNullOrEmpty(BubbleButtonType) && !"None".Equals(BubbleButtonType))
            {
                groupOpen = BubbleButtonType.Equals(UIInterface.GetBindingOptionGroupOpened().DataValue);
            }
            return groupOpen;
        }

        protected void RequiredSelectedChanged(bool value)
        {
            RequiredBubbleButton2Selected = value;
            SetAnimationOpen(DetermineGroupOpenBasedOnData());
        }

        private bool ConsiderRequiredType()
        {
            return !string.IsNullOrEmpty(RequiredBubbleButton2Type) && !RequiredBubbleButton2Type.Equals("None");
        }

        protected override void ClearDataBinding()
        {
            // The base unsubscribe runs first; this button's own flag guards the selected and
            // required-option unsubscriptions.
            base.ClearDataBinding();

            if (!BindingSetup) return;

            IDataBinding<bool> binding;

            binding = UIInterface.GetBindingOptionSelected(BubbleButton2Type);
            if (binding != null) binding.OnDataChangedAdvanced -= SelectedChanged;

            if (ConsiderRequiredType())
            {
                binding = UIInterface.GetBindingOptionSelected(RequiredBubbleButton2Type);
                if (binding != null) binding.OnDataChangedAdvanced -= RequiredSelectedChanged;
            }

            BindingSetup = false;
        }

        protected override void SetupBinding()
        {
            // The base runs OpenedChanged while RequiredBubbleButton2Selected is still false; the
            // SetAnimationOpen call at the end recomputes Opened once all bindings have been read.
            base.SetupBinding();

            if (BindingSetup) return;
            BindingSetup = true;
            
            IDataBinding<bool> binding;

            binding = UIInterface.GetBindingOptionSelected(BubbleButton2Type);
            if (binding != null) 
            {
                if (!IgnoreIsSelected)
                {
                    // Unless IgnoreIsSelected is set, the Inspector value IsSelected overwrites
                    // the shared selected state at setup.
                    binding.AsWritable().DataValue = IsSelected;
                }
                binding.OnDataChangedAdvanced += SelectedChanged;
                SelectedChanged(binding.DataValue);
            }

            // Called only for their effect with this button's Inspector flags; the returned
            // bindings are discarded.
            UIInterface.GetBindingOptionCanSelect(BubbleButton2Type, AllowsSelection);
            UIInterface.GetBindingOptionCanDeselect(BubbleButton2Type, AllowsDeselection);
            
            if (ConsiderRequiredType())
            {
                binding = UIInterface.GetBindingOptionSelected(RequiredBubbleButton2Type);
                if (binding != null)
                {
                    binding.OnDataChangedAdvanced += RequiredSelectedChanged;
                    RequiredSelectedChanged(binding.DataValue);
                }
            }
            else 
            {
                // With no required option configured, empty or None, the requirement counts as
                // met, so it never blocks Opened.
                RequiredBubbleButton2Selected = true;
            }

            SetAnimationOpen(DetermineGroupOpenBasedOnData());
        }

        private bool PointerWasDown = false;
        private bool PointerIsIn = false;

        public void OnPointerDown(PointerEventData eventData)
        {
            PointerWasDown = true;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            PointerWasDown = false;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            PointerIsIn = true;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            PointerIsIn = false;
        }

        /// <summary>
        /// Fires each frame while the press is held and the pointer is inside; leaving the button
        /// pauses it, and re-entering while still held resumes it.
        /// </summary>
        void Update()
        {
            if (HandlePointerDownEvents && PointerWasDown && PointerIsIn && BubbleButton2Type != null)
            {
                Singleton<EventManager>.Instance.InvokeListeners("ActionPointerDown", BubbleButton2Type);
            }
        }
    }
}
