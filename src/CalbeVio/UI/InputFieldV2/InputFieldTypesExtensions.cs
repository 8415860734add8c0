/*
 * Parses input text into the type picked by InputFieldTypes and writes it through
 * DataBindingManagerV2. A failed parse returns false with no write; otherwise the result is
 * whether the manager's reply reports success.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using CalbeVio.Singleton;
using CalbeVio.UI.DataBindingV2;

namespace CalbeVio.UI.InputFieldV2
{
    public static class InputFieldTypesExtensions
    {
        public static bool SetValue(this InputFieldTypes type, CompoundDataBinding dataBinding, string input)
        {
            object value = null;
            switch (type)
            {
                // int.TryParse uses the current culture; "42" gives 42, while "4.2" or a value
                // beyond int range fails.
                case InputFieldTypes.Integer:
                    int intValue;
                    if (!int.TryParse(input, out intValue)) { return false; }
                    value = intValue;
                    break;
                case InputFieldTypes.ObscuredInteger:
                    int obscuredIntValue;
                    if (!int.TryParse(input, out obscuredIntValue)) { return false; }
                    value = (ObscuredInt)obscuredIntValue;
                    break;

                // The decimal separator follows the current culture, so "1.5" and "1,5" can parse
                // differently.
                case InputFieldTypes.Float:
                    float floatValue;
                    if (!float.TryParse(input, out floatValue)) { return false; }
                    value = floatValue;
                    break;
                case InputFieldTypes.ObscuredFloat:
                    float obscuredFloatValue;
                    if (!float.TryParse(input, out obscuredFloatValue)) { return false; }
                    value = (ObscuredFloat)obscuredFloatValue;
                    break;

                // bool.TryParse accepts only "true" or "false", ignoring case and surrounding
                // whitespace; "1" fails.
                case InputFieldTypes.Bool:
                    bool boolValue;
                    if (!bool.TryParse(input, out boolValue)) { return false; }
                    value = boolValue;
                    break;
                case InputFieldTypes.ObscuredBool:
                    bool obscuredBoolValue;
                    if (!bool.TryParse(input, out obscuredBoolValue)) { return false; }
                    value = (ObscuredBool)obscuredBoolValue;
                    break;

                // Strings are not parsed, so any input, empty included, is accepted.
                case InputFieldTypes.ObscuredString:
                    value = (ObscuredString)input;
                    break;

                // Any other enum value stores the raw text.
                default:
                    value = input;
                    break;
            }

            return DataBindingManagerV2.Instance.SetValue(dataBinding, value).IsSuccess();
        }
    }

}
