/*
 * Direction of a smoothing transition: none, forward or backward.
 */
namespace CalbeVio.UI.GeneralV2
{
	public enum SmoothnessDirection
	{
		None,
		Forward,
		Backward
	}
}
