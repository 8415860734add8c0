/*
 * Serializable capsule description: a radius and two positions, A and B.
 */
using System;
using UnityEngine;

namespace CalbeVio
{
	[Serializable]
	public struct CapsuleColliderInfo
	{
		public float radius;
		public Vector3 positionA;
		public Vector3 positionB;
	}
}
