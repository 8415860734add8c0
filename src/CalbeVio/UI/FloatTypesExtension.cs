/*
 * Reads and writes a float that DataBindingManagerV2 holds for a CompoundDataBinding. FloatTypes
 * decides whether the stored object is a plain float or an ObscuredFloat. GetFromBinding unwraps
 * only the selected type, so the enum must match the type that SetToBinding stored.
 */
namespace CalbeVio.UI
{
    using CalbeVio.Singleton;
    using CalbeVio.UI.DataBindingV2;
    using CodeStage.AntiCheat.ObscuredTypes;

    /// <summary>
    /// HELP FloatTypesExtension Extension to help to handle FloatsMode type
    /// </summary>
    public static class FloatTypesExtension
    {
        public static float GetFromBinding(this FloatTypes type, CompoundDataBinding binding, float defaultValue)
        {
            var resultObject = DataBindingManagerV2.Instance.GetValue(binding).Value;
            float result = defaultValue;

            switch (type)
            {
                case FloatTypes.ObscuredFloat:
                    // The as-test on a boxed value succeeds only for this exact type. For example,
                    // a stored plain float 2.5 gives null here, so defaultValue is returned.
                    ObscuredFloat? resultObscuredFloat = resultObject as ObscuredFloat?;
                    if (resultObscuredFloat != null)
                    {
                        result = resultObscuredFloat.Value;
                    }
                    break;

                case FloatTypes.Float:
                // Unrecognised enum values are handled as plain float.
                default:
                    float? resultFloat = resultObject as float?;
                    if (resultFloat != null)
                    {
                        result = resultFloat.Value;
                    }
                    break;
            }

            return result;
        }

        public static SetValueResult SetToBinding(this FloatTypes type, CompoundDataBinding binding, float value)
        {
            switch (type)
            {
                case FloatTypes.ObscuredFloat:
                    // The value is converted before storing, so a later ObscuredFloat read finds
                    // the type it tests for.
                    return DataBindingManagerV2.Instance.SetValue(binding, (ObscuredFloat)value);

                case FloatTypes.Float:
                default:
                    return DataBindingManagerV2.Instance.SetValue(binding, value);
            }
        }
    }
}
