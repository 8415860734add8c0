using UnityEngine;

namespace AquariumEngine
{
	/// <summary>
	/// A spot on a decoration where fish nibble; direction points out of the surface.
	/// </summary>
	public class BBNibbleTarget : MonoBehaviour
	{
		public Vector3 position
		{
			get { return transform.position; }
		}

		public Vector3 direction
		{
			get { return transform.forward; }
		}
	}
}
