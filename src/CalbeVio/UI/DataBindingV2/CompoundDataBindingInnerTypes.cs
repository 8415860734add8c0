/*
 * The kind of member a compound binding name refers to, or None.
 */
namespace CalbeVio.UI.DataBindingV2
{
    public enum CompoundDataBindingInnerTypes
    {
        None,
        Field,
        Property
    }
}
