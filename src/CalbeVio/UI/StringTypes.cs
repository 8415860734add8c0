/*
 * Whether a string is stored plainly or as an obscured string.
 */
namespace CalbeVio.UI
{
	public enum StringTypes
	{
		String,
		ObscuredString
	}
}
