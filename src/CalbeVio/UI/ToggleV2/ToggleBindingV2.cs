/*
 * Binds a UI Toggle to a boolean held in DataBindingManagerV2, using the lifecycle hooks of
 * BindingBaseV2. Awake builds a CompoundDataBinding from the serialized key. Start subscribes
 * ApplyBoundValues to that key, adds the write-back listener and applies the current value.
 * Enabling after start subscribes again and refreshes the toggle, while disabling and destroying
 * unsubscribe, so a disabled toggle ignores data changes. DataType converts the bound value to a
 * bool and back.
 */
using CalbeVio.Singleton;
using CalbeVio.UI.DataBindingV2;
using CalbeVio.UI.GeneralV2;
using UnityEngine;
using UnityEngine.UI;

namespace CalbeVio.UI.ToggleV2
{
    public class ToggleBindingV2 : BindingBaseV2
    {
        [SerializeField] protected string DataBindingKey;
        [SerializeField] protected BooleanTypes DataType;

        private UnityEngine.UI.Toggle Toggle { get; set; }
        private CompoundDataBinding CompoundDataBinding;

        protected override void AwakeInternal()
        {
            // From here on, listeners use CompoundDataBinding.Key and no longer read
            // DataBindingKey directly.
            CompoundDataBinding = new CompoundDataBinding(DataBindingKey);
            Toggle = GetComponent<UnityEngine.UI.Toggle>();
        }

        protected override void StartInternal()
        {
            WireOrUnwireListeners(true);
            // The write-back listener is added only here and not in EnableInternal, so enable and
            // disable cycles never stack extra onValueChanged handlers.
            ConnectChangePropagator();
            ApplyBoundValues();
        }

        protected override void EnableInternal(bool started)
        {
            // When started is false, nothing is wired here, because StartInternal does that wiring
            // itself.
            if (started)
            {
                WireOrUnwireListeners(true);
                ApplyBoundValues();
            }
        }

        protected override void DisableInternal()
        {
            WireOrUnwireListeners(false);
        }

        protected override void DestroyInternal()
        {
            WireOrUnwireListeners(false);
        }

        private void WireOrUnwireListeners(bool wire)
        {
            if (wire)
            {
                ConnectChangeListener(CompoundDataBinding.Key);
            }
            else
            {
                DisconnectChangeListener(CompoundDataBinding.Key);
            }
        }

        private void SetIsOn(bool isOn)
        {
            Toggle.isOn = isOn;
        }

        private void ApplyBoundValues()
        {
            // false is the fallback that GetFromBinding is given.
            var boolValue = DataType.GetFromBinding(CompoundDataBinding, false);
            Debug.Log("Toggle XXXXX : " + boolValue);
            SetIsOn(boolValue);
        }

        private void ConnectChangePropagator()
        {
            Toggle.onValueChanged.AddListener((bool val) =>
            {
                if (!DataType.SetToBinding(CompoundDataBinding, val).IsSuccess())
                {
                    // A failed set puts the bound value back on the toggle, so the UI does not
                    // show a value the data refused.
                    ApplyBoundValues();
                }
            });
        }

        private void ConnectChangeListener(string dataBindingKey)
        {
            Debug.Log("Toggle XXXXX : " + dataBindingKey);
            if (!string.IsNullOrEmpty(dataBindingKey))
            {
                var result = DataBindingManagerV2.Instance.AddListener(dataBindingKey, ApplyBoundValues);
                Debug.Log("Toggle XXXXX res : " + result.Result);
            }
        }

        private void DisconnectChangeListener(string dataBindingKey)
        {
            // No removal is attempted while DataBindingManagerV2 reports IsQuitting.
            if (!string.IsNullOrEmpty(dataBindingKey) && !DataBindingManagerV2.IsQuitting)
            {
                DataBindingManagerV2.Instance.RemoveListener(dataBindingKey, ApplyBoundValues);
            }
        }
    }
}
