/*
 * Empty common base class for the plain and the obscured slider data classes.
 */
using CodeStage.AntiCheat.ObscuredTypes;

namespace CalbeVio.UI.SliderV2
{
    public class SliderBindingDataBaseV2
    {
    }
}
