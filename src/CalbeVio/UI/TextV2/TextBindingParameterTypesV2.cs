/*
 * Where a V2 text parameter comes from: a direct value or a data binding.
 */
namespace CalbeVio.UI.TextV2
{
	public enum TextBindingParameterTypesV2
	{
		DirectValue,
		DataBinding
	}
}
