using UnityEngine;

namespace VerletPhysics
{
	/// <summary>
	/// A shape that verlet points are pushed out of.
	/// </summary>
	public interface VerletCollider
	{
		/// <summary>
		/// Moves position out of the shape; true when it was inside.
		/// </summary>
		bool MoveOutside(ref Vector3 position);

		bool IsInRange(Vector3 center, float radius);
	}
}
