/*
 * Keeps a UI Toggle in step with a boolean that DataBindingManager stores under DataBindingKey.
 * Start subscribes UpdateToggle to changes of that key, copies the current value into the toggle,
 * and then adds a listener that writes the user's clicks back to the manager. If the manager
 * refuses a write, the toggle is reset to the stored bool. UpdateBinding moves the subscription to
 * another key, and OnDestroy removes it.
 */
using CalbeVio.Singleton;
using CalbeVio.UI.DataBinding;
using UnityEngine;
using UnityEngine.UI;

namespace CalbeVio.UI.Toggle
{
    public class ToggleBinding : MonoBehaviour
    {
        private global::UnityEngine.UI.Toggle Toggle;
        public string DataBindingKey;

        public void UpdateBinding(string newBindingKey)
        {
            // The old key's listener has to be removed before DataBindingKey is overwritten,
            // because after that the old key is no longer known.
            DisconnectChangeListener(DataBindingKey);
            ConnectChangeListener(newBindingKey);

            DataBindingKey = newBindingKey;
            // UpdateToggle reads DataBindingKey, so it has to run after the field holds the new
            // key.
            UpdateToggle();
        }

        private void Awake()
        {
            Toggle = GetComponent<global::UnityEngine.UI.Toggle>();
        }

        private void Start()
        {
            ConnectChangeListener(DataBindingKey);
            UpdateToggle();
            // Setting Toggle.isOn raises onValueChanged when the value changes, so connecting the
            // write-back after the first UpdateToggle keeps the initial sync from being written
            // back to the manager.
            ConnectChangePropagator();
        }

        private void Destroy()
        {
            DisconnectChangeListener(DataBindingKey);
        }

        private void OnDestroy()
        {
            Destroy();
        }

        private void SetIsOn(bool isOn)
        {
            Toggle.isOn = isOn;
        }

        private void UpdateToggle()
        {
            object value = null;
            if (!string.IsNullOrEmpty(DataBindingKey))
            {
                value = DataBindingManager.Instance.GetDataValue(DataBindingKey);
            }

            // An empty key, a null value or any value that is not a bool shows as off.
            SetIsOn(value as bool? ?? false);
        }

        private void ConnectChangePropagator()
        {
            Toggle.onValueChanged.AddListener((bool val) =>
            {
                if (!DataBindingManager.Instance.SetBoolData(DataBindingKey, val))
                {
                    // The write was rejected, so the toggle falls back to the bool still held by
                    // the binding.
                    SetIsOn(DataBindingManager.Instance.GetBoolBinding(DataBindingKey).DataValue);
                }
            });
        }

        private void ConnectChangeListener(string dataBindingKey)
        {
            if (!string.IsNullOrEmpty(dataBindingKey))
            {
                // Removing before adding means that connecting the same key twice leaves
                // UpdateToggle registered once.
                DataBindingManager.Instance.RemoveOnDataChanged(dataBindingKey, UpdateToggle);
                DataBindingManager.Instance.AddOnDataChanged(dataBindingKey, UpdateToggle);
            }
        }

        private void DisconnectChangeListener(string dataBindingKey)
        {
            // While DataBindingManager reports IsQuitting, no removal is attempted.
            if (!string.IsNullOrEmpty(dataBindingKey) && !DataBindingManager.IsQuitting)
            {
                DataBindingManager.Instance.RemoveOnDataChanged(dataBindingKey, UpdateToggle);
            }
        }
    }
}
