/*
 * Builds a movement target at an anemone position taken from the aquarium. The fish accepts it
 * only if the aquarium reports it reachable without hitting decoration. The target stops being
 * valid when it is reached, when it is invalidated, or after its expiry time, 20 seconds by
 * default. It reports itself as an ordinary move target.
 */
using UnityEngine;

namespace AquariumEngine
{
	public class AnemoneFishTarget : IFishTarget
	{
		private float _expireTime;
		public static AnemoneFishTarget GetNewAnemoneFishTarget(Fish fish, float expireInSeconds = 20f)
		{
			// Only the first entry of the returned list is used. A null or empty list gives no
			// target.
			var list = fish.aquarium.GetRandomAnemonePosition();
			if (list != null && list.Count > 0)
			{
				AnemoneFishTarget target = new AnemoneFishTarget();
				target.target = list[0];
				target._valid = true;
				target._expireTime = Time.time + expireInSeconds;
				
				// The target is fully set up before this check, but if the check fails it is
				// thrown away and null is returned, so callers must handle null.
				if (Aquarium.CanTargetBeReachedWithoutDecoCollision(fish, target.target, 3f))
				{
					return target;
				}
			}
			return null;
		}
		
		
		private Vector3 target;
		
		public Vector3 direction { get { return Vector3.zero; } }
		
		public Vector3 position { get { return target; } }
		
		public float reachDistance { get { return 1f; } }
		
		private bool _valid;
		/// <summary>
		/// Expiry is checked lazily on each read. Once false, the flag never returns to true.
		/// </summary>
		public bool isValid { get {
				if (_expireTime < Time.time)
				{
					_valid = false;
				}
				return _valid; } }
		
		public void PositionReached()
		{
			Invalidate();
		}
		
		public void Invalidate()
		{
			_valid = false;
		}
		
		public TargetType type { get { return TargetType.DefaultMove; } }
		
		public void DrawGizmo()
		{
			Gizmos.DrawSphere(position, 0.5f);
		}
		
		public void MoveTo(Vector3 target)
		{
		}
	}
}
