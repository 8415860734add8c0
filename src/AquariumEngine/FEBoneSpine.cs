/*
 * Spine segment holding its cumulative distance from the root and the fin angle computed for it
 * each step.
 */
using UnityEngine;
namespace AquariumEngine
{
	public class FEBoneSpine : FEBone
	{
		public float distFromRoot = 0;
		public float finAngle = 0;
	}
}
