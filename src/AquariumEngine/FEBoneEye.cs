/*
 * Maps two signed phases to eye rotation: negative phases scale minEyeAngle and positive ones
 * maxEyeAngle, with .x driving yaw from phaseFB and .y driving pitch from phaseUD.
 */
using UnityEngine;

namespace AquariumEngine
{
	public class FEBoneEye : FEBone
	{
		public Vector2 minEyeAngle = new Vector2(0,0);
		public Vector2 maxEyeAngle = new Vector2(0,0);

		public void SetEyePosition(float phaseFB, float phaseUD)
		{
			Vector3 resultingRot = new Vector3();
			
			resultingRot.x = phaseUD < 0 ? minEyeAngle.y*-phaseUD : maxEyeAngle.y*phaseUD;
			resultingRot.y = phaseFB < 0 ? minEyeAngle.x*-phaseFB : maxEyeAngle.x*phaseFB;
			resultingRot.z = 0;
			myTransform.localEulerAngles = resultingRot;
		}
	}
}
