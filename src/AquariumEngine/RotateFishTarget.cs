/*
 * Makes a fish turn in place toward a random, mostly horizontal heading and then hold still for a
 * moment. The factory also returns a random swim and rotate speed through out parameters. The
 * target starts in LookAt with a 2-second expiry; on the first arrival it switches to Stay with a
 * new 0.8–1.4 s expiry, and the next arrival ends it.
 */
using UnityEngine;

namespace AquariumEngine {
public class RotateFishTarget : IFishTarget
{

	private float _expireTime;
	private Vector3 _direction;
	private Vector3 _position;
	private bool _valid;
	private TargetType _type;

	public static RotateFishTarget GetNewRotateTarget(Fish fish, out float swimSpeed, out float rotateSpeed)
	{
		RotateFishTarget newTarget = new RotateFishTarget();

        swimSpeed = UnityEngine.Random.Range (0.05f, 0.2f);
		rotateSpeed = UnityEngine.Random.Range (0.6f, 0.8f);

		newTarget._expireTime = Time.time + 2; 
		newTarget._type = TargetType.LookAt;
		// The target point is the fish's own center, so the fish only rotates rather than swimming
		// anywhere.
		newTarget._position = fish.centerPoint.position;

		do 
		{
			newTarget._direction = new Vector3 (Random.Range (-1f, 1f), Random.Range (-0.2f, 0.2f), Random.Range (-1f, 1f));
		} while(Mathf.Abs (newTarget._direction.x) < Mathf.Abs(newTarget._direction.y) && Mathf.Abs(newTarget._direction.z) < Mathf.Abs(newTarget._direction.y));
		newTarget._valid = true;

		return newTarget;

	}

	public Vector3 direction
	{
		get { return _direction; }
	}

	public Vector3 position
	{
		get { return _position; }
	}

	public float reachDistance
	{
		get { 
			return 0.5f;
		}
	}

	public bool isValid
	{
		get { if(_expireTime < Time.time) _valid = false; return _valid; }
	}

	public void PositionReached()
	{
		switch(_type)
		{
		// Starting Stay resets the clock, so the pause length is independent of how long the turn
		// took.
		case TargetType.LookAt:
			_type = TargetType.Stay;
			_expireTime = Time.time + Random.Range (0.8f, 1.4f);
			break;
		default:
			Invalidate();
			break;
		}
	}

	public void Invalidate()
	{
		_valid = false;
	}

	public TargetType type
	{
		get { return _type; }
	}

	public void DrawGizmo()
	{
		Gizmos.color = Color.yellow;
		Gizmos.DrawSphere(_position, 0.5f);
		Gizmos.DrawLine(_position, _position);

		Gizmos.color = Color.green;
		Gizmos.DrawSphere(_position, 0.5f);


	}

	public void MoveTo(Vector3 target)
	{
	}
}
}
