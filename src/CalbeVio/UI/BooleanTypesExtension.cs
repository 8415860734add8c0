/*
 * Reads and writes a boolean that DataBindingManagerV2 holds for a CompoundDataBinding.
 * BooleanTypes decides whether the stored object is a plain bool or an ObscuredBool.
 * GetFromBinding unwraps only the selected type, so the enum must match the type that SetToBinding
 * stored.
 */
namespace CalbeVio.UI
{
    using CalbeVio.Singleton;
    using CalbeVio.UI.DataBindingV2;
    using CodeStage.AntiCheat.ObscuredTypes;

    /// <summary>
    /// HELP BooleanTypesExtension Extension to help to handle BooleanTypes type
    /// </summary>
    public static class BooleanTypesExtension
    {
        public static bool GetFromBinding(this BooleanTypes type, CompoundDataBinding binding, bool defaultValue)
        {
            var resultObject = DataBindingManagerV2.Instance.GetValue(binding).Value;
            bool result = defaultValue;

            switch (type)
            {
                case BooleanTypes.ObscuredBool:
                    // The as-test on a boxed value succeeds only for this exact type. A stored
                    // plain bool gives null here, so defaultValue is returned rather than
                    // converted.
                    ObscuredBool? resultObscuredBool = resultObject as ObscuredBool?;
                    if (resultObscuredBool != null)
                    {
                        result = resultObscuredBool.Value;
                    }
                    break;

                case BooleanTypes.Bool:
                // Unrecognised enum values are handled as plain bool.
                default:
                    bool? resultBool = resultObject as bool?;
                    if (resultBool != null)
                    {
                        result = resultBool.Value;
                    }
                    break;
            }

            return result;
        }

        public static SetValueResult SetToBinding(this BooleanTypes type, CompoundDataBinding binding, bool value)
        {
            switch (type)
            {
                case BooleanTypes.ObscuredBool:
                    // The value is converted before storing, so a later ObscuredBool read finds
                    // the type it tests for.
                    return DataBindingManagerV2.Instance.SetValue(binding, (ObscuredBool)value);

                case BooleanTypes.Bool:
                default:
                    return DataBindingManagerV2.Instance.SetValue(binding, value);
            }
        }
    }
}
