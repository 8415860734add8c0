/*
 * Holds the slider value and bounds as ObscuredFloat, and converts to the plain
 * SliderBindingDataV2 holder. Both shorter constructors chain to the full one with bounds 0 and 1.
 */
using CodeStage.AntiCheat.ObscuredTypes;

namespace CalbeVio.UI.SliderV2
{
    public class ObscuredSliderBindingDataV2 : SliderBindingDataBaseV2
    {
        public ObscuredFloat Value;
        public ObscuredFloat Min;
        public ObscuredFloat Max;

        public ObscuredSliderBindingDataV2() : this(0, 0, 1.0f)
        {
        }

        public ObscuredSliderBindingDataV2(ObscuredFloat value) : this(value, 0f, 1.0f)
        {
        }

        public ObscuredSliderBindingDataV2(ObscuredFloat value, ObscuredFloat min, ObscuredFloat max)
        {
            Value = value;
            Min = min;
            Max = max;
        }

        /// <summary>
        /// Each field is converted back to a plain float when it is passed to the plain
        /// constructor.
        /// </summary>
        public SliderBindingDataV2 ToUnobscured() {
            return new SliderBindingDataV2(Value, Min, Max);
        }
    }
}
