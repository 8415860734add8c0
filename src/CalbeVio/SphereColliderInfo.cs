/*
 * Serializable sphere description: a radius and a position.
 */
using System;
using UnityEngine;

namespace CalbeVio
{
	[Serializable]
	public struct SphereColliderInfo
	{
		public float radius;
		public Vector3 position;
	}
}
