/*
 * Central bone of a starfish: it holds the arms and the uprighter, lazily finds the Starfish
 * component on its own GameObject, returns itself as root, and its Reset zeroes the whole rotation
 * rather than only the tilt.
 */
using UnityEngine;

namespace AquariumEngine
{
	public class StarfishBoneRoot : StarfishBone
	{
		public StarfishArm[] arms;
		public StarfishBoneUprighter uprighter;

		protected Starfish _starfish;
		protected bool _starfishSet = false;
		public Starfish starfish
		{
			get
			{
				if(!_starfishSet)
				{
					_starfish = gameObject.GetComponent<Starfish>();
					_starfishSet = true;
				}
				return _starfish;
			}
		}
		public override StarfishBoneRoot root
		{
			get
			{
				return this;
			}
		}

		public override void Reset ()
		{
			myRigidbody.velocity = Vector3.zero;
			myRigidbody.angularVelocity = Vector3.zero;
			myTransform.localEulerAngles = Vector3.zero;
		}
	}
}
