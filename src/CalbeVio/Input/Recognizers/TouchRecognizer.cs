/*
 * Recognizes a touch-down with exactly numberOfTouchesRequired fingers and reports when it ends,
 * serving the Touch gesture in InputHandler. touchesBegan collects new touches and moves the state
 * to RecognizedAndStillRecognizing. touchesEnded raises the complete event and sets FailedOrEnded.
 */
using CalbeVio.Logging;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using CalbeVio.Logging.Extensions;
using UnityEngine;

namespace CalbeVio.Input.Recognizers
{
    public class TouchRecognizer : TKAbstractGestureRecognizer
    {
        public event Action<TouchRecognizer> gestureRecognizedEvent;
        public event Action<TouchRecognizer> gestureCompleteEvent;

        /// <summary>
        /// Compared with equality, so a began batch with more or fewer touches than this starts
        /// nothing.
        /// </summary>
        public int numberOfTouchesRequired = 1;

        internal override void fireRecognizedEvent()
        {
            if (gestureRecognizedEvent != null)
            {
                gestureRecognizedEvent(this);
            }
        }

        internal override bool touchesBegan(List<TKTouch> touches)
        {
            if (touches.Count == numberOfTouchesRequired)
            {
                if (state == TKGestureRecognizerState.Possible)
                {
                    for (int i = 0; i < touches.Count; i++)
                    {
                        if (touches[i].phase == TouchPhase.Began)
                        {
                            _trackingTouches.Add(touches[i]);
                            // Stops collecting once enough began touches are tracked.
                            if (_trackingTouches.Count == numberOfTouchesRequired)
                                break;
                        }
                    }

                    if (_trackingTouches.Count == numberOfTouchesRequired)
                    {
                        state = TKGestureRecognizerState.RecognizedAndStillRecognizing;
                    }
                }
            }
            // Always returns false, whether or not the touch was recognized.
            return false;
        }

        internal override void touchesMoved(List<TKTouch> touches)
        {
        }

        internal override void touchesEnded(List<TKTouch> touches)
        {
            if (gestureCompleteEvent != null)
            {
                gestureCompleteEvent(this);
            }
            
            // The complete event fires before the state changes, so listeners run while the
            // recognizer is still in its previous state.
            state = TKGestureRecognizerState.FailedOrEnded;
        }
    }
}
