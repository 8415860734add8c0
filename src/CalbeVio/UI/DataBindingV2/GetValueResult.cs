/*
 * Outcome of an untyped read: result code plus the value read, possibly null.
 */
namespace CalbeVio.UI.DataBindingV2
{
	using UnityEngine;

	public struct GetValueResult : ResultBase
	{
		public BindingResults Result;
		public object Value;

		public bool IsSuccess()
		{
			return this.Result.IsSuccess();
		}
	}
}
