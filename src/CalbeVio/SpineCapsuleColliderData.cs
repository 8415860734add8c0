using System;
using UnityEngine;

namespace CalbeVio
{
	/// <summary>
	/// Unity stores these fields by name, so renaming one loses saved values.
	/// </summary>
	[Serializable]
	public struct SpineCapsuleColliderData
	{
		public float radius; // collider capsule radius
		public float height; // collider capsule height
		public Vector3 center; // collider capsule center

		public int direction;
		public int spineIdx;
	}
}
