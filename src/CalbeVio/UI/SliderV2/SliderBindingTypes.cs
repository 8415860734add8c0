/*
 * Whether a slider binds only its value or its value and bounds.
 */
namespace CalbeVio.UI.SliderV2
{
	public enum SliderBindingTypes
	{
		ValueOnly,
		ValueAndBounds
	}
}
