/*
 * Binds a Unity Slider to a SliderBindingData value held in DataBindingManager under a string key.
 * Start registers a change listener that redraws the slider from the stored data, then hooks the
 * slider's own change event to write new values back. UpdateBinding moves the listener to another
 * key. Awake must run first, because both paths use the cached Slider component.
 */
using CalbeVio.Singleton;
using CalbeVio.UI.DataBinding;
using UnityEngine;
using UnityEngine.UI;

namespace CalbeVio.UI.Slider
{
    public class SliderBinding : MonoBehaviour
    {
        UnityEngine.UI.Slider Slider;

        public string DataBindingKey;

        /// <summary>
        /// The old key is unregistered before DataBindingKey is overwritten, since it could no
        /// longer be found afterwards; the slider is then redrawn from the new key.
        /// </summary>
        public void UpdateBinding(string newBindingKey)
        {
            DisconnectChangeListener(DataBindingKey);
            ConnectChangeListener(newBindingKey);
            DataBindingKey = newBindingKey;
            UpdateSlider();
        }

        #region Lifecycle

        private void Awake() {
            Slider = GetComponent<UnityEngine.UI.Slider>();
        }

        private void Start()
        {
            ConnectChangeListener(DataBindingKey);
            UpdateSlider();
            // Registered once here; the write-back reads DataBindingKey at each change, so it
            // follows later UpdateBinding calls without re-registering.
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
        #endregion

        #region NewSlider

        void SetValue(float value)
        {
            Slider.value = value;
        }

        void SetMin(float value)
        {
            Slider.minValue = value;
        }

        void SetMax(float value)
        {
            Slider.maxValue = value;
        }

        private void UpdateSlider()
        {
            object tempValue = null;
            if (!string.IsNullOrEmpty(DataBindingKey)) {
                tempValue = DataBindingManager.Instance.GetDataValue(DataBindingKey);
            }
            // A missing key, a null value or a value of another type all fall back to a new
            // SliderBindingData().
            SliderBindingData sliderBindingData = tempValue as SliderBindingData? ?? new SliderBindingData();
            // The bounds come first, so the value is clamped to its own range, not the old one.
            SetMin(sliderBindingData.Min);
            SetMax(sliderBindingData.Max);
            SetValue(sliderBindingData.Value);
        }

        // Write to data
        private void ConnectChangePropagator() {
            // Writes only Value; Min and Max stay as stored, and when there is no binding under
            // the key the change is not stored.
            Slider.onValueChanged.AddListener((float val) => {
                var obj = DataBindingManager.Instance.GetObjectBinding(DataBindingKey);
                if (obj != null)
                {
                    // The stored value is a boxed struct, so changing the unboxed copy alone would
                    // not reach it; the copy is therefore assigned back through the writable
                    // binding.
                    var unboxed = ((SliderBindingData) obj.DataValue);
                    unboxed.Value = val;
                    obj.AsWritable().DataValue = unboxed;
                }
            });
        }

        private void ConnectChangeListener(string dataBindingKey)
        {
            if (!string.IsNullOrEmpty(dataBindingKey)) {
                DataBindingManager.Instance.AddOnDataChanged(dataBindingKey, UpdateSlider);
            }
        }

        private void DisconnectChangeListener(string dataBindingKey)
        {
            // Skips the manager lookup while IsQuitting is set.
            if (!string.IsNullOrEmpty(dataBindingKey) && !DataBindingManager.IsQuitting) {
                DataBindingManager.Instance.RemoveOnDataChanged(dataBindingKey, UpdateSlider);
            }
        }


        #endregion
    }

    /// <summary>
    /// A value type, so every read from the binding yields a copy.
    /// </summary>
    public struct SliderBindingData
    {
        public float Value;
        public float Min;
        public float Max;

        public SliderBindingData (float value = 0, float min = 0, float max = 1.0f)
        {
            Value = value;
            Min = min;
            Max = max;
        }

        /// <summary>
        /// Renders only Value; the bounds are left out.
        /// </summary>
        public override string ToString() {
            return $@"{string.Empty}{Value}";
        }
    }
}
