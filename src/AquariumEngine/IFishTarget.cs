/*
 * Something a fish can head for: it exposes position, direction, TargetType, validity and reach
 * distance, plus methods for arrival, invalidation, gizmo drawing and moving the target.
 */
using UnityEngine;

namespace AquariumEngine
{
	public interface IFishTarget
	{
		Vector3 position
		{
			get;
		}

		Vector3 direction
		{
			get;
		}

		TargetType type
		{
			get;
		}

		bool isValid
		{
			get;
		}
		
		float reachDistance
		{
			get;
		}

		void PositionReached();

		void Invalidate();

		void DrawGizmo();

		void MoveTo(Vector3 target);
	}
}
