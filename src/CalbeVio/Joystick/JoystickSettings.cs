/*
 * Holds the configured joystick mode and a connection-changed event for listeners. Init registers
 * these settings once with the handler returned by the subclass's GetJoystick, and that handler
 * then raises the event through InvokeJoysticksConnected.
 */
using System;
using UnityEngine;

namespace CalbeVio.Joystick
{
    public abstract class JoystickSettings
    {
        protected bool Initialized;
        private Action<bool> onJoysticksConnected;

        public JoystickSettings(JoystickMode joystickMode)
        {
            JoystickMode = joystickMode;
        }

        public abstract IJoystickHandler GetJoystick();

        public event Action<bool> OnJoysticksConnectedChanged
        {
            add
            {
                onJoysticksConnected += value;
            }
            remove
            {
                onJoysticksConnected -= value;
            }
        }

        public JoystickMode JoystickMode { get; protected set; }

        public void Init()
        {
            if (!Initialized)
            {
                Initialized = true;
                GetJoystick().RegisterSettings(this);
            }
        }

        public void InvokeJoysticksConnected(bool connected)
        {
            // With no subscribers the delegate is null, so raising the event is skipped.
            if (onJoysticksConnected != null)
            {
                onJoysticksConnected(connected);
            }
        }
    }
}
