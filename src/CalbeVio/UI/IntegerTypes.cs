/*
 * Whether an integer is stored plainly or as an obscured integer.
 */
namespace CalbeVio.UI
{
    public enum IntegerTypes
    {
        Integer,
        ObscuredInteger
    }
}
