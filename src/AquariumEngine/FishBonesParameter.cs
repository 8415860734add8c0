/*
 * Serializable set of tuning values for animating a fish's bones: eye angle ranges as Vector2
 * pairs, jaw, gill and belly limits, movement deltas and softness for the back, anal, pelvic and
 * pectoral fins, tail fin phase and angle, swim frequency, amplitude and wavelength, and two
 * Vector2 offsets. Because it is a struct, assigning it copies every field, so changing a copy
 * leaves the original unchanged.
 */
using System;
using UnityEngine;

namespace AquariumEngine
{
	[Serializable]
	public struct FishBonesParameter
	{
		public Vector2 minEyeAngle;
		public Vector2 maxEyeAngle;

		public float maxUpperJawAngle;
		public float maxLowerJawAngle;

		public float maxGillAngle;

		public float maxBellyZScale;
		public float maxBellyYDisplace;

		public float backFinUpDownDeltaStart;
		public float backFinUpDownDeltaEnd;
		public float backFinSoftness;

		public float analFinUpDownDeltaStart;
		public float analFinUpDownDeltaEnd;
		public float analFinSoftness;
		
		public float tailFinInnerMovementPhaseRange;
		public float maxTailFinLeftRightInnerAngle;

		public float pelvicFinUpDownDelta;
		public float pelvicFinSoftness;
		public float pelvicFinBaseXAngle;
		
		public float pectoralMinAngle;
		public float pectoralRange;
		public float pectoralSoftness;
		
		public float swimFrequency;
		public float swimAmplitude;
		public float swimWaveLength;

		public Vector2 upperJarOffset;
		public Vector2 lowerJarOffset;
	}
}
