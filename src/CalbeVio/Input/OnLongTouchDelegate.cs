/*
 * Long-touch callback with the screen position and a finished flag.
 */
using UnityEngine;

namespace CalbeVio.Input
{
    public delegate void OnLongTouchDelegate(Vector2 position, bool finished);
}
