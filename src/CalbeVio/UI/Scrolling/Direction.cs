/*
 * Scroll direction, either up or down.
 */
namespace CalbeVio.UI.Scrolling
{
	public enum Direction
	{
		Up,
		Down
	}
}
