/*
 * Holds a fixed position but always reports itself invalid. It gives no direction and has a reach
 * distance of 1000, and its reach, invalidate, gizmo and move calls do nothing. It is created only
 * through GetNewTarget, which sets the position.
 */
using UnityEngine;

namespace AquariumEngine
{
	public class EmptyFishTarget : IFishTarget
	{
		public static EmptyFishTarget GetNewTarget(Vector3 position)
		{
			EmptyFishTarget target = new EmptyFishTarget();
			target._position = position;
			
			return target;
		}
		
		private Vector3 _position;
		
		public Vector3 direction { get { return Vector3.zero; } }
		
		public Vector3 position { get { return _position; } }
		
		
		public float reachDistance { get { return 1000f; } }
		
		public bool isValid { get { return false; } }
		
		public void PositionReached()
		{
		}
		
		public void Invalidate()
		{
		}
		
		public TargetType type { 
			get { 
				return TargetType.DefaultMove; 
			}
		}
		
		public void DrawGizmo()
		{
		}
		
		public void MoveTo(Vector3 target)
		{
		}
	}
}
