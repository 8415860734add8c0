/*
 * Picks a flee destination for a fish threatened by another creature. It draws up to ten random
 * points in a fixed box. Each point's height is limited the same way as for wandering targets. A
 * point is accepted only if it is reachable without hitting decoration and lies in the half-space
 * along the aggressor's negative right axis, as seen from the fish's position. If no point
 * qualifies, the target stays at the fish's mouth and is valid until it expires after 10 seconds
 * by default.
 */
using System;
using UnityEngine;

namespace AquariumEngine
{
	public class EscapeFishTarget : IFishTarget
	{
		const int targetFindIterations = 10;
		
		private float _expireTime;
		public static EscapeFishTarget GetNewEscapeTarget(Fish fish, Creature aggressor, float expireInSeconds = 10f)
		{
			EscapeFishTarget target = new EscapeFishTarget();
			
			var currentPos = fish.mouthPoint.position;
			target._position = currentPos;
			target._expireTime = Time.time + expireInSeconds;
			target._valid = true;
			
			Vector3 newPos;
			float maxDelta;
			
			{
				for (int i = 0; i < targetFindIterations; i++)
				{
					newPos = _newRandomPos;
					
					maxDelta = Mathf.Max(Mathf.Abs(currentPos.x - newPos.x), Mathf.Abs(currentPos.z - newPos.z));
					maxDelta *= 0.5f;
					newPos.y = Mathf.Clamp(newPos.y, currentPos.y - maxDelta, currentPos.y + maxDelta);
					
					// The accepted side comes from the aggressor's orientation, not from the line
					// between the two creatures. The dot product must be strictly positive, so a
					// point exactly at 90 degrees is rejected.
					var moveDir = -aggressor.myTransform.right;
					
					if (Aquarium.CanTargetBeReachedWithoutDecoCollision(fish, newPos, 3f) && Vector3.Dot(moveDir, newPos- fish.myTransform.position) > 0)
					{
						target._position = newPos;
						target._expireTime = Time.time + expireInSeconds;
						
						return target;
					}
				}
			}
			return target;
		}
		
		/// <summary>
		/// This draws a new point on every read, with x in 0..55, y in 5..22 and z in 3..22. These
		/// bounds are fixed here rather than taken from the aquarium.
		/// </summary>
		private static Vector3 _newRandomPos{
			get {
				return new Vector3 (
					UnityEngine.Random.Range(0f, 55f),
					UnityEngine.Random.Range(5f, 22f),
					UnityEngine.Random.Range(3f, 22f));
			}
		}
		
		private Vector3 _position;
		
		public Vector3 direction { get { return Vector3.zero; } }
		
		public Vector3 position { get { return _position; } }

		public float reachDistance { get { return 1f; } }
		
		private bool _valid;
		public bool isValid { 
			get {
				if (_expireTime < Time.time)
				{
					_valid = false;
				}
				return _valid; 
			}
		}
		
		public void PositionReached()
		{
			Invalidate();
		}
		
		public void Invalidate()
		{
			_valid = false;
		}
		
		public TargetType type { 
			get { 
				return TargetType.Escape; 
			}
		}
		
		public void DrawGizmo()
		{
			Gizmos.DrawSphere(position, 0.5f);
		}
		
		public void MoveTo(Vector3 target)
		{
		}
	}
}
