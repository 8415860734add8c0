/*
 * Swings a pectoral fin in yaw between minAngle and minAngle plus rangeAngle times angleReduce,
 * following (1 + sin) / 2 of phase shifted by twice phaseOffset.
 */
using UnityEngine;

namespace AquariumEngine
{
	public class FEBonePectoralFin : FEBoneFin
	{
		public float minAngle;
		public float rangeAngle;
		public float phaseOffset;

		// angleReduce = z.B. Fisch dreht sich
		public void ApplyAngles(float phase, float angleReduce=1.0f)
		{
			float localAngle = minAngle + (1.0f+Mathf.Sin(phase-(phaseOffset*2))) * .5f * rangeAngle * angleReduce;
			myTransform.localEulerAngles = new Vector3(0,localAngle,0);
		}
	}
}
