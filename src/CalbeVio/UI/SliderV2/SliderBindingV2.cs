/*
 * Keeps a Unity Slider in sync with a DataBindingManagerV2 entry named by DataBindingKey, in the
 * form picked by BindingType and DataType. AwakeInternal builds the binding and caches the slider.
 * StartInternal registers the change listener, hooks the slider's change event and draws the
 * current data. Enable and disable re-register and drop the listener, and a change the manager
 * refuses is undone by redrawing from the stored data.
 */
using CalbeVio.Singleton;
using CalbeVio.UI.DataBinding;
using CalbeVio.UI.DataBindingV2;
using CalbeVio.UI.GeneralV2;
using UnityEngine;
using UnityEngine.UI;

namespace CalbeVio.UI.SliderV2
{
    public class SliderBindingV2 : BindingBaseV2
    {
        [SerializeField] protected string DataBindingKey;
        [SerializeField] protected SliderBindingTypes BindingType;
        [SerializeField] protected SliderBindingObscuredTypes DataType;

        // We need to make CompoundDataBinding maybe in subclasses.
        private CompoundDataBinding CompoundDataBinding;

        private UnityEngine.UI.Slider Slider { get; set; }

        protected override void AwakeInternal()
        {
            // Built once from the serialized key, so later edits to DataBindingKey are not picked
            // up.
            CompoundDataBinding = new CompoundDataBinding(DataBindingKey);

            Slider = GetComponent<UnityEngine.UI.Slider>();
        }

        protected override void StartInternal() {
            WireOrUnwireListeners(true);
            ConnectChangePropagator();
            ApplyBoundValues();
        }
        #region Lifecycle

        /// <summary>
        /// Before Start, the wiring is left to StartInternal, so the listener is not registered
        /// twice on the first enable.
        /// </summary>
        protected override void EnableInternal(bool started) {
            if (started) {
                WireOrUnwireListeners(true);
                ApplyBoundValues();
            }
        }

        protected override void DisableInternal() {
            WireOrUnwireListeners(false);
        }

        protected override void DestroyInternal() {
            WireOrUnwireListeners(false);
        }

        #endregion

        #region NewSlider

        private void WireOrUnwireListeners(bool wire) {
            if (wire) {
                ConnectChangeListener(CompoundDataBinding.Key);
            } else {
                DisconnectChangeListener(CompoundDataBinding.Key);
            }
        }

        private void ApplyBoundValues()
        {
            BindingType.ApplyToSlider(Slider, CompoundDataBinding, DataType);
        }

        // Write to data
        private void ConnectChangePropagator() {
            // Added once in StartInternal and not removed on disable, so enable cycles do not
            // stack listeners.
            Slider.onValueChanged.AddListener((float val) => {
                var applied = BindingType.ApplyToDataBinding(CompoundDataBinding, Slider, DataType);

                // If not applied, this means the data is currently tampered.
                // We want to deny drag in that case(hence the double promise)
                if (!applied) {
                    ApplyBoundValues();
                }
            });
        }

        private void ConnectChangeListener(string dataBindingKey)
        {
            if (!string.IsNullOrEmpty(dataBindingKey)) {
                // ApplyBoundValues is the listener, so every change under the key redraws the
                // slider.
                DataBindingManagerV2.Instance.AddListener(dataBindingKey, ApplyBoundValues);
            }
        }

        private void DisconnectChangeListener(string dataBindingKey)
        {
            // Skips the manager lookup while IsQuitting is set.
            if (!string.IsNullOrEmpty(dataBindingKey) && !DataBindingManagerV2.IsQuitting) {
                DataBindingManagerV2.Instance.RemoveListener(dataBindingKey, ApplyBoundValues);
            }
        }


        #endregion
    }
}
