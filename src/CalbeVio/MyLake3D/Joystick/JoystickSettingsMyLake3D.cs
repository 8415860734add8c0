/*
 * Joystick settings that pass the mode to the base class and return the shared
 * JoystickHandlerMyLake3D singleton as the handler.
 */
using CalbeVio.Joystick;
using CalbeVio.Singleton;

namespace CalbeVio.MyLake3D.Joystick {
    public class JoystickSettingsMyLake3D : JoystickSettings {

        public JoystickSettingsMyLake3D(JoystickMode joystickMode) : base(joystickMode) { }

        public override IJoystickHandler GetJoystick() {
            return Singleton<JoystickHandlerMyLake3D>.Instance;
        }

    }
}
