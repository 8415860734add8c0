/*
 * Opener UI states: menu shown, opener shown or opener hidden.
 */
namespace CalbeVio.MyLake3D.UI.Button {
	public enum OpenerStates	{
		MenuShown,
		OpenerShown,
		OpenerHidden
	}
}
