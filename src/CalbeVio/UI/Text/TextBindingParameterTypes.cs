/*
 * Where a text parameter comes from: a direct value or a data binding.
 */
namespace CalbeVio.UI.Text
{
	public enum TextBindingParameterTypes
	{
		DirectValue,
		DataBinding
	}
}
