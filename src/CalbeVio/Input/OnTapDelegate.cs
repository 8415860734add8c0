/*
 * Tap callback that carries the tap position.
 */
using UnityEngine;

namespace CalbeVio.Input
{
	public delegate void OnTapDelegate(Vector2 position);
}
