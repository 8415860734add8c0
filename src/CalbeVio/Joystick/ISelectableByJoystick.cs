namespace CalbeVio.UI.Joystick
{
	/// <summary>
	/// Marks an object the joystick may keep selected.
	/// </summary>
	public interface ISelectableByJoystick
	{
	}
}
