/*
 * What a compound binding targets inside its value: nothing, a field or a property.
 */
namespace CalbeVio.UI.DataBindingV2
{
	public enum CompoundDataBindingInnerTypes
	{
		None,
		Field,
		Property
	}
}
