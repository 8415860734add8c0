/*
 * Variant of EnableBinding that hides through the CanvasGroup, setting alpha to 0 and turning off
 * raycast blocking, so the GameObject stays active.
 */
using UnityEngine;

namespace CalbeVio.UI.General
{
	using CalbeVio.UI.DataBinding;
	using CalbeVio.Logging;

	[RequireComponent(typeof(CanvasGroup))]
	public class EnableBindingCanvasGroup : EnableBinding
	{
		protected CanvasGroup CanvasGroup;

		protected void Awake()
		{
			this.CanvasGroup = GetComponent<CanvasGroup>();
		}

		protected override void SetEnabled(bool enabled)
		{
			this.CanvasGroup.alpha = (enabled == false ? 0 : 1);
			this.CanvasGroup.blocksRaycasts = enabled;
		}
	}
}
