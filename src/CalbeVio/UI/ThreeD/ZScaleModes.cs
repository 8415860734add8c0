/*
 * How Z scale follows the other axes: not at all, or in proportion to X or Y.
 */
namespace CalbeVio.UI.ThreeD
{
	public enum ZScaleModes
	{
		None,
		KeepRelationToX,
		KeepRelationToY
	}
}
