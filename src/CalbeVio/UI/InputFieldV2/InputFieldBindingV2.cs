/*
 * Binds a Unity InputField to a DataBindingManagerV2 value through the BindingBaseV2 lifecycle
 * hooks. Awake builds a CompoundDataBinding from the serialized key and caches the field. Start
 * registers ApplyBoundValues as the key's listener, hooks onEndEdit and shows the value. Later
 * enables register again and refresh, while disable and destroy unregister, so the text follows
 * the value only while the component is enabled. Committed text is converted according to
 * InputFieldType before the write, and a refused parse or write puts the stored value back.
 */
using UnityEngine;
using CalbeVio.Singleton;
using CalbeVio.UI.DataBindingV2;
using CalbeVio.UI.GeneralV2;

namespace CalbeVio.UI.InputFieldV2
{
    public class InputFieldBindingV2 : BindingBaseV2
    {
        private UnityEngine.UI.InputField InputField;

        [SerializeField]
        private string DataBindingKey;

        [SerializeField]
        private InputFieldTypes InputFieldType;

        private CompoundDataBinding CompoundDataBinding;

        protected override void AwakeInternal()
        {
            CompoundDataBinding = new CompoundDataBinding(DataBindingKey);
            InputField = GetComponent<UnityEngine.UI.InputField>();
        }

        protected override void StartInternal()
        {
            WireOrUnwireListeners(true);
            ConnectChangePropagator();
            ApplyBoundValues();
        }

        /// <summary>
        /// Before Start has run, StartInternal does the first registration and refresh, so this
        /// skips them.
        /// </summary>
        protected override void EnableInternal(bool started)
        {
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
                // The listener key is CompoundDataBinding.Key, not the raw serialized string.
                ConnectChangeListener(CompoundDataBinding.Key);
            }
            else
            {
                DisconnectChangeListener(CompoundDataBinding.Key);
            }
        }

        void SetText(string text)
        {
            InputField.text = text;
        }

        void ApplyBoundValues()
        {
            // The result's Value is shown through ToString; null gives empty text.
            var value = DataBindingManagerV2.Instance.GetValue(CompoundDataBinding).Value;
            string newText = string.Empty;
            if (value != null)
            {
                newText = value.ToString();
            }
            SetText(newText);
        }

        void ConnectChangePropagator()
        {
            // This is added once in Start and is not removed on disable, unlike the data listener.
            InputField.onEndEdit.AddListener(delegate (string text) {
                bool success = InputFieldTypesExtensions.SetValue(InputFieldType, CompoundDataBinding, text);
                if (!success)
                {
                    ApplyBoundValues();
                }
            });
        }

        void ConnectChangeListener(string dataBindingKey)
        {
            if (!string.IsNullOrEmpty(dataBindingKey))
            {
                DataBindingManagerV2.Instance.AddListener(dataBindingKey, ApplyBoundValues);
            }
        }

        void DisconnectChangeListener(string dataBindingKey)
        {
            // Event if GameObject is destroyed on Application Quit, binding is disconnected (null reference)
            if (!string.IsNullOrEmpty(dataBindingKey) && !DataBindingManagerV2.IsQuitting)
            {
                DataBindingManagerV2.Instance.RemoveListener(dataBindingKey, ApplyBoundValues);
            }
        }
    }
}
