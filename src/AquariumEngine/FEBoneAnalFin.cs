/*
 * Poses an anal fin: x is a phase-shifted sine flutter minus the spine segment's finAngle times
 * softness, and z tilts from initialZAngle by upDownPhase.
 */
using UnityEngine;

namespace AquariumEngine
{
	public class FEBoneAnalFin : FEBoneFin
	{
		public float phaseOffset = 0;
		public float maxInnerAngle = 0;

		public void ApplyAngles(float upDownPhase, float innerPhase)
		{
			Vector3 locRot = myTransform.localEulerAngles;
			locRot.x = Mathf.Sin(innerPhase + phaseOffset) * maxInnerAngle - spineParent.finAngle * softness;				
			locRot.z = initialZAngle + upDownPhase * downZDeltaAngle;
			myTransform.localEulerAngles = locRot;
		}
	}
}
