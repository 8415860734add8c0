/*
 * Callback that takes the Texture2D produced once a texture is finished.
 */
using UnityEngine;

namespace AquariumEngine
{
	public delegate void TexFinishedHandler(Texture2D tex);
}
