/*
 * Serializable V2 text source: a localisation identifier or a format string.
 */
using System;

namespace CalbeVio.UI.TextV2
{
	[Serializable]
	public enum TextBindingTypesV2
	{
		LocalisationIdentifier,
		FormatString
	}
}
