/*
 * Holds references to all the animated bones of one fish model and fills them from a parameter
 * set. Paired bones get mirrored values: their angles are negated on the right side. Chained fins
 * get values spread along the chain. ApplyParameter sets the bones' motion limits and phases, and
 * SetBabyAmount rescales bone transforms for a juvenile look.
 */
using UnityEngine;
using AquariumEngine;

namespace AquariumEngine {
	public class FishBones : MonoBehaviour {
		
		public FEBoneEye leftEyeBone;
		public FEBoneEye rightEyeBone;
		
		public FEBoneLowerJar lowerJarBone;
		public FEBoneUpperJar upperJarBone;
		
		public FEBoneGill leftGillBone;
		public FEBoneGill rightGillBone;
		
		public FEBoneBelly[] bellyBones;
		
		public FEBoneBackFin[] backFinBones;
		public FEBoneAnalFin[] analFinBones;
		public FEBoneTailFin[] tailFinBones;
		
		public FEBonePelvicFin leftPelvicBone;
		public FEBonePelvicFin rightPelvicBone;
		
		public FEBonePectoralFin[] leftPectoralFinBones;
		public FEBonePectoralFin[] rightPectoralFinBones;
		
		public FEBoneSpineRoot spineRootBone;
		
		/// <summary>
		/// Reads the back and anal fin bones' current local z angles as their initial angles.
		/// Calling it again after those bones have moved therefore records the moved angles.
		/// </summary>
		public void ApplyParameter(ref FishBonesParameter parameter) {
			
			upperJarBone.openAngle 	= parameter.maxUpperJawAngle;
			lowerJarBone.openAngle 	= parameter.maxLowerJawAngle;
			
			leftEyeBone.minEyeAngle 	= parameter.minEyeAngle; 
			leftEyeBone.maxEyeAngle 	= parameter.maxEyeAngle; 
			rightEyeBone.minEyeAngle 	= -parameter.minEyeAngle; 
			rightEyeBone.maxEyeAngle 	= -parameter.maxEyeAngle; 
			
			leftGillBone.openAngle 	= parameter.maxGillAngle;
			rightGillBone.openAngle = -parameter.maxGillAngle;
			
			leftPelvicBone.baseXAngle 		= parameter.pelvicFinBaseXAngle;
			leftPelvicBone.softness 		= parameter.pelvicFinSoftness;
			leftPelvicBone.downZDeltaAngle 	= parameter.pelvicFinUpDownDelta;
			leftPelvicBone.initialZAngle    = 0;
			
			rightPelvicBone.baseXAngle 			= -parameter.pelvicFinBaseXAngle;
			rightPelvicBone.softness 			= parameter.pelvicFinSoftness;
			rightPelvicBone.downZDeltaAngle 	= parameter.pelvicFinUpDownDelta;
			rightPelvicBone.initialZAngle       = 0;
			
			int i;
			float ratio;
			for(i = 0; i < bellyBones.Length; i++) {
				// This gives a triangular weight that peaks near the middle of the chain. For four
				// belly bones the weights are 0.6, 1, 0.6 and 0.2.
				ratio = 1 - Mathf.Abs(i +1 - bellyBones.Length * 0.5f) / ((bellyBones.Length+1) * 0.5f);
				bellyBones[i].maxZScale 	= parameter.maxBellyZScale * ratio;
				bellyBones[i].maxYDisplace 	= parameter.maxBellyYDisplace * ratio;
			}
			
			int j;
			float r;
			for(j = 0; j < backFinBones.Length; j++) {
				backFinBones[j].initialZAngle = backFinBones[j].myTransform.localEulerAngles.z;
				// r runs from 0 at the first bone to 1 at the last, blending the start and end
				// deltas linearly along the fin.
				r = j / (backFinBones.Length - 1f);
				backFinBones[j].downZDeltaAngle = r * parameter.backFinUpDownDeltaEnd + (1-r) * parameter.backFinUpDownDeltaStart;
				backFinBones[j].softness = parameter.backFinSoftness;
			}
			
			int k;
			float s;
			for(k = 0; k < analFinBones.Length; k++) {
				analFinBones[k].initialZAngle = analFinBones[k].myTransform.localEulerAngles.z;
				s = k / (analFinBones.Length - 1f);
				analFinBones[k].downZDeltaAngle = s * parameter.analFinUpDownDeltaEnd + (1-s) * parameter.analFinUpDownDeltaStart;
				analFinBones[k].softness = parameter.analFinSoftness;
			}
			
			// Each tail bone is offset by an equal share of the phase range, so the last bone is
			// offset by the whole range. For example, a range of 1 over five bones gives 0, 0.25,
			// 0.5, 0.75 and 1.
			float h = parameter.tailFinInnerMovementPhaseRange / (tailFinBones.Length - 1);
			for(i = 0; i < tailFinBones.Length; i++) {
				tailFinBones[i].maxInnerAngle = parameter.maxTailFinLeftRightInnerAngle;
				tailFinBones[i].phaseOffset = h * i;
			}
			
			
			// The right array is indexed by the left array's length, so it must have at least as
			// many bones. The right side negates the angles but keeps the same phase offsets, so
			// both fins move in step.
			float rate = 1f / (leftPectoralFinBones.Length - 1);
			for(i = 0; i < leftPectoralFinBones.Length; i++) {
				leftPectoralFinBones[i].minAngle = parameter.pectoralMinAngle;
				leftPectoralFinBones[i].rangeAngle = parameter.pectoralRange;
				leftPectoralFinBones[i].phaseOffset = parameter.pectoralSoftness * rate * i;
					
				rightPectoralFinBones[i].minAngle = -parameter.pectoralMinAngle;
				rightPectoralFinBones[i].rangeAngle = -parameter.pectoralRange;
				rightPectoralFinBones[i].phaseOffset = parameter.pectoralSoftness * rate * i;
			}
			
			
			spineRootBone.swimFrequency = parameter.swimFrequency;
			spineRootBone.swimAmplitude = parameter.swimAmplitude;
			spineRootBone.swimWaveLength = parameter.swimWaveLength;
		}
		
		/// <summary>
		/// A babyAmount of 0 leaves unit scale. At 1, the spine x scale is 0.95, the pelvic fin y
		/// scale is 0.5 and the eyes are 1.5 times bigger.
		/// </summary>
		public void SetBabyAmount(float babyAmount) {
			float ny, nz;

			float nx = (1f - babyAmount * 0.05f);
			// The spine spans three quarter-turns of a sine wave, so at babyAmount 1 the y scale
			// goes from 1 at the head, down to 0.9 near the first third, and up to 1.1 at the last
			// bone.
			float delta = 3 * 0.5f * Mathf.PI / (spineRootBone.numOfSpineBones - 1);
			for(int i = 0; i < spineRootBone.numOfSpineBones; i++) {
				ny = 1 - Mathf.Sin(delta * i) * 0.1f * babyAmount;
				spineRootBone.spineBones[i].myTransform.localScale = new Vector3(nx, ny, 1);
			}
			
			ny = (1f - babyAmount * 0.5f);
			leftPelvicBone.myTransform.localScale = new Vector3(nx, ny, 1);
			// The right pelvic bone copies the left scale unchanged. The scale is not mirrored.
			rightPelvicBone.myTransform.localScale = 
								leftPelvicBone.myTransform.localScale;
			
			nx = (1f + babyAmount * 0.5f);
			leftEyeBone.myTransform.localScale = new Vector3(nx, nx, nx);
			rightEyeBone.myTransform.localScale
								= new Vector3(nx, nx, nx);
		}
		
	}
}
