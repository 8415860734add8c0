/*
 * Four swipe directions plus Unknown.
 */
namespace CalbeVio.Input
{
    public enum SwipeDirections
    {
        Left,
        Right,
        Up,
        Down,
        Unknown
    }
}
