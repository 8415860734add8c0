/*
 * A Unity UI Selectable subclass that adds nothing to it.
 */
namespace CalbeVio.UI.Selectables
{
	public class BBSelectable : UnityEngine.UI.Selectable
	{
	}
}
