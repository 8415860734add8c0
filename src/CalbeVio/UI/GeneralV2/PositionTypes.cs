/*
 * Which position space is used: anchored, world or local.
 */
namespace CalbeVio.UI.GeneralV2
{
	public enum PositionTypes
	{
		AnchoredPosition,
		WorldPosition,
		LocalPosition
	}
}
