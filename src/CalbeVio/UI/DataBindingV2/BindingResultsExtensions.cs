/*
 * Classifies a BindingResults value as either success or failure.
 */
namespace CalbeVio.UI.DataBindingV2
{
    public static class BindingResultsExtensions
    {
        public static bool IsSuccess(this BindingResults result)
        {
            // BindingNotFound and WritingNotPermitted have no case of their own, so they reach
            // default and return false.
            switch (result)
            {
                case BindingResults.BindingCreated:
                case BindingResults.BindingExists:
                    return true;
                case BindingResults.NoBindingName:
                case BindingResults.BindingExistsOfOtherType:
                default:
                    return false;
            }
        }
    }

}
