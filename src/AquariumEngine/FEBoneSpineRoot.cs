/*
 * Builds and animates a fish spine. CreateSpine replaces any existing chain with numOfSpineBones
 * nested bones spaced along local x and records each bone's cumulative distance. Calculate then
 * turns swim time, frequency, amplitude, wavelength and a clamped bendPhase into a yaw per bone
 * and a finAngle that the fin bones read. Capsule colliders are attached to chosen spine bones
 * once and removed on request, so the spine has to exist first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using CalbeVio;

namespace AquariumEngine
{
	public class FEBoneSpineRoot : FEBoneSpine
	{
		/// <summary>
		/// Yaw changes at or below this many degrees are not written to the transform.
		/// </summary>
		const float _stopCalcDeltaAngle = 0.01f;
		
		public Transform centerBone;
		public SpineCapsuleColliderData[] preciseColliderData;
		
		public FEBoneSpine[] spineBones
		{
			get{ return _spineBones; }
			private set{ _spineBones = value; }
		}
		
		[SerializeField]
		FEBoneSpine[] _spineBones = null;
		
		List<Collider> createdPreciseColliders;
		
		public void CreatePreciseColliders()
		{
			// The null list guards against duplicates: repeated calls add nothing until
			// DestroyPreciseColliders sets it back to null.
			if(createdPreciseColliders==null)
			{
				createdPreciseColliders = new List<Collider>();
				for(int i=0; i<preciseColliderData.Length; i++)
				{
					// spineIdx must be a valid index into spineBones, so CreateSpine has to run
					// before this.
					Transform colliderParent = spineBones[preciseColliderData[i].spineIdx].myTransform;
					CapsuleCollider newCollider = colliderParent.gameObject.AddComponent<CapsuleCollider>();
					newCollider.radius = preciseColliderData[i].radius;
					newCollider.center = preciseColliderData[i].center;
					newCollider.height = preciseColliderData[i].height;
					newCollider.direction = preciseColliderData[i].direction;
					newCollider.sharedMaterial = GameManager.Instance.FishPhysMaterial;
					createdPreciseColliders.Add(newCollider);
				}	
			}
		}
		
		public void DestroyPreciseColliders()
		{
			if(createdPreciseColliders!=null)
			{
				for(int i=createdPreciseColliders.Count-1; i>=0; i--)
					DestroyImmediate(createdPreciseColliders[i]);
				createdPreciseColliders.Clear();
				createdPreciseColliders = null;
			}
		}
		
		public void CreateSpine(float[] spineDistances = null)
		{
			if(spineBones!=null)
			{
				// Walking backwards destroys the deepest bone first, so each GameObject reached is
				// one whose parent has not yet been destroyed; empty entries are skipped.
				for(int i=spineBones.Length-1; i>=0; i--)
				{
					if(spineBones[i]==null)continue;
					DestroyImmediate(spineBones[i].gameObject);
					spineBones[i]=null;
				}
				spineBones = null;
			}
			
			if(spineDistances == null)
			{
				// Default spacing for eight bones: a longer first gap followed by equal gaps.
				spineDistances = new float[this.numOfSpineBones];
				spineDistances[0] = 2f;
				spineDistances[1] = 1.1428572f;
				spineDistances[2] = 1.1428572f;
				spineDistances[3] = 1.1428572f;
				spineDistances[4] = 1.1428572f;
				spineDistances[5] = 1.1428572f;
				spineDistances[6] = 1.1428572f;
				spineDistances[7] = 1.1428572f;
			}
			
			float sumDist = 0;
			
			spineBones = new FEBoneSpine[numOfSpineBones];
			for(int i=0; i<numOfSpineBones;i++)
			{
				GameObject newGO = new GameObject("SpineBone"+i);
				FEBoneSpine feSpine = newGO.AddComponent<FEBoneSpine>();
				spineBones[i] = feSpine;
				// Each bone is a child of the previous one, so the x offsets chain into a line and
				// yawing one bone carries every bone after it.
				feSpine.myTransform.parent = (i==0?myTransform:spineBones[i-1].myTransform);
				feSpine.myTransform.localScale = Vector3.one;
				feSpine.myTransform.localEulerAngles = Vector3.zero;
				feSpine.myTransform.localPosition = new Vector3(spineDistances[i], 0, 0);
				sumDist+=spineDistances[i];
				// A running sum of the gaps; with the defaults the first two bones get 2 and
				// 3.1428572.
				feSpine.distFromRoot = sumDist;
			}
		}
		
		public int numOfSpineBones = 8;
		public float spineLength = 2;
		public float swimTime = 0;
		public float swimFrequency = 2;
		public float swimAmplitude = 1;
		public float swimWaveLength = 15;
		public float bendPhase = 0;
		
		public void Calculate(float swimSpeed, float rotateSpeed)
		{
			bendPhase = Mathf.Clamp(bendPhase, -1, 1);
			Vector3 eulAng;
			float yAngle;
			
			const float PI2 = (float)Math.PI * 2; // once calculate instead over and over again
			
			// swimReduce turns the wavelength into radians per unit, and swimMoveReduce grows with
			// swimTime, which shifts the sine along the spine over time.
			float swimReduce = PI2/swimWaveLength;
			float swimMoveReduce = swimFrequency * swimTime;
			
			for(int i=0; i<numOfSpineBones; i++)
			{
				// adjust values
				float distFromRootReal = spineBones[i].distFromRoot / spineLength;
				// calculate the amplitude at this position of the spine
				float localAmplitude = distFromRootReal*swimAmplitude;
				// calculate the position on the y to get a smooth wave movement						
				float yMove = localAmplitude * (float)Math.Sin(swimReduce * (distFromRootReal*10 - swimMoveReduce));
				
				eulAng = spineBones[i].myTransform.localEulerAngles;
				
				// Atan turns the lateral offset into a yaw angle in degrees; for example, a yMove
				// of 1 gives 45°.
				float waveAngle = (float)Math.Atan (yMove) * Mathf.Rad2Deg; // angle of this particular part of the spine
				// Bend grows along the spine through Asin but is tapered by (1 -
				// distFromRootReal); for example, 0.5 with bendPhase 1 gives asin(0.5) = 30°,
				// times 0.5 times 1.3, which is 19.5°.
				float bendAngle = (float)Math.Asin (Mathf.Clamp(distFromRootReal * bendPhase, -1f, 1f)) * Mathf.Rad2Deg * (1 - distFromRootReal) * 1.3f;
							
				// When wave and bend disagree, the wave is damped by 1 - |bendPhase|, so at full
				// bend only the bend is left.
				if ((waveAngle * bendAngle) < 0) // gebogen in anderer richtung als Schwingung
					yAngle = waveAngle * (1 - Mathf.Abs(bendPhase)) + bendAngle;
				else
					yAngle = waveAngle + bendAngle; // gebogen in die gleiche richtung wie Schwingung	
				
				// The first two bones get one third and two thirds of their yaw, which eases the
				// wave in at the root.
				if(i<2)
				{
					float pos = (i+1)/3.0f;
					yAngle*=pos;
				}
				
				// Wave and bend are weighted by swim and rotate speed, then capped at ±75°; for
				// example, a waveAngle of 5 at swimSpeed 1 with no rotation gives 40.
				spineBones[i].finAngle = Mathf.Clamp(waveAngle * 8 * swimSpeed + bendAngle * 8 * rotateSpeed, -75, 75);
				
				if(Mathf.Abs(yAngle-eulAng.y) > _stopCalcDeltaAngle){
					eulAng.y = yAngle;
					spineBones[i].myTransform.localEulerAngles = eulAng;	
				}
			}
			
			eulAng = myTransform.localEulerAngles;
			// The root yaws by three times the first spine bone's yaw, read back after the loop
			// has written it.
			yAngle = spineBones[0].myTransform.localEulerAngles.y * 3;
			if(Mathf.Abs(yAngle-eulAng.y)>_stopCalcDeltaAngle){
				eulAng.y = yAngle;
				myTransform.localEulerAngles = eulAng;
			}
		}
	}
}
