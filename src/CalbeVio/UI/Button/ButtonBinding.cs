/*
 * TextBinding that takes its Text from this object or its children in Awake.
 */
using CalbeVio.UI.Text;
using UnityEngine.UI;

namespace CalbeVio.UI.Button
{
	public class ButtonBinding : TextBinding
	{
		protected override void Awake()
		{
			Text = GetComponentInChildren<UnityEngine.UI.Text>();
		}
	}
}
