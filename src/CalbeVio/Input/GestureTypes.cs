/*
 * Defines gesture kinds as bit flags so a single value can enable several at once. Each factory
 * creates a TouchKit recognizer for one gesture, with the given callbacks already attached to its
 * recognized event and, where offered, its complete event. InputHandler tests each flag and adds
 * the matching recognizer. DoubleTap and TapAndDrag have no factory here.
 */
using System;
using CalbeVio.Logging.Extensions;

namespace CalbeVio.Input
{
    /// <summary>
    /// Each member is a distinct power of two, so values combine with | and are tested with &amp;
    /// against zero.
    /// </summary>
    [Flags]
    public enum GestureTypes
    {
        None = 0,
        [AppendixMessage("Never called")]
        Swipe = 1,
        
        [AppendixMessage("Instead use GestureTypes.Pan")]
        Pinch = 2,
        Tap = 4,
        LongTouch = 8,
        Rotation = 16,
        Pan = 32,
        
        [AppendixMessage("Unknown (also check Touch")]
        DoubleTap = 64,
        [AppendixMessage("Unknown")]
        TapAndDrag = 128,
        [AppendixMessage("May conflict with TKPanRecognizer?")]
        Touch = 256,

        /// <summary>
        /// Bits 1+2+4+8+16+32+256 give 319; DoubleTap (64) and TapAndDrag (128) are left out of
        /// All.
        /// </summary>
        All = Swipe | Pinch | Tap | LongTouch | Rotation | Pan | Touch
    }

    internal static class GestureTypesExtension
    {
        public static TKTapRecognizer GetNewTapRecognizer(Action<TKTapRecognizer> gestureRecognized)
        {
            TKTapRecognizer aTapRecognizer = new TKTapRecognizer();
            // Tap takes only a recognized callback; no completion callback is offered, and the
            // same holds for pinch and swipe.
            aTapRecognizer.gestureRecognizedEvent += gestureRecognized;

            return aTapRecognizer;
        }

        public static CalbeVio.Input.Recognizers.TouchRecognizer GetNewTouchRecognizer(Action<CalbeVio.Input.Recognizers.TouchRecognizer> gestureRecognized, Action<CalbeVio.Input.Recognizers.TouchRecognizer> gestureFinished)
        {
            CalbeVio.Input.Recognizers.TouchRecognizer aTouchRecognizer = new CalbeVio.Input.Recognizers.TouchRecognizer();
            aTouchRecognizer.gestureRecognizedEvent += gestureRecognized;
            // The complete callback is raised from TouchRecognizer.touchesEnded, just before that
            // recognizer sets its state to FailedOrEnded.
            aTouchRecognizer.gestureCompleteEvent += gestureFinished;

            return aTouchRecognizer;
        }

        public static TKLongPressRecognizer GetNewLongPressRecognizer(Action<TKLongPressRecognizer> gestureRecognized, Action<TKLongPressRecognizer> gestureFinished)
        {
            TKLongPressRecognizer aLongPressRecognizer = new TKLongPressRecognizer();
            aLongPressRecognizer.gestureRecognizedEvent += gestureRecognized;
            aLongPressRecognizer.gestureCompleteEvent += gestureFinished;

            return aLongPressRecognizer;
        }

        public static TKPanRecognizer GetNewPanRecognizer(Action<TKPanRecognizer> gestureRecognized, Action<TKPanRecognizer> gestureFinished)
        {
            // The pan recognizer is the only one here built with a constructor argument, 0.5f.
            TKPanRecognizer aPanRecognizer = new TKPanRecognizer(0.5f);
            aPanRecognizer.gestureRecognizedEvent += gestureRecognized;
            aPanRecognizer.gestureCompleteEvent += gestureFinished;

            return aPanRecognizer;
        }

        public static TKPinchRecognizer GetNewPinchRecognizer(Action<TKPinchRecognizer> gestureRecognized)
        {
            TKPinchRecognizer aPinchRecognizer = new TKPinchRecognizer();
            aPinchRecognizer.gestureRecognizedEvent += gestureRecognized;

            return aPinchRecognizer;
        }

        public static TKRotationRecognizer GetNewRotationRecognizer(Action<TKRotationRecognizer> gestureRecognized, Action<TKRotationRecognizer> gestureFinished)
        {
            TKRotationRecognizer aRotationRecognizer = new TKRotationRecognizer();
            aRotationRecognizer.gestureRecognizedEvent += gestureRecognized;
            aRotationRecognizer.gestureCompleteEvent += gestureFinished;

            return aRotationRecognizer;
        }

        public static TKSwipeRecognizer GetNewSwipeRecognizer(Action<TKSwipeRecognizer> gestureRecognized)
        {
            TKSwipeRecognizer aSwipeRecognizer = new TKSwipeRecognizer();
            aSwipeRecognizer.gestureRecognizedEvent += gestureRecognized;

            return aSwipeRecognizer;
        }
    }
}
