/*
 * Makes a fish follow another fish chosen by the aquarium, keeping a random offset within ±3 units
 * on each axis. Each time the offset point is reached, a new offset is drawn, so the follower
 * keeps drifting around the leader until the target expires after 20 seconds by default.
 */
using UnityEngine;

namespace AquariumEngine {
public class SchoolFishTarget : IFishTarget {

    private Vector3 _offset;
    private Fish _fishMe;
	private Fish _fishTarget;
	private float _expireTime;
	private Vector3 _position;
	private bool _valid;




	public static SchoolFishTarget GetNewSchoolTarget(Fish fish, float expireInSeconds = 20f) {
		SchoolFishTarget newTarget = new SchoolFishTarget();
		newTarget._fishTarget = fish.aquarium.GetSchoolTarget(fish);
		if (newTarget._fishTarget == null)
			return null;

		newTarget._expireTime = Time.time + expireInSeconds;
		newTarget._valid = true;
        newTarget._fishMe = fish;
        newTarget._offset = new Vector3(UnityEngine.Random.Range(-3f, 3f), UnityEngine.Random.Range(-3f, 3f), UnityEngine.Random.Range(-3f, 3f));

        return newTarget;

	}


	public Vector3 direction {
		get { return Vector3.zero;}
	}

	public Vector3 position {
		get {
                // When the followed fish is null, the follower's own mouth becomes the target and
                // reachDistance turns huge, so the position counts as reached at once.
                if (_fishTarget == null) return _fishMe.mouthPoint.position;
                 
                var pos = _fishTarget.centerPoint.position + _offset;
                // The vertical offset is limited to a quarter of the horizontal distance; at 8
                // units apart, the target stays within ±2 units of the follower's own height,
                // which avoids steep climbs or dives.
                var maxDistance = Vector2.Distance(new Vector2(pos.x, pos.z), new Vector2(_fishMe.centerPoint.position.x, _fishMe.centerPoint.position.z));
                pos.y = Mathf.Clamp(pos.y, _fishMe.centerPoint.position.y - maxDistance * 0.25f, _fishMe.centerPoint.position.y + maxDistance * 0.25f);

                return pos;
            }
	}

	public float reachDistance {
		get {
				return _fishTarget == null ? float.MaxValue : 1f;
			}
	}

	public bool isValid {
		get {
			if (_expireTime < Time.time) _valid = false;
			return _valid;
		}
	}

	/// <summary>
	/// Drawing a new offset on each arrival keeps the follower moving instead of settling at one
	/// spot.
	/// </summary>
	public void PositionReached() {
            _offset = new Vector3(UnityEngine.Random.Range(-3f, 3f), UnityEngine.Random.Range(-3f, 3f), UnityEngine.Random.Range(-3f, 3f));
        }

	public void Invalidate() {
		_valid = false;
	}

	public TargetType type {
		get { return TargetType.School; }
	}

	public void DrawGizmo() {
		Gizmos.DrawSphere (position, 0.5f);
	}

	public void MoveTo(Vector3 target)
	{
	}
}}
