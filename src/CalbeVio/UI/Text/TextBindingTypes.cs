/*
 * Text source: a localisation identifier or a format string.
 */
namespace CalbeVio.UI.Text
{
	public enum TextBindingTypes
	{
		LocalisationIdentifier,
		FormatString
	}
}
