/*
 * Whether a float is stored plainly or as ObscuredFloat.
 */
namespace CalbeVio.UI
{
    public enum FloatTypes
    {
        Float,
        ObscuredFloat
    }
}
