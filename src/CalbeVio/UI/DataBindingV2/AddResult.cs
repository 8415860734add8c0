/*
 * Pairs a binding outcome with the binding; its success follows BindingResults.IsSuccess.
 */
namespace CalbeVio.UI.DataBindingV2
{
    public struct AddResult<T> : ResultBase
    {
        public BindingResults Result;
        public IDataBindingV2<T> DataBinding;

        public bool IsSuccess() => Result.IsSuccess();
    }
}
