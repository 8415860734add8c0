/*
 * Maps TouchKit swipe directions onto SwipeDirections, which InputHandler passes to swipe
 * callbacks.
 */
using System.Runtime.CompilerServices;
using CalbeVio.Logging;
using CalbeVio.Logging.Extensions;
using CalbeVio.Singleton;
using UnityEngine;
using UnityEngine.EventSystems;

namespace CalbeVio.Input
{
    public enum SwipeDirections
    {
        Unknown = 0, Left, Right, Up, Down
    }

    internal static class SwipeDirectionsExtension
    {
        public static SwipeDirections FromTouchKit(TKSwipeDirection direction)
        {
            switch (direction)
            {
                case TKSwipeDirection.Down:
                    return SwipeDirections.Down;
                case TKSwipeDirection.Up:
                    return SwipeDirections.Up;
                case TKSwipeDirection.Left:
                    return SwipeDirections.Left;
                case TKSwipeDirection.Right:
                    return SwipeDirections.Right;
                // Any TouchKit value other than the four handled ones becomes Unknown (0).
                default:
                    return SwipeDirections.Unknown;
            }
        }
    }
}
