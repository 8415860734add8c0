/*
 * Rotates the bone about local z by openAngle times phase; x and y are reset to zero.
 */
using UnityEngine;

namespace AquariumEngine
{
	public class FEBoneUpperJar : FEBone
	{
		public float openAngle;

        public void SetOpen(float phase)
        {
            myTransform.localEulerAngles = new Vector3(0, 0, openAngle * phase);
        }
	}
}
