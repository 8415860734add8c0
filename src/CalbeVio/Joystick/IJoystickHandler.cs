/*
 * Joystick handler contract: a HasJoysticks query and JoystickSettings registration.
 */
namespace CalbeVio.Joystick
{
    public interface IJoystickHandler
    {
        bool HasJoysticks
        {
            get;
        }

        void RegisterSettings(JoystickSettings settings);
    }
}
