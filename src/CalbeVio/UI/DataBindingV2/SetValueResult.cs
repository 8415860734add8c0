/*
 * Result code from an untyped SetValue call, by name or compound binding.
 */
namespace CalbeVio.UI.DataBindingV2
{
	using UnityEngine;

	public struct SetValueResult : ResultBase
	{
		public BindingResults Result;

		public bool IsSuccess()
		{
			return this.Result.IsSuccess();
		}
	}
}
