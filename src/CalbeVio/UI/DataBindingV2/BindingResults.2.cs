/*
 * Outcome codes for binding operations: created, missing name, an existing binding of the same or
 * another type, not found, or writing not permitted.
 */
using CalbeVio.UI.DataBindingV2;
using CodeStage.AntiCheat.ObscuredTypes;

namespace CalbeVio.UI.DataBindingV2
{
	public enum BindingResults
	{
		BindingCreated,
		NoBindingName,
		BindingExistsOfOtherType,
		BindingExists,
		BindingNotFound,

		WritingNotPermitted
	}
}
