/*
 * Scroll position anchor, either start or end.
 */
namespace CalbeVio.UI.Scrolling
{
	public enum Position
	{
		Start,
		End
	}
}
