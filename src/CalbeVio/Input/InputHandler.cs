/*
 * Bridges TouchKit to the game. It holds one InputSettings, rebuilds TouchKit's gesture
 * recognizers to match that settings' gesture flags, and forwards each recognizer event to the
 * settings, which then call the game's callbacks. Settings that arrive before Start are stored and
 * applied once Start has fetched the TouchKit instance; later RegisterSettings calls apply them
 * immediately. HandleTouches tells callers whether touches should currently be acted on, based on
 * the selected UI object and on modal overlays reported by the window manager.
 */
using System;
using CalbeVio.Logging.Extensions;
using CalbeVio.Singleton;

namespace CalbeVio.Input
{
    public class InputHandler : Singleton<InputHandler>
    {
        protected InputSettings Settings;
        protected TouchKit TouchKit;

        /// <summary>
        /// InitOnStart must run first so TouchKit is set; otherwise RegisterSettings would only
        /// store the settings without building recognizers.
        /// </summary>
        private void Start()
        {
            InitOnStart();

            if (Settings != null)
            {
                RegisterSettings(Settings);
            }
        }

        /// <summary>
        /// Requires Settings to be registered. Returns false when both blocking flags are on and a
        /// UI object is selected with no tag filter or a matching tag. Otherwise it is true unless
        /// overlay blocking is on and WindowManager reports a modal overlay. Example: both flags
        /// true, filter "Button", selected object tagged "Untagged": the selection check passes, so
        /// the overlay alone decides.
        /// </summary>
        public bool HandleTouches()
        {
            if (Settings.BlockingSettings.BlockModalOverlay && Settings.BlockingSettings.BlockSelectedGameObjects)
            {
                UnityEngine.EventSystems.EventSystem aEventSystem = UnityEngine.EventSystems.EventSystem.current;
                if (aEventSystem != null && aEventSystem.currentSelectedGameObject != null)
                {
                    if (String.IsNullOrEmpty(Settings.BlockingSettings.BlockSelectedGameObjectsWithThisTagOnly))
                    {
                        return false;
                    }

                    // String.Equals compares ordinally; a selected object with a different tag
                    // falls through to the overlay check.
                    if (Settings.BlockingSettings.BlockSelectedGameObjectsWithThisTagOnly.Equals(aEventSystem.currentSelectedGameObject.tag))
                    {
                        return false;
                    }
                }
            }

            // With overlay blocking off, this is true without asking WindowManager.
            return !Settings.BlockingSettings.BlockModalOverlay || Singleton<CalbeVio.UI.Window.WindowManager>.Instance.HasModalOverlay() == false;
        }

        protected void InitOnStart()
        {
            if (Logging.Logging.IsDebugging)
            {
                Logging.Logging.Info(this, "InitOnStart");
            }
            
            // TouchKit is only filled when not already set, so an earlier assignment is kept.
            if (TouchKit == null)
            {
                TouchKit = global::TouchKit.instance;
            }
        }

        public void RegisterSettings(InputSettings settings)
        {
            if (Logging.Logging.IsDebugging)
            {
                Logging.Logging.Info(this, "RegisterSettings");
            }

            Settings = settings;
            if (TouchKit != null)
            {
                // TouchKit receives the same settings object, and recognizers are rebuilt from its
                // flags.
                TouchKit.Settings = Settings;
                ResetupRecognizers();
            }
        }

        public void ResetupRecognizers()
        {
            if (TouchKit != null)
            {
                // Clearing first lets repeated calls, such as each SupportedGestureTypes change,
                // rebuild the set instead of adding to it.
                global::TouchKit.removeAllGestureRecognizers();
                
                // One recognizer is added per enabled flag; the DoubleTap and TapAndDrag flags
                // create nothing here.
                if ((Settings.SupportedGestureTypes & GestureTypes.LongTouch) != 0)
                {
                    global::TouchKit.addGestureRecognizer(GestureTypesExtension.GetNewLongPressRecognizer(LongTouchRecognized, LongTouchFinished));
                }

                if ((Settings.SupportedGestureTypes & GestureTypes.Pan) != 0)
                {
                    global::TouchKit.addGestureRecognizer(GestureTypesExtension.GetNewPanRecognizer(PanRecognized, PanFinished));
                }

                if ((Settings.SupportedGestureTypes & GestureTypes.Pinch) != 0)
                {
                    global::TouchKit.addGestureRecognizer(GestureTypesExtension.GetNewPinchRecognizer(PinchRecognized));
                }

                if ((Settings.SupportedGestureTypes & GestureTypes.Rotation) != 0)
                {
                    global::TouchKit.addGestureRecognizer(GestureTypesExtension.GetNewRotationRecognizer(RotationRecognized, RotationFinished));
                }

                if ((Settings.SupportedGestureTypes & GestureTypes.Swipe) != 0)
                {
                    global::TouchKit.addGestureRecognizer(GestureTypesExtension.GetNewSwipeRecognizer(SwipeRecognized));
                }

                if ((Settings.SupportedGestureTypes & GestureTypes.Tap) != 0)
                {
                    global::TouchKit.addGestureRecognizer(GestureTypesExtension.GetNewTapRecognizer(TapRecognized));
                }

                if ((Settings.SupportedGestureTypes & GestureTypes.Touch) != 0)
                {
                    global::TouchKit.addGestureRecognizer(GestureTypesExtension.GetNewTouchRecognizer(TouchRecognized, TouchFinished));
                }
            }
        }

        private void TapRecognized(TKTapRecognizer recognizer)
        {
            if (Logging.Logging.IsDebugging)
            {
                Logging.Logging.Info(this, "TapRecognized");
            }

            // InvokeTap checks the Tap flag again before calling the game's callback.
            Settings.InvokeTap(recognizer.touchLocation());
        }

        private void TouchRecognized(CalbeVio.Input.Recognizers.TouchRecognizer recognizer)
        {
            if (Logging.Logging.IsDebugging)
            {
                Logging.Logging.Info(this, "TouchRecognized");
            }

            // false marks the start of a touch; TouchFinished sends the location with true.
            Settings.InvokeTouch(recognizer.touchLocation(), false);
        }

        private void TouchFinished(CalbeVio.Input.Recognizers.TouchRecognizer recognizer)
        {
            if (Logging.Logging.IsDebugging)
            {
                Logging.Logging.Info(this, "TouchFinished");
            }

            Settings.InvokeTouch(recognizer.touchLocation(), true);
        }

        private void SwipeRecognized(TKSwipeRecognizer recognizer)
        {
            if (Logging.Logging.IsDebugging)
            {
                Logging.Logging.Info(this, "SwipeRecognized");
            }
            
            // TouchKit's direction is mapped to SwipeDirections, while start, end and velocity are
            // passed through unchanged.
            Settings.InvokeSwipe(SwipeDirectionsExtension.FromTouchKit(recognizer.completedSwipeDirection), recognizer.startPoint, recognizer.endPoint, recognizer.swipeVelocity);
        }

        private void PinchRecognized(TKPinchRecognizer recognizer)
        {
            if (Logging.Logging.IsDebugging)
            {
                Logging.Logging.Info(this, "PinchRecognized");
            }

            // A NaN or infinite scale change is dropped instead of being forwarded to the
            // callback.
            if (!float.IsNaN(recognizer.deltaScale) && !float.IsInfinity(recognizer.deltaScale))
            {
                Settings.InvokePinch(recognizer.deltaScale);
            }
        }

        private void LongTouchRecognized(TKLongPressRecognizer recognizer)
        {
            if (Logging.Logging.IsDebugging)
            {
                Logging.Logging.Info(this, "LongTouchRecognized");
            }

            Settings.InvokeLongTouch(recognizer.touchLocation(), false);
        }

        private void LongTouchFinished(TKLongPressRecognizer recognizer)
        {
            if (Logging.Logging.IsDebugging)
            {
                Logging.Logging.Info(this, "LongTouchFinished");
            }

            Settings.InvokeLongTouch(recognizer.touchLocation(), true);
        }

        private void RotationRecognized(TKRotationRecognizer recognizer)
        {
            if (Logging.Logging.IsDebugging)
            {
                Logging.Logging.Info(this, "RotationRecognized");
            }

            // finished is false for ongoing rotation updates; only RotationFinished sends true.
            Settings.InvokeRotation(recognizer.touchLocation(), recognizer.deltaRotation, false);
        }

        private void RotationFinished(TKRotationRecognizer recognizer)
        {
            if (Logging.Logging.IsDebugging)
            {
                Logging.Logging.Info(this, "RotationFinished");
            }

            Settings.InvokeRotation(recognizer.touchLocation(), recognizer.deltaRotation, true);
        }

        private void PanRecognized(TKPanRecognizer recognizer)
        {
            if (Logging.Logging.IsDebugging)
            {
                Logging.Logging.Info(this, "PanRecognized");
            }

            // finished is false for ongoing pan updates; only PanFinished sends true with the last
            // delta.
            Settings.InvokePan(recognizer.touchLocation(), recognizer.deltaTranslation, false);
        }

        private void PanFinished(TKPanRecognizer recognizer)
        {
            if (Logging.Logging.IsDebugging)
            {
                Logging.Logging.Info(this, "PanFinished");
            }

            Settings.InvokePan(recognizer.touchLocation(), recognizer.deltaTranslation, true);
        }
    }
}
