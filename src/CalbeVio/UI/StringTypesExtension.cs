/*
 * Reads and writes a string that DataBindingManagerV2 holds for a CompoundDataBinding. StringTypes
 * decides whether the stored object is a plain string or an ObscuredString. GetFromBinding unwraps
 * only the selected type, so the enum must match the type that SetToBinding stored.
 */
namespace CalbeVio.UI
{
    using CalbeVio.Singleton;
    using CalbeVio.UI.DataBindingV2;
    using CodeStage.AntiCheat.ObscuredTypes;

    /// <summary>
    /// HELP StringTypesExtension Extension to help to handle StringsMode type
    /// </summary>
    public static class StringTypesExtension
    {
        public static string GetFromBinding(this StringTypes type, CompoundDataBinding binding, string defaultValue)
        {
            var resultObject = DataBindingManagerV2.Instance.GetValue(binding).Value;
            string result = defaultValue;

            switch (type)
            {
                case StringTypes.ObscuredString:
                    // Any other stored type, or a stored null, gives null here and leaves
                    // defaultValue as the result.
                    ObscuredString resultObscuredString = resultObject as ObscuredString;
                    if (resultObscuredString != null)
                    {
                        // The ObscuredString is implicitly converted to a plain string on
                        // assignment.
                        result = resultObscuredString;
                    }
                    break;

                case StringTypes.String:
                default:
                    string resultString = resultObject as string;
                    if (resultString != null)
                    {
                        result = resultString;
                    }
                    break;
            }

            return result;
        }

        public static SetValueResult SetToBinding(this StringTypes type, CompoundDataBinding binding, string value)
        {
            switch (type)
            {
                case StringTypes.ObscuredString:
                    // The value is converted before storing, so a later ObscuredString read finds
                    // the type it tests for.
                    return DataBindingManagerV2.Instance.SetValue(binding, (ObscuredString)value);

                case StringTypes.String:
                default:
                    return DataBindingManagerV2.Instance.SetValue(binding, value);
            }
        }
    }
}
