/*
 * After Turn, each FixedUpdate pushes the body down with a force that starts at -50 times mass and
 * shrinks by 2% per step until it rises above a tiny negative threshold; before any Turn,
 * turnPower is 0 and nothing is applied.
 */
using UnityEngine;

namespace AquariumEngine
{
	public class StarfishBoneUprighter : MonoBehaviour
	{
		private const float zero = -.0001f;

		private Rigidbody _myRigidbody;
		private bool _myRigidbodySet = false;
		public Rigidbody myRigidbody
		{
			get
			{
				if(!_myRigidbodySet)
				{
					_myRigidbody = GetComponent<Rigidbody>();
					_myRigidbodySet = true;
				}
				return _myRigidbody;
			}
		}
		float turnPower;

		public void Turn()
		{
			turnPower = -50 * myRigidbody.mass;
		}

		void FixedUpdate()
		{
			if(turnPower<zero)
			{
				myRigidbody.AddForce(new Vector3(0, turnPower, 0));
				turnPower*=0.98f;
			}
		}
	}
}
