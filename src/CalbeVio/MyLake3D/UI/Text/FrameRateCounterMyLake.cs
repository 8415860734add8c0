/*
 * Frame-rate counter whose visibility follows the frame-rate-show setting binding. Start applies
 * the current value and subscribes to changes, and OnDestroy unsubscribes. It toggles the label's
 * parent, or the label itself when there is no parent. Each frame it moves that transform to the
 * last sibling.
 */
using UnityEngine;
using UnityEngine.UI;
using CalbeVio.MyLake3D.UI;
using CalbeVio.UI.DataBinding;
using CalbeVio.Singleton;
using CalbeVio.UI.Text;

namespace CalbeVio.MyLake3D.UI.Text
{
	public class FrameRateCounterMyLake : FrameRateCounter
	{
		Transform Parent;

		protected override void Awake()
		{
			base.Awake();

			Parent = Label.rectTransform.parent;

			// Without a parent, the label itself is toggled and reordered.
			if (Parent == null)
			{
				Parent = Label.rectTransform;
			}
		}

		protected override void Start()
		{
			base.Start();

			ConnectChangeListener();

			UpdateEnabled(UIInterface.GetBindingSettingsFrameRateShow().DataValue);
		}

		protected override void Update()
		{
			base.Update();

			// This is repeated every frame so the counter stays last even when siblings are added
			// or reordered later.
			Parent.SetAsLastSibling();
		}

		void UpdateEnabled(bool enabled)
		{
			Parent.gameObject.SetActive(enabled);
		}

		void Destroy()
		{
			DisconnectChangeListener();
		}

		void OnDestroy()
		{
			Destroy();
		}

		void ConnectChangeListener()
		{
			UIInterface.GetBindingSettingsFrameRateShow().OnDataChangedAdvanced += UpdateEnabled;
		}

		void DisconnectChangeListener()
		{
			UIInterface.GetBindingSettingsFrameRateShow().OnDataChangedAdvanced -= UpdateEnabled;
		}
	}
}
