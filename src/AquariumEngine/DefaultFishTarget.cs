/*
 * Picks a random wandering destination for a fish. It tries up to ten candidates from the aquarium
 * and keeps the first one the fish can reach without hitting decoration. The vertical change of
 * each candidate is limited so the fish does not climb or dive steeply. If every try fails, the
 * target sits at the fish's current mouth position, but it is still valid until it expires or is
 * reached.
 */
using UnityEngine;

namespace AquariumEngine
{
	public class DefaultFishTarget : IFishTarget
	{
		const int targetFindIterations = 10;
		
		private float _expireTime;
		public static DefaultFishTarget GetNewRandomTarget(Fish fish, float expireInSeconds = 10f, float distFromSurface = 2f)
		{
			DefaultFishTarget target = new DefaultFishTarget();
			
			// The mouth position is the starting point and also the fallback. A fallback target is
			// effectively reached at once.
			var currentPos = fish.mouthPoint.position;
			target._position = currentPos;
			target._expireTime = Time.time + expireInSeconds;
			target._valid = true;
			
			Vector3 newPos;
			float maxDelta;
			// Only free swimmers pass 10 as the last argument to GetRandomPosition; every other
			// type passes 0.
			float freeSwimmerZ = (fish.prototype.fishType == SwimType.FreeSwimmer) ? 10f : 0f;
			
			if(fish.prototype.fishType == SwimType.Ground) {
				// Ground swimmers use the full tank height as the surface distance.
				distFromSurface = Aquarium.dimension.y;
			}
			
			for (int i = 0; i < targetFindIterations; i++)
			{
				newPos = fish.aquarium.GetRandomPosition(true, 1.5f, distFromSurface, freeSwimmerZ);
				
				// The vertical range is half the larger of the x and z offsets. For example, from
				// (0,5,0) toward (8,12,2), maxDelta is max(8,2)*0.5 = 4, so y is clamped to 1..9
				// and becomes 9.
				maxDelta = Mathf.Max(Mathf.Abs(currentPos.x - newPos.x), Mathf.Abs(currentPos.z - newPos.z));
				maxDelta *= 0.5f;
				newPos.y = Mathf.Clamp(newPos.y, currentPos.y - maxDelta, currentPos.y + maxDelta);
				
				if (Aquarium.CanTargetBeReachedWithoutDecoCollision(fish, newPos, 3f))
				{
					target._position = newPos;
					target._expireTime = Time.time + expireInSeconds;
					return target;
				}
			}
			return target;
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
				return TargetType.DefaultMove; 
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
