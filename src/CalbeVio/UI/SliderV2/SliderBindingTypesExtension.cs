/*
 * Moves slider state between a Unity Slider and a data binding, either the value alone or the
 * value with min and max, as chosen by SliderBindingTypes. SliderBindingObscuredTypes is passed
 * through to pick plain or obscured storage.
 */
using CalbeVio.UI.DataBindingV2;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;

namespace CalbeVio.UI.SliderV2
{
    public static class SliderBindingTypesExtension
    {
        public static void ApplyToSlider(this SliderBindingTypes type, UnityEngine.UI.Slider slider, CompoundDataBinding dataBinding, SliderBindingObscuredTypes dataType)
        {
            switch (type) {
                case SliderBindingTypes.ValueAndBounds: {
                    // Without usable stored data, the slider gets value 0 in the range 0 to 1.
                    var data = dataType.GetFromBinding(dataBinding, new SliderBindingDataV2(0, 0, 1.0f));
                    SetValue(slider, data);
                    break;
                }
                default: {
                    // Only the value changes, and the slider keeps its current bounds; without
                    // usable data the value becomes 0.
                    var data = dataType.GetFromBinding(dataBinding, 0f);
                    SetValue(slider, data);
                    break;
                }
            }
        }

        /// <summary>
        /// Sends the slider's current state to the binding and reports whether the manager accepted
        /// it.
        /// </summary>
        public static bool ApplyToDataBinding(this SliderBindingTypes type, CompoundDataBinding binding, UnityEngine.UI.Slider slider, SliderBindingObscuredTypes dataType)
        {
            switch (type) {
                case SliderBindingTypes.ValueAndBounds: {
                    var result = dataType.SetToBinding(binding, new SliderBindingDataV2(slider.value, slider.minValue, slider.maxValue));
                    return result.IsSuccess();
                }
                default: {
                    var result = dataType.SetToBinding(binding, slider.value);
                    return result.IsSuccess();
                }
            }
        }

        private static void SetValue(UnityEngine.UI.Slider slider, float value)
        {
            slider.value = value;
        }

        /// <summary>
        /// Bounds are set before the value so that it is clamped to the new range. Example: min 0,
        /// max 10 and value 15 give 10.
        /// </summary>
        private static void SetValue(UnityEngine.UI.Slider slider, SliderBindingDataV2 data)
        {
            slider.minValue = data.Min;
            slider.maxValue = data.Max;
            slider.value = Mathf.Clamp(data.Value, data.Min, data.Max);
        }
    }
}
