/*
 * Scroll state: whether a position is set yet, the last position, and an overflow item count.
 */
namespace CalbeVio.UI.Scrolling
{
	public struct ScrollPositionInfo
	{
		public bool PositionInited;
		public float LastPosition;
		public int OverflowItems;
	}
}
