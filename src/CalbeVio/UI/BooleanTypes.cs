/*
 * Whether a boolean is stored plainly or as ObscuredBool.
 */
namespace CalbeVio.UI
{
    public enum BooleanTypes
    {
        Bool,
        ObscuredBool
    }
}
