// Stands in for prime31 TouchKit's recognizers: tap, long press, pan, pinch, rotation and swipe, recognised from TKTouches.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>One finger alone down and up within 0.5 s, moving less than 0.5 cm.</summary>
public class TKTapRecognizer : TKAbstractGestureRecognizer
{
    public event Action<TKTapRecognizer> gestureRecognizedEvent;
    private float startTime;
    private Vector2 startPoint;

    internal override void fireRecognizedEvent() { if (gestureRecognizedEvent != null) gestureRecognizedEvent(this); }

    internal override bool touchesBegan(List<TKTouch> touches)
    {
        if (_trackingTouches.Count > 0 || touches.Count > 1) { state = TKGestureRecognizerState.FailedOrEnded; return false; }
        _trackingTouches.Add(touches[0]);
        startTime = Time.time;
        startPoint = touches[0].position;
        return false;
    }

    internal override void touchesMoved(List<TKTouch> touches)
    {
        if (Vector2.Distance(touchLocation(), startPoint) > TouchKit.Pixels(0.5f)) state = TKGestureRecognizerState.FailedOrEnded;
    }

    internal override void touchesEnded(List<TKTouch> touches)
    {
        bool tap = Time.time - startTime <= 0.5f && Vector2.Distance(touchLocation(), startPoint) <= TouchKit.Pixels(0.5f);
        state = tap ? TKGestureRecognizerState.Recognized : TKGestureRecognizerState.FailedOrEnded;
    }
}

/// <summary>One finger alone held 0.5 s without moving 0.5 cm; complete when it lifts.</summary>
public class TKLongPressRecognizer : TKAbstractGestureRecognizer
{
    public event Action<TKLongPressRecognizer> gestureRecognizedEvent;
    public event Action<TKLongPressRecognizer> gestureCompleteEvent;
    private float startTime;
    private Vector2 startPoint;

    internal override void fireRecognizedEvent() { if (gestureRecognizedEvent != null) gestureRecognizedEvent(this); }

    internal override bool touchesBegan(List<TKTouch> touches)
    {
        if (_trackingTouches.Count > 0 || touches.Count > 1) { state = TKGestureRecognizerState.FailedOrEnded; return false; }
        _trackingTouches.Add(touches[0]);
        startTime = Time.time;
        startPoint = touches[0].position;
        return false;
    }

    internal override void touchesMoved(List<TKTouch> touches) { Check(); }

    internal override void touchesEnded(List<TKTouch> touches)
    {
        Check();
        if (state == TKGestureRecognizerState.RecognizedAndStillRecognizing && gestureCompleteEvent != null) gestureCompleteEvent(this);
        state = TKGestureRecognizerState.FailedOrEnded;
    }

    private void Check()
    {
        if (state != TKGestureRecognizerState.Possible) return;
        if (Vector2.Distance(touchLocation(), startPoint) > TouchKit.Pixels(0.5f)) state = TKGestureRecognizerState.FailedOrEnded;
        else if (Time.time - startTime >= 0.5f) state = TKGestureRecognizerState.RecognizedAndStillRecognizing;
    }
}

/// <summary>One finger moved at least minPanDistanceCm; recognized on every frame it moves, complete when it lifts.</summary>
public class TKPanRecognizer : TKAbstractGestureRecognizer
{
    public event Action<TKPanRecognizer> gestureRecognizedEvent;
    public event Action<TKPanRecognizer> gestureCompleteEvent;
    public Vector2 deltaTranslation;
    private readonly float minPanDistanceCm;
    private Vector2 startPoint, lastPoint;

    public TKPanRecognizer(float minPanDistanceCm) { this.minPanDistanceCm = minPanDistanceCm; }

    internal override void fireRecognizedEvent() { if (gestureRecognizedEvent != null) gestureRecognizedEvent(this); }

    internal override bool touchesBegan(List<TKTouch> touches)
    {
        if (_trackingTouches.Count > 0) return false;
        _trackingTouches.Add(touches[0]);
        startPoint = lastPoint = touches[0].position;
        deltaTranslation = Vector2.zero;
        return false;
    }

    internal override void touchesMoved(List<TKTouch> touches)
    {
        Vector2 point = touchLocation();
        if (state == TKGestureRecognizerState.Possible && Vector2.Distance(point, startPoint) < TouchKit.Pixels(minPanDistanceCm)) return;
        deltaTranslation = point - lastPoint;
        lastPoint = point;
        if (state == TKGestureRecognizerState.Possible || deltaTranslation.x != 0 || deltaTranslation.y != 0)
            state = TKGestureRecognizerState.RecognizedAndStillRecognizing;
    }

    internal override void touchesEnded(List<TKTouch> touches)
    {
        if (state == TKGestureRecognizerState.RecognizedAndStillRecognizing)
        {
            deltaTranslation = touchLocation() - lastPoint;
            if (gestureCompleteEvent != null) gestureCompleteEvent(this);
        }
        state = TKGestureRecognizerState.FailedOrEnded;
    }
}

/// <summary>Two fingers whose distance changes; deltaScale is this frame's change relative to the last distance.</summary>
public class TKPinchRecognizer : TKAbstractGestureRecognizer
{
    public event Action<TKPinchRecognizer> gestureRecognizedEvent;
    public float deltaScale;
    private float lastDistance;

    internal override void fireRecognizedEvent() { if (gestureRecognizedEvent != null) gestureRecognizedEvent(this); }

    internal override bool touchesBegan(List<TKTouch> touches)
    {
        for (int i = 0; i < touches.Count && _trackingTouches.Count < 2; i++) _trackingTouches.Add(touches[i]);
        if (_trackingTouches.Count == 2) lastDistance = Distance();
        return false;
    }

    internal override void touchesMoved(List<TKTouch> touches)
    {
        if (_trackingTouches.Count < 2) return;
        float distance = Distance();
        deltaScale = (distance - lastDistance) / lastDistance;
        lastDistance = distance;
        if (deltaScale != 0) state = TKGestureRecognizerState.RecognizedAndStillRecognizing;
    }

    internal override void touchesEnded(List<TKTouch> touches) { state = TKGestureRecognizerState.FailedOrEnded; }

    private float Distance() { return Vector2.Distance(_trackingTouches[0].position, _trackingTouches[1].position); }
}

/// <summary>Two fingers whose joining line turns; deltaRotation is this frame's turn in degrees, complete when one lifts.</summary>
public class TKRotationRecognizer : TKAbstractGestureRecognizer
{
    public event Action<TKRotationRecognizer> gestureRecognizedEvent;
    public event Action<TKRotationRecognizer> gestureCompleteEvent;
    public float deltaRotation;
    private float lastAngle;

    internal override void fireRecognizedEvent() { if (gestureRecognizedEvent != null) gestureRecognizedEvent(this); }

    internal override bool touchesBegan(List<TKTouch> touches)
    {
        for (int i = 0; i < touches.Count && _trackingTouches.Count < 2; i++) _trackingTouches.Add(touches[i]);
        if (_trackingTouches.Count == 2) lastAngle = Angle();
        return false;
    }

    internal override void touchesMoved(List<TKTouch> touches)
    {
        if (_trackingTouches.Count < 2) return;
        float angle = Angle();
        deltaRotation = (float)Math.IEEERemainder(angle - lastAngle, 360.0);
        lastAngle = angle;
        if (deltaRotation != 0) state = TKGestureRecognizerState.RecognizedAndStillRecognizing;
    }

    internal override void touchesEnded(List<TKTouch> touches)
    {
        if (state == TKGestureRecognizerState.RecognizedAndStillRecognizing && gestureCompleteEvent != null) gestureCompleteEvent(this);
        state = TKGestureRecognizerState.FailedOrEnded;
    }

    private float Angle()
    {
        Vector2 d = _trackingTouches[1].position - _trackingTouches[0].position;
        return (float)(Math.Atan2(d.y, d.x) * 180.0 / Math.PI);
    }
}

/// <summary>One finger alone moved at least 2 cm within 0.5 s; the direction is the larger axis of the move (y grows upwards).</summary>
public class TKSwipeRecognizer : TKAbstractGestureRecognizer
{
    public event Action<TKSwipeRecognizer> gestureRecognizedEvent;
    public TKSwipeDirection completedSwipeDirection;
    public Vector2 startPoint;
    public Vector2 endPoint;
    public float swipeVelocity;
    private float startTime;

    internal override void fireRecognizedEvent() { if (gestureRecognizedEvent != null) gestureRecognizedEvent(this); }

    internal override bool touchesBegan(List<TKTouch> touches)
    {
        if (_trackingTouches.Count > 0 || touches.Count > 1) { state = TKGestureRecognizerState.FailedOrEnded; return false; }
        _trackingTouches.Add(touches[0]);
        startPoint = touches[0].position;
        startTime = Time.time;
        return false;
    }

    internal override void touchesEnded(List<TKTouch> touches)
    {
        endPoint = touchLocation();
        float duration = Time.time - startTime;
        float distance = Vector2.Distance(startPoint, endPoint);
        if (duration > 0.5f || distance < TouchKit.Pixels(2f))
        {
            state = TKGestureRecognizerState.FailedOrEnded;
            return;
        }
        Vector2 d = endPoint - startPoint;
        completedSwipeDirection = Math.Abs(d.x) >= Math.Abs(d.y)
            ? (d.x > 0 ? TKSwipeDirection.Right : TKSwipeDirection.Left)
            : (d.y > 0 ? TKSwipeDirection.Up : TKSwipeDirection.Down);
        swipeVelocity = duration > 0 ? distance / duration : 0f;
        state = TKGestureRecognizerState.Recognized;
    }
}
