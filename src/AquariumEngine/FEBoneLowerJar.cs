/*
 * Rotates the bone about local z by openAngle times phase; x and y are reset to zero.
 */
using UnityEngine;

namespace AquariumEngine
{
	public class FEBoneLowerJar : FEBone
	{
		public float openAngle = 0;

        public void SetOpen(float phase)
        {
            myTransform.localEulerAngles = new Vector3(0, 0, openAngle * phase);
        }
	}
}
