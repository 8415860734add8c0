/*
 * Joystick support modes: unsupported, always, or only when a joystick is connected.
 */
namespace CalbeVio.Joystick
{
    public enum JoystickMode
    {
        Unsupported,
        Always,
        IfConnected
    }
}
