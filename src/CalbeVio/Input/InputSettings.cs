/*
 * Holds the game's gesture callbacks, the enabled gesture flags and the touch-blocking options,
 * and is the object InputHandler forwards recognizer events to. Each Invoke method calls its
 * callback only if one was given and its flag is set, so clearing a flag silences a gesture even
 * before recognizers are rebuilt. Init registers the settings with the InputHandler singleton
 * once. Changing SupportedGestureTypes later rebuilds the handler's recognizers.
 */
using CalbeVio.Logging.Extensions;
using CalbeVio.Singleton;
using UnityEngine;

namespace CalbeVio.Input
{
    public class InputSettings
    {
        private OnSwipeDelegate OnSwipe;
        private OnPinchDelegate OnPinch;
        private OnTapDelegate OnTap;
        private OnRotationDelegate OnRotation;
        private OnPanDelegate OnPan;
        private OnLongTouchDelegate OnLongTouch;
        private OnTouchDelegate OnTouch;
        /// <summary>
        /// Guards Init so registration happens once per instance.
        /// </summary>
        protected bool Initialized;

        private GestureTypes _SupportedGestureTypes;
        public GestureTypes SupportedGestureTypes
        {
            get
            {
                return _SupportedGestureTypes;
            }
            set
            {
                _SupportedGestureTypes = value;
                // Every assignment, including the one in the constructor, reaches the InputHandler
                // singleton and rebuilds recognizers from the settings that handler currently
                // holds.
                GetInput().ResetupRecognizers();
            }
        }
        public InputBlockingSettings BlockingSettings { get; set; }

        public InputSettings(GestureTypes supportedTypes, InputBlockingSettings blockingSettings, 
            OnTapDelegate callbackTap,
            OnLongTouchDelegate callbackLongTouch,
            OnPinchDelegate callbackPinch,
            OnPanDelegate callbackPan,
            OnRotationDelegate callbackRotation,
            OnSwipeDelegate callbackSwipe,
            OnTouchDelegate callbackTouch)
        {
            if (Logging.Logging.IsDebugging)
            {
                Logging.Logging.Info(this, "ctor");
            }

            // A null blocking argument gets the defaults: modal-overlay and selected-object
            // blocking on, with no tag filter.
            BlockingSettings = blockingSettings ?? new InputBlockingSettings();
            SupportedGestureTypes = supportedTypes;

            // Callbacks are fixed at construction: the delegate fields are private and only
            // assigned here, and a null argument leaves that gesture without a callback.
            if (callbackRotation != null)
            {
                OnRotation += callbackRotation;
            }
            if (callbackPan != null)
            {
                OnPan += callbackPan;
            }
            if (callbackSwipe != null)
            {
                OnSwipe += callbackSwipe;
            }
            if (callbackTap != null)
            {
                OnTap += callbackTap;
            }
            if (callbackPinch != null)
            {
                OnPinch += callbackPinch;
            }
            if (callbackLongTouch != null)
            {
                OnLongTouch += callbackLongTouch;
            }
            if (callbackTouch != null)
            {
                OnTouch += callbackTouch;
            }
        }

        public void Init()
        {
            if (Initialized == false)
            {
                Initialized = true;
                // Events reach these callbacks only after this registration, because that is what
                // makes InputHandler hold and forward to this object.
                GetInput().RegisterSettings(this);
            }
        }

        public InputHandler GetInput()
        {
            return Singleton< InputHandler>.Instance;
        }

        public bool ShouldHandleTouches()
        {
            return GetInput().HandleTouches();
        }

        public void InvokeLongTouch(Vector2 position, bool finished)
        {
            // Example: with flags Tap|Pan and a long-touch callback given, the LongTouch bit is 0,
            // so the callback is not called.
            if (OnLongTouch != null && (SupportedGestureTypes & GestureTypes.LongTouch) != 0)
            {
                OnLongTouch(position, finished);
            }
        }

        public void InvokeRotation(Vector2 position, float deltaRotation, bool finished)
        {
            if (OnRotation != null && (SupportedGestureTypes & GestureTypes.Rotation) != 0)
            {
                OnRotation(position, deltaRotation, finished);
            }
        }

        public void InvokeSwipe(SwipeDirections direction, Vector2 startPoint, Vector2 endpoint, float velocity)
        {
            if (OnSwipe != null && (SupportedGestureTypes & GestureTypes.Swipe) != 0)
            {
                OnSwipe(direction, startPoint, endpoint, velocity);
            }
        }

        public void InvokePan(Vector2 position,  Vector2 deltaTransition, bool finished)
        {
            if (OnPan != null && (SupportedGestureTypes & GestureTypes.Pan) != 0)
            {
                OnPan(position, deltaTransition, finished);
            }
        }

        public void InvokeTouch(Vector2 position, bool finished)
        {
            if (OnTouch != null && (SupportedGestureTypes & GestureTypes.Touch) != 0)
            {
                OnTouch(position, finished);
            }
        }

        public void InvokeTap(Vector2 position)
        {
            if (OnTap != null && (SupportedGestureTypes & GestureTypes.Tap) != 0)
            {
                OnTap(position);
            }
        }

        public void InvokePinch(float deltaScale)
        {
            if (OnPinch != null && (SupportedGestureTypes & GestureTypes.Pinch) != 0)
            {
                OnPinch(deltaScale);
            }
        }
    }
}
