/*
 * Pan callback with the position, the translation delta and a finished flag.
 */
using UnityEngine;

namespace CalbeVio.Input
{
    public delegate void OnPanDelegate(Vector2 position, Vector2 deltaTranslation, bool finished);
}
