// Stands in for prime31 TouchKit as the project customised it (Settings typed CalbeVio.Input.InputSettings): TouchKit, TKTouch, TKAbstractGestureRecognizer.
using System.Collections.Generic;
using UnityEngine;

/// <summary>Each frame reads the engine's touches and hands them to every recognizer, unless Settings says touches are blocked.</summary>
public class TouchKit : MonoBehaviour
{
    private static TouchKit _instance;

    public CalbeVio.Input.InputSettings Settings;

    private readonly List<TKAbstractGestureRecognizer> _gestureRecognizers = new List<TKAbstractGestureRecognizer>();
    private readonly Dictionary<int, TKTouch> _liveTouches = new Dictionary<int, TKTouch>();

    public static TouchKit instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("TouchKit").AddComponent<TouchKit>();
                DontDestroyOnLoad(_instance.gameObject);
            }
            return _instance;
        }
    }

    public static void addGestureRecognizer(TKAbstractGestureRecognizer recognizer)
    {
        instance._gestureRecognizers.Add(recognizer);
    }

    public static void removeAllGestureRecognizers()
    {
        if (_instance != null) _instance._gestureRecognizers.Clear();
    }

    /// <summary>Centimetres on screen to pixels (160 dpi when the screen does not tell).</summary>
    internal static float Pixels(float centimetres)
    {
        float dpi = Screen.dpi > 0 ? Screen.dpi : 160f;
        return centimetres * dpi / 2.54f;
    }

    private void Update()
    {
        int count = UnityEngine.Input.touchCount;
        if (count == 0 || (Settings != null && !Settings.ShouldHandleTouches())) return;

        var touches = new List<TKTouch>(count);
        for (int i = 0; i < count; i++)
        {
            Touch touch = UnityEngine.Input.GetTouch(i);
            TKTouch tkTouch;
            if (touch.phase == TouchPhase.Began || !_liveTouches.TryGetValue(touch.fingerId, out tkTouch))
                _liveTouches[touch.fingerId] = tkTouch = new TKTouch(touch.fingerId);
            touches.Add(tkTouch.populate(touch));
            if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) _liveTouches.Remove(touch.fingerId);
        }

        foreach (var recognizer in _gestureRecognizers.ToArray()) recognizer.recognizeTouches(touches);
    }
}

/// <summary>One finger; the same object follows its finger from Began to Ended.</summary>
public class TKTouch
{
    public readonly int fingerId;
    public Vector2 position;
    public Vector2 deltaPosition;
    public float deltaTime;
    public int tapCount;
    public TouchPhase phase;

    public TKTouch(int fingerId) { this.fingerId = fingerId; }

    internal TKTouch populate(Touch touch)
    {
        position = touch.position;
        deltaPosition = touch.deltaPosition;
        deltaTime = touch.deltaTime;
        tapCount = touch.tapCount;
        phase = touch.phase;
        return this;
    }
}

public abstract class TKAbstractGestureRecognizer
{
    internal List<TKTouch> _trackingTouches = new List<TKTouch>();
    private TKGestureRecognizerState _state;

    /// <summary>Setting Recognized or RecognizedAndStillRecognizing raises the recognized event.</summary>
    public TKGestureRecognizerState state
    {
        get { return _state; }
        set
        {
            _state = value;
            if (value == TKGestureRecognizerState.Recognized || value == TKGestureRecognizerState.RecognizedAndStillRecognizing)
                fireRecognizedEvent();
        }
    }

    /// <summary>The centre of the tracked touches.</summary>
    public Vector2 touchLocation()
    {
        float x = 0, y = 0;
        foreach (var touch in _trackingTouches) { x += touch.position.x; y += touch.position.y; }
        int n = _trackingTouches.Count;
        return n == 0 ? Vector2.zero : new Vector2(x / n, y / n);
    }

    /// <summary>Gets the touches that began this frame.</summary>
    internal abstract bool touchesBegan(List<TKTouch> touches);

    /// <summary>Gets the tracked touches still down that did not begin this frame.</summary>
    internal virtual void touchesMoved(List<TKTouch> touches) { }

    /// <summary>Gets the tracked touches that ended; they leave the tracked list after it.</summary>
    internal virtual void touchesEnded(List<TKTouch> touches) { }

    internal abstract void fireRecognizedEvent();

    /// <summary>After a failure or end, or once no touch is tracked, the recognizer is Possible again.</summary>
    internal void recognizeTouches(List<TKTouch> touches)
    {
        var began = touches.FindAll(t => t.phase == TouchPhase.Began);
        if (began.Count > 0 && (state == TKGestureRecognizerState.Possible || state == TKGestureRecognizerState.Began))
            touchesBegan(began);

        var moved = _trackingTouches.FindAll(t => t.phase == TouchPhase.Moved || t.phase == TouchPhase.Stationary);
        if (moved.Count > 0 && state != TKGestureRecognizerState.FailedOrEnded) touchesMoved(moved);

        var ended = _trackingTouches.FindAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
        if (ended.Count > 0 && state != TKGestureRecognizerState.FailedOrEnded)
        {
            touchesEnded(ended);
            foreach (var touch in ended) _trackingTouches.Remove(touch);
        }

        if (state == TKGestureRecognizerState.FailedOrEnded || (_trackingTouches.Count == 0 && state != TKGestureRecognizerState.Possible))
        {
            _trackingTouches.Clear();
            _state = TKGestureRecognizerState.Possible;
        }
    }
}
