/*
 * Reads and writes slider data through DataBindingManagerV2 in plain or obscured form, as chosen
 * by SliderBindingObscuredTypes. The ObscuredFloat setting stores obscured types and converts them
 * back on read; any other setting stores plain floats or SliderBindingDataV2. A read returns the
 * caller's default whenever the stored value is absent or of another type, so a setting that does
 * not match how the value was stored yields the default rather than an error.
 */
using CalbeVio.UI.DataBindingV2;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace CalbeVio.UI.SliderV2
{
    public static class SliderBindingObscuredTypesExtension
    {
        /// <summary>
        /// When nothing matches, the defaultValue object itself is returned. Example: with
        /// ObscuredFloat selected but a plain SliderBindingDataV2 stored, the default comes back.
        /// </summary>
        public static SliderBindingDataV2 GetFromBinding(this SliderBindingObscuredTypes type,
            CompoundDataBinding binding, SliderBindingDataV2 defaultValue)
        {
            var data = DataBindingManagerV2.Instance.GetValue(binding).Value;
            SliderBindingDataV2 newValue = defaultValue;
            switch (type) {
                case SliderBindingObscuredTypes.ObscuredFloat: {
                    if (data is ObscuredSliderBindingDataV2 obscuredData) {
                        newValue = obscuredData.ToUnobscured();
                    }
                    break;
                }
                default: {
                    if (data is SliderBindingDataV2 rawData) {// We've always save natively as this type.
                        newValue = rawData;
                    }
                    break;
                }
            }

            return newValue;
        }

        public static float GetFromBinding(this SliderBindingObscuredTypes type, CompoundDataBinding binding,
            float defaultValue)
        {
            var data = DataBindingManagerV2.Instance.GetValue(binding).Value;
            float newValue = defaultValue;
            switch (type) {
                case SliderBindingObscuredTypes.ObscuredFloat: {
                    // The pattern unboxes the stored ObscuredFloat, and the assignment converts it
                    // to float.
                    if (data is ObscuredFloat obscuredValue) {
                        newValue = obscuredValue;
                    }
                    break;
                }
                default: {
                    if (data is float rawValue) {// We've always save natively as this type.
                        newValue = rawValue;
                    }
                    break;
                }
            }

            return newValue;
        }

        /// <summary>
        /// Converts to the obscured class first when ObscuredFloat is selected, so later reads with
        /// the same setting match; the manager's result is returned unchanged.
        /// </summary>
        public static SetValueResult SetToBinding(this SliderBindingObscuredTypes type, CompoundDataBinding binding,
            SliderBindingDataV2 value)
        {
            switch (type) {
                case SliderBindingObscuredTypes.ObscuredFloat:
                    return DataBindingManagerV2.Instance.SetValue(binding, value.ToObscured());
                default:
                    return DataBindingManagerV2.Instance.SetValue(binding, value);
            }
        }

        public static SetValueResult SetToBinding(this SliderBindingObscuredTypes type, CompoundDataBinding binding,
            float value)
        {
            switch (type) {
                case SliderBindingObscuredTypes.ObscuredFloat:
                    // The explicit cast wraps the float as an ObscuredFloat before it is stored.
                    return DataBindingManagerV2.Instance.SetValue(binding, (ObscuredFloat) value);
                default:
                    return DataBindingManagerV2.Instance.SetValue(binding, value);
            }
        }
    }
}
