/*
 * Outcomes of binding operations; only BindingCreated and BindingExists count as success.
 */
namespace CalbeVio.UI.DataBindingV2
{
    public enum BindingResults
    {
        BindingCreated,
        BindingExists,
        NoBindingName,
        BindingExistsOfOtherType,
        BindingNotFound,
        WritingNotPermitted
    }
}
