/*
 * Keeps a Unity InputField's text in step with the value DataBindingManager holds under
 * DataBindingKey, in both directions. Start registers UpdateText as the key's change listener,
 * shows the current value, then hooks onEndEdit so committed text is written back. When the
 * manager refuses that write, the field is reset to the stored value. UpdateBinding moves the
 * listener to another key and refreshes, and OnDestroy unregisters it. Awake has to run first, as
 * every text write goes through the InputField it fetches.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using CalbeVio.Singleton;
using CalbeVio.UI.DataBinding;
using System;

namespace CalbeVio.UI.InputField
{
    public class InputFieldBinding : MonoBehaviour
    {
        private UnityEngine.UI.InputField InputField;
        public string DataBindingKey;

        /// <summary>
        /// The old key is disconnected before DataBindingKey is overwritten. The onEndEdit delegate
        /// reads DataBindingKey when it fires, so it follows the new key without being added again.
        /// </summary>
        public void UpdateBinding(string newBindingKey)
        {
            DisconnectChangeListener(DataBindingKey);
            ConnectChangeListener(newBindingKey);
            DataBindingKey = newBindingKey;
            UpdateText();
        }

        private void Awake()
        {
            InputField = GetComponent<UnityEngine.UI.InputField>();
            
        }

        void Start()
        {
            ConnectChangeListener(DataBindingKey);
            UpdateText();
            ConnectChangePropagator();
        }

        private void Destroy()
        {
            DisconnectChangeListener(DataBindingKey);
        }

        void OnDestroy()
        {
            Destroy();
        }

        void SetText(string text)
        {
            InputField.text = text;
        }

        void UpdateText()
        {
            // An empty key and a null stored value both end as empty text.
            object value = null;
            if (!string.IsNullOrEmpty(DataBindingKey))
            {
                value = DataBindingManager.Instance.GetDataValue(DataBindingKey);
            }
            string newText = String.Empty;
            if (value != null)
            {
                newText = value.ToString();
            }
            SetText(newText);
        }

        void ConnectChangePropagator()
        {
            // onEndEdit fires once when editing ends, not on every keystroke.
            InputField.onEndEdit.AddListener(delegate (string text) {
                bool success = DataBindingManager.Instance.SetDataValue(DataBindingKey, text);
                // On a refused write the stored value is shown again, discarding the typed text.
                if (!success)
                {
                    object value = DataBindingManager.Instance.GetDataValue(DataBindingKey);
                    string newText = String.Empty;
                    if (value != null)
                    {
                        newText = value.ToString();
                    }
                    SetText(newText);
                }
            });
        }

        void ConnectChangeListener(string dataBindingKey)
        {
            if (!string.IsNullOrEmpty(dataBindingKey))
            {
                // The same method group is passed to RemoveOnDataChanged, so the pair matches for
                // removal. It is removed first, so an UpdateBinding before Start does not leave
                // it added twice.
                DataBindingManager.Instance.RemoveOnDataChanged(dataBindingKey, UpdateText);
                DataBindingManager.Instance.AddOnDataChanged(dataBindingKey, UpdateText);
            }
        }

        void DisconnectChangeListener(string dataBindingKey)
        {
            // Event if GameObject is destroyed on Application Quit, binding is disconnected (null reference)
            if (!string.IsNullOrEmpty(dataBindingKey) && !DataBindingManager.IsQuitting)
            {
                DataBindingManager.Instance.RemoveOnDataChanged(dataBindingKey, UpdateText);
            }
        }
    }
}
