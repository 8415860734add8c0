/*
 * Slider value and bounds as plain floats; since this is a class, omitted constructor arguments
 * give value 0 and range 0 to 1.
 */
namespace CalbeVio.UI.SliderV2
{
    public class SliderBindingDataV2 : SliderBindingDataBaseV2
    {
        public float Value;
        public float Min;
        public float Max;

        public SliderBindingDataV2(float value = 0, float min = 0, float max = 1.0f)
        {
            Value = value;
            Min = min;
            Max = max;
        }

        /// <summary>
        /// Each float is converted to ObscuredFloat when it is passed to the obscured constructor.
        /// </summary>
        public ObscuredSliderBindingDataV2 ToObscured() {
            return new ObscuredSliderBindingDataV2(Value, Min, Max);
        }
    }
}
