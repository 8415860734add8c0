/*
 * Struct of three public int fields, i1 to i3, with no behaviour.
 */
namespace AquariumEngine
{
	public struct Triangle
	{
		public int i1;
		public int i2;
		public int i3;
	}
}
