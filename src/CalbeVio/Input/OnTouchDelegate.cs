/*
 * Touch callback with the position and a finished flag.
 */
using UnityEngine;

namespace CalbeVio.Input
{
    public delegate void OnTouchDelegate(Vector2 position, bool finished);
}
