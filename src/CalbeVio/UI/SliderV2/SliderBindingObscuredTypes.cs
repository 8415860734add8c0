/*
 * Slider binding value kind, either a plain float or an obscured float.
 */
namespace CalbeVio.UI.SliderV2
{
	public enum SliderBindingObscuredTypes
	{
		Float,
		ObscuredFloat
	}
}
