/*
 * Collider that keeps Verlet particles out of a starfish's radius: a point above the starfish and
 * inside that radius is either dropped onto the gravel or pushed out to the edge.
 */
using CalbeVio;

using UnityEngine;
using VerletPhysics;

using AquariumEngine;

/// <summary>
/// スターフィッシュ専用。計算量に加えて現状の設計でのもうひとつのデメリットは、X-Z平面にしか対応しないことです…
/// </summary>
public class StarfishVerletCollider : VerletCollider
{
	private Transform t;
	float radiusOutside;
	
	float radiusOutsideQ;
    float radiusOutsideDownForceQ;

    Aquarium aquarium;

    public StarfishVerletCollider(Transform t, float radiusOut, Aquarium aquarium)
	{
		this.t = t;
		radiusOutside = radiusOut;
		
		radiusOutsideQ = radiusOut * radiusOut;

        radiusOutsideDownForceQ = radiusOutsideQ * 0.8f * 0.8f;

        this.aquarium = aquarium;
	}

	/// <summary>
	/// Points inside 80% of the radius keep x and z and take the gravel height. Points in the outer
	/// band are pushed out to exactly the radius; for example, radius 1 and distance 0.9 moves a
	/// point 0.1 outward. length cannot be zero in that band.
	/// </summary>
	public bool MoveOutside(ref Vector3 position)
	{
		if (position.y < t.position.y)
		{
			return false;
		}

		Vector3 delta = position - t.position;
		float distQ = delta.sqrMagnitude;

		if(distQ < radiusOutsideQ)
		{
            if(distQ < radiusOutsideDownForceQ)
            {
                position.y = aquarium.gravel.GetHeightAtPosition(position);
            }
            else
            {
                float length = Mathf.Sqrt(distQ);
                position = position + delta / length * (radiusOutside - length);
            }
            return true;
		}

		return false;
	}

	public bool IsInRange(Vector3 center, float radius)
	{
		return BBHelper.LengthVector3XZ(center - t.position) < radius + radiusOutside;
	}
}
