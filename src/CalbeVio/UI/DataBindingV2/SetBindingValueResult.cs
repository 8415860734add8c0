/*
 * Result code from the typed Set call, success decided by BindingResults.
 */
namespace CalbeVio.UI.DataBindingV2
{
	using UnityEngine;

	public struct SetBindingValueResult : ResultBase
	{
		public BindingResults Result;

		public bool IsSuccess()
		{
			return this.Result.IsSuccess();
		}
	}
}
