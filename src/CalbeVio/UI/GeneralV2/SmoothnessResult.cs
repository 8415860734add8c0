/*
 * Smoothing status: none, in progress, or finished in either direction.
 */
namespace CalbeVio.UI.GeneralV2
{
	public enum SmoothnessResult
	{
		None,
		InProgress,
		FinishedForward,
		FinisedBackward
	}
}
