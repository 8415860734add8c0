/*
 * Result code for adding or removing a listener by binding name.
 */
namespace CalbeVio.UI.DataBindingV2
{
	using UnityEngine;

	public struct ListenerResult : ResultBase
	{
		public BindingResults Result;

		public bool IsSuccess()
		{
			return this.Result.IsSuccess();
		}
	}
}
