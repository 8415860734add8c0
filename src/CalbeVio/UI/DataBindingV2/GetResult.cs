/*
 * Outcome of a typed lookup: result code plus the binding when one matched.
 */
namespace CalbeVio.UI.DataBindingV2
{
	using UnityEngine;

	public struct GetResult<T> : ResultBase
	{
		public BindingResults Result;
		public IDataBindingV2<T> DataBinding;

		public bool IsSuccess()
		{
			return this.Result.IsSuccess();
		}
	}
}
