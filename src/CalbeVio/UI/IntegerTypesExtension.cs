/*
 * Reads and writes an integer that DataBindingManagerV2 holds for a CompoundDataBinding.
 * IntegerTypes decides whether the stored object is a plain int or an ObscuredInt. GetFromBinding
 * unwraps only the selected type, so the enum must match the type that SetToBinding stored.
 */
namespace CalbeVio.UI
{
    using CalbeVio.Singleton;
    using CalbeVio.UI.DataBindingV2;
    using CodeStage.AntiCheat.ObscuredTypes;

    /// <summary>
    /// HELP IntegerTypesExtension Extension to help to handle IntegersMode type
    /// </summary>
    public static class IntegerTypesExtension
    {
        public static int GetFromBinding(this IntegerTypes type, CompoundDataBinding binding, int defaultValue)
        {
            var resultObject = CalbeVio.Singleton.Singleton<DataBindingManagerV2>.Instance.GetValue(binding).Value;
            int result = defaultValue;

            switch (type)
            {
                case IntegerTypes.ObscuredInteger:
                    // The as-test on a boxed value succeeds only for this exact type. For example,
                    // a stored plain int 5 gives null here, so defaultValue is returned rather
                    // than 5.
                    ObscuredInt? resultObscuredInteger = resultObject as ObscuredInt?;
                    if (resultObscuredInteger != null)
                    {
                        result = resultObscuredInteger.Value;
                    }
                    break;

                case IntegerTypes.Integer:
                // Unrecognised enum values are handled as plain int.
                default:
                    int? resultInt = resultObject as int?;
                    if (resultInt != null)
                    {
                        result = resultInt.Value;
                    }
                    break;
            }

            return result;
        }

        public static SetValueResult SetToBinding(this IntegerTypes type, CompoundDataBinding binding, int value)
        {
            switch (type)
            {
                case IntegerTypes.ObscuredInteger:
                    // The value is converted before storing, so a later ObscuredInteger read finds
                    // the type it tests for.
                    return CalbeVio.Singleton.Singleton<DataBindingManagerV2>.Instance.SetValue(binding, (ObscuredInt)value);

                case IntegerTypes.Integer:
                default:
                    return CalbeVio.Singleton.Singleton<DataBindingManagerV2>.Instance.SetValue(binding, value);
            }
        }
    }
}
