/*
 * Guides a fish along a waypoint path taken from the aquarium, one point at a time. The first
 * point is reached as a precise move and later points as look-at moves. Each arrival advances the
 * index and extends the expiry by 10 seconds, and moving past the last point invalidates the
 * target.
 */
using UnityEngine;
using System.Collections.Generic;

namespace AquariumEngine {
public class PathFishTarget : IFishTarget {

	private List<Vector3> pathPoints;
	private int currentPathPoint;
	private float _expireTime;
	private bool _valid;



	public static PathFishTarget GetNewPathTarget(Fish fish, float expireInSeconds = 20f) {
		var path = fish.aquarium.GetRandomPath();
		if (path != null) {
			PathFishTarget newTarget = new PathFishTarget();
			newTarget.pathPoints = path;
			newTarget.currentPathPoint = 0;
			newTarget._valid = true;
			newTarget._expireTime = Time.time + expireInSeconds;

            // Only the first waypoint is checked for decoration collisions.
            if (!Aquarium.CanTargetBeReachedWithoutDecoCollision(fish, newTarget.pathPoints[0], 3f)) return null; // not perfect, but better

			return newTarget;
		}
		return null;

	}


	public Vector3 direction {
		get { return Vector3.zero;}
	}

	public Vector3 position {
		get { return pathPoints [currentPathPoint]; }
	}

	public float reachDistance {
		get {
			return 1f;
		}
	}

	public bool isValid {
		get {
			if (_expireTime < Time.time) _valid = false;
			return _valid;
		}
	}

	/// <summary>
	/// With 3 points, arrivals move the index 0→1→2→3; at 3 it is stepped back to 2 so position
	/// stays in range, and the target ends.
	/// </summary>
	public void PositionReached() {
		currentPathPoint++;
		_expireTime = Time.time + 10f;
		if(currentPathPoint >= pathPoints.Count)
        {
            currentPathPoint--;// act like nothing has happend since this means that only the last
            Invalidate(); 
        }

	}

	public void Invalidate() {
		_valid = false;
	}

	public TargetType type {
		get { return currentPathPoint == 0 ? TargetType.PreciseMove : TargetType.LookAt; }
	}

	public void DrawGizmo() {
		Gizmos.DrawSphere (position, 0.5f);
	}

	public void MoveTo(Vector3 target)
	{
	}
}
}
