/// <summary>
/// Five gesture recognizer states, from Possible through Recognized.
/// </summary>
public enum TKGestureRecognizerState
{
	Possible,
	Began,
	FailedOrEnded,
	RecognizedAndStillRecognizing,
	Recognized
}
