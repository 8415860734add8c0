/*
 * Spherical collider centred on a Transform: it pushes points found inside its radius back onto
 * the surface and tests whether it lies near a given centre.
 */
using UnityEngine;
using CalbeVio;

namespace VerletPhysics
{
	public class TransformVerletCollider: VerletCollider
	{
		private Transform t;
		private float radius;
		private float radiusQ;

		public TransformVerletCollider(Transform t, float radius)
		{
			this.t = t;
			this.radius = radius;
			radiusQ = radius * radius;
		}
		
		#region VerletCollider
		public bool MoveOutside(ref Vector3 position)
		{
			Vector3 delta = position - t.position;
			float deltaQ = delta.sqrMagnitude;

			if (deltaQ < radiusQ)//inside?
			{
				float dist = Mathf.Sqrt(deltaQ);
				// Example: with radius 2 and a point 1 unit away, the point moves 1 unit outward
				// along the offset and ends exactly on the sphere.
				position += (delta / dist) * (radius - dist);
				return true;
			}

			return false;
		}
		
		public bool IsInRange(Vector3 center, float radiusQ)
		{
			float len = BBHelper.QLengthVector3XZ(center-t.position);
			return len<radiusQ;
		}
		#endregion VerletCollider
	}
}
