/*
 * Opens a gill by yawing it phase times openAngle, which resets any other local rotation.
 */
using UnityEngine;

namespace AquariumEngine
{
	public class FEBoneGill : FEBone
	{
		public float openAngle = 15f;

		public void SetOpen(float phase)
		{
			myTransform.localEulerAngles = new Vector3(0, phase * openAngle, 0);
		}
	}
}
