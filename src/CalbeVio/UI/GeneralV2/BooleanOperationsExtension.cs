/*
 * Combines up to three booleans with And or Or, where a null optional parameter is neutral: true
 * for And, false for Or. For example, And(true, null, false) is false. Unknown operations fall
 * back to Or.
 */
namespace CalbeVio.UI.GeneralV2
{
    /// <summary>
    /// HELP BooleanOperationsExtension Extension to help to handle BooleanOperations type
    /// </summary>
    public static class BooleanOperationsExtension
    {
        public static bool Compute(this BooleanOperations operation, bool parameter1, bool? parameter2 = null, bool? parameter3 = null)
        {
            switch (operation)
            {
                case BooleanOperations.And:
                    return parameter1 && (parameter2 == null || parameter2.Value) && (parameter3 == null || parameter3.Value);

                case BooleanOperations.Or:
                default:
                    return parameter1 || (parameter2 != null && parameter2.Value) || (parameter3 != null && parameter3.Value);
            }
        }
    }
}
