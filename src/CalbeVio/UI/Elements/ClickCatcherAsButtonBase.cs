/*
 * Button subclass whose pointer clicks go only to the virtual Click, which subclasses override.
 * OnPointerClick skips the base Button handling, so clicks do not raise onClick. In play mode,
 * Start adds a Text component.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace CalbeVio.UI.Elements
{
	using CalbeVio.UI.DataBinding;
	using CalbeVio.UI.Events;

	public class ClickCatcherAsButtonBase : UnityEngine.UI.Button, IPointerClickHandler
	{
		protected virtual void Click()
		{
			// Empty we override this to do stuff.
		}

		public override void OnPointerClick(PointerEventData eventData)
		{
			this.Click();
		}

		protected override void Start()
		{
			base.Start();

			if (Application.isPlaying)
			{
				gameObject.AddComponent<UnityEngine.UI.Text>();
			}
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
		}
	}
}
