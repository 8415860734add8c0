/*
 * Input field value kinds, each in a plain and an obscured variant.
 */
namespace CalbeVio.UI.InputFieldV2
{
	public enum InputFieldTypes
	{
		String,
		Integer,
		Float,
		Bool,
		ObscuredString,
		ObscuredInteger,
		ObscuredFloat,
		ObscuredBool
	}
}
