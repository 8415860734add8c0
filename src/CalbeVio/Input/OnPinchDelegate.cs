/*
 * Pinch callback that carries only the scale change.
 */
namespace CalbeVio.Input
{
    public delegate void OnPinchDelegate(float deltaScale);
}
