/*
 * Shared base for buttons that follow which option group is open. SetupBinding, run from Start,
 * subscribes OpenedChanged to the shared open-group binding and calls it once with the current
 * value, so the subclass starts in sync. ClearDataBinding undoes that subscription when the object
 * is destroyed. Awake must run first, because subclasses use the Animator and hash it prepares.
 */
using CalbeVio.Logging;
using CalbeVio.Singleton;
using CalbeVio.UI;
using CalbeVio.UI.DataBinding;
using CalbeVio.UI.Events;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CalbeVio.MyLake3D.UI.Button
{
    [RequireComponent(typeof(UnityEngine.UI.Button))]
    public abstract class GroupButtonBase : MonoBehaviour, ISelectHandler
    {
        protected string AnimationOpened = "Opened";
        [SerializeField] protected string BubbleButtonType = "None";

        protected Animator Animator;
        protected int AnimationOpenedId;

        private UnityEngine.UI.Button _Button;
        private bool _ButtonSetup = false;

        private bool BindingSetupBase = false;
        protected abstract void OpenedChanged(string value);

        protected GroupButtonBase()
        {
        }

        public void OnSelect(BaseEventData eventData)
        {
            // Selection notifications go out only when a joystick is connected.
            if (Singleton<CalbeVio.UI.UIManager>.Instance.JoystickSettings.GetJoystick().HasJoysticks == false) return;

            Singleton<EventManager>.Instance.InvokeListeners("MainMenuSelectionChangedName");
        }

        protected UnityEngine.UI.Button Button 
        {
            get
            {
                // Looked up on first access and cached for later calls.
                if (!_ButtonSetup) 
                {
                    _ButtonSetup = true;
                    _Button = GetComponent<UnityEngine.UI.Button>();
                }

                return _Button;
            }
        }

        public virtual void Awake()
        {
            AnimationOpenedId = Animator.StringToHash(AnimationOpened);
            Animator = gameObject.GetComponent<Animator>();
        }

        protected virtual void Start()
        {
            SetupBinding();
        }

        protected virtual void ClearDataBinding()
        {
            // The flag pairs with SetupBinding: unsubscribing happens only after a subscription,
            // and setup can run again afterwards.
            if (!BindingSetupBase) return;

            IDataBinding<string> binding;
            
            binding = UIInterface.GetBindingOptionGroupOpened();
            if (binding != null) binding.OnDataChangedAdvanced -= OpenedChanged;

            BindingSetupBase = false;
        }

        void OnDestroy()
        {
            ClearDataBinding();
        }

        protected virtual void SetupBinding()
        {
            // Guarded so a repeated call does not add a second subscription.
            if (BindingSetupBase) return;
            BindingSetupBase = true;
            
            IDataBinding<string> binding;
            
            binding = UIInterface.GetBindingOptionGroupOpened();
            if (binding != null) 
            {
                binding.OnDataChangedAdvanced += OpenedChanged;
                OpenedChanged(binding.DataValue);
            }
        }
    }
}
