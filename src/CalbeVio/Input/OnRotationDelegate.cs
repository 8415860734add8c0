/*
 * Rotation callback with the position, the rotation delta and a finished flag.
 */
using UnityEngine;

namespace CalbeVio.Input
{
    public delegate void OnRotationDelegate(Vector2 position, float deltaRotation, bool finished);
}
