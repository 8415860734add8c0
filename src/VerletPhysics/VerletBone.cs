using UnityEngine;

namespace VerletPhysics
{
	public struct VerletBone
	{
		public VerletParticle p1;
		public VerletParticle p2;
		public float length;

		/// <summary>
		/// length stores the distance between the two particles when the bone is made.
		/// </summary>
		public static VerletBone GetBone(VerletParticle p1, VerletParticle p2)
		{
			VerletBone vb;
			vb.p1=p1;
			vb.p2=p2;
			vb.length=(p1.pos-p2.pos).magnitude;
			return vb;
		}
	
	}
}
