/*
 * How 3D UI fits the screen: match width, height, either one, or stretch.
 */
namespace CalbeVio.UI.ThreeD
{
	public enum MatchModes
	{
		MatchWidth,
		MatchHeight,
		MatchWidthOrHeight,
		Stretch
	}
}
