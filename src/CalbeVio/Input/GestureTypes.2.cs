/*
 * Bit flags for gesture kinds; each is a distinct power of two, so Tap | Pinch is 5, and None is
 * 0.
 */
using System;

namespace CalbeVio.Input
{
    [Flags]
    public enum GestureTypes
    {
        None		= 0,
        Tap			= 1,
        Swipe		= 2,
        Pinch		= 4,
        LongTouch	= 8,
        Rotation	= 16,
        Pan			= 32,
        Touch       = 64
    }
}
