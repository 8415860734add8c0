/*
 * Struct of four public int fields, i0 to i3, with no behaviour.
 */
namespace AquariumEngine
{
	public struct MyRect
	{
		public int i0;
		public int i1;
		public int i2;
		public int i3;
	}
}
