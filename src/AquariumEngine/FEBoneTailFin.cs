/*
 * Sets the tail fin's yaw to a phase-shifted sine flutter plus the spine segment's full finAngle,
 * keeping x and z.
 */
using UnityEngine;

namespace AquariumEngine
{
	public class FEBoneTailFin : FEBoneFin
	{
		public float phaseOffset = 0;
		public float maxInnerAngle = 0;

		public void ApplyInnerMovement(float phase)
		{
			Vector3 locRot = myTransform.localEulerAngles;
			locRot.y = Mathf.Sin(phase + phaseOffset) * maxInnerAngle + spineParent.finAngle;				
			myTransform.localEulerAngles = locRot;
		}
	}
}
