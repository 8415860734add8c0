/*
 * Makes a fish chase another creature, which the aquarium picks and stores only as an index. The
 * target's position follows that creature each time it is read. Reaching it makes the creature
 * flee from the chasing fish. The target lapses after 5 seconds by default, or as soon as the
 * index no longer resolves to a creature.
 */
using UnityEngine;

namespace AquariumEngine
{
	public class AttackFishTarget : IFishTarget
	{
		public static AttackFishTarget GetNewAttackTarget(Fish fish, float expireInSeconds = 5f)
		{
			// A negative index means the aquarium found nothing to attack, and the method returns
			// null.
			int targetIdx = fish.aquarium.GetAttackTargetIdx(fish);
			if (targetIdx >= 0)
			{
				AttackFishTarget target = new AttackFishTarget();
				target._expireTime = Time.time + expireInSeconds;
				target._valid = true;
				target._targetIdx = targetIdx;
				target._aquarium = fish.aquarium;
				target._fish = fish;
				return target;
			}
			return null;
		}
		
		
		
		private int _targetIdx;
		private float _expireTime;
		
		private Aquarium _aquarium;
		private Fish _fish;
		
		private Vector3 _position;
		
		public Vector3 direction { get { return Vector3.zero; } }
		
		/// <summary>
		/// The creature is looked up again on every read, so the target tracks a moving prey. When
		/// the lookup fails, the last known position is still returned, or the zero vector if it
		/// never resolved, and the target becomes invalid.
		/// </summary>
		public Vector3 position { get { 
				Creature c = _aquarium.getCreatureAt(_targetIdx);
				if (c != null)
				{
					_position = c.centerPoint.position;
				}
				else
				{
					Invalidate();
				}
				return _position; }}
		
		
		/// <summary>
		/// This is wider than the 1-unit reach of the other targets, so the attack counts as
		/// reached about 3 units from the prey.
		/// </summary>
		public float reachDistance { get { return 3f; } }
		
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
			// As in the position getter, a creature gone by now invalidates the target.
			Creature c = _aquarium.getCreatureAt(_targetIdx);
			if (c != null)
			{
				// The attacking fish is passed as the aggressor, so the prey flees relative to it.
				// The target itself stays valid until it expires.
				c.TriggerEscape(_fish);
			}
			else
			{
				Invalidate();
			}
		}
		
		public void Invalidate()
		{
			_valid = false;
		}
		
		public TargetType type { 
			get { 
				return TargetType.School; 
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
