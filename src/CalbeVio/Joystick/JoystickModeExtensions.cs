/*
 * Treats every joystick mode except Unsupported as supporting joystick input.
 */
namespace CalbeVio.Joystick
{
    public static class JoystickModeExtensions
    {
        public static bool SupportsJoystick(this JoystickMode joystickMode)
        {
            return (joystickMode != JoystickMode.Unsupported);
        }
    }
}
