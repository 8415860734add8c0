/*
 * Swipe callback with the direction, the start and end points, and the velocity.
 */
using UnityEngine;

namespace CalbeVio.Input
{
    public delegate void OnSwipeDelegate(SwipeDirections direction, Vector2 startPoint, Vector2 endpoint, float velocity);
}
