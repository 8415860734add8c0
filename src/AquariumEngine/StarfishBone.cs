/*
 * Physics-driven starfish bone. Each FixedUpdate it raycasts along its own down to pull itself
 * onto the surface, pushes itself back out of the gravel heightfield if it has sunk, then applies
 * a custom downward force. isGrounded, set by those two checks, gates MoveDirection's steering and
 * feeds NeedsToBeTurned. Its Transform, Rigidbody and HingeJoint are fetched once and cached with
 * flags, so a missing component is not looked up again.
 */
using UnityEngine;

namespace AquariumEngine
{
	public class StarfishBone : MonoBehaviour
	{
		protected const int layerMaskRayCast = 512; // unityWater Layer "LevelWater"
		/// <summary>
		/// Both forces are multiplied by mass, so they act as the same acceleration whatever the
		/// bone's mass.
		/// </summary>
		private const float gravity = -2f;
		private const float suckGroundPower = 4f;
		

		private Transform _myTransform;
		private bool _myTransformSet=false;
		public Transform myTransform
		{
			get
			{
				if(!_myTransformSet)
				{
					_myTransform = transform;
					_myTransformSet = true;
				}
				return _myTransform;
			}
		}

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

		private HingeJoint _myHingeJoint;
		private bool _myHingeJointSet=false;
		public HingeJoint myHingeJoint
		{
			get
			{
				if(!_myHingeJointSet)
				{
					_myHingeJoint = GetComponent<HingeJoint>();
					_myHingeJointSet = true;
				}
				return _myHingeJoint;
			}
		}
			
		public float baseAngle;

		[SerializeField]
		private StarfishBoneRoot _root;
		public virtual StarfishBoneRoot root
		{
			get{ return _root; }
			set{ _root = value; }
		}
		protected bool isGrounded = false;
		Vector3 lastForce;

		private float suckGroundDistance = 0.1f;
		/// <summary>
		/// The ray length scales with the prototype's radius, so root must already be assigned when
		/// Start runs.
		/// </summary>
		private void Start()
		{
			// own size
			suckGroundDistance = 0.1f*root.starfish.prototype.radius;
		}

		protected void SuckToGround()
		{
			// A hit on the masked layer within suckGroundDistance pulls the bone further down and
			// marks it grounded; a miss clears the flag.
			if(Physics.Raycast(myTransform.position, -myTransform.up, suckGroundDistance, layerMaskRayCast))
			{
				myRigidbody.AddForce(-myTransform.up * suckGroundPower * myRigidbody.mass);
				isGrounded = true;
			}
			else
			{
				isGrounded = false;
			}
		}

		protected void AddGravity()
		{
			myRigidbody.AddForce(new Vector3(0, gravity*myRigidbody.mass, 0));
		}

		protected void CheckGravel()
		{
			const float dampSpeed = 0.5f;
			const float dampAngularSpeed = 0.5f;

			float height = root.starfish.aquarium.gravel.GetHeightAtPosition(myTransform.position);
			float delta;
			Vector3 newVelocity;
			// When the bone is at or below the gravel, its y velocity becomes a correction
			// proportional to depth and mass, and then all motion is halved; 0.1 below with mass 1
			// gives 0.2, then 0.1.
			if(myRigidbody.position.y<=height)
			{
				// correct movement under ground
                delta = myRigidbody.position.y - height;
				newVelocity = myRigidbody.velocity;
				newVelocity.y = delta*-2f*myRigidbody.mass;
				myRigidbody.velocity = newVelocity * dampSpeed;
				myRigidbody.angularVelocity = myRigidbody.angularVelocity * dampAngularSpeed;
				isGrounded = true;
			}
		}

		public void MoveDirection(float dir)
		{
			if(isGrounded)
			{
				// Keeps half the current velocity and adds maxVelocity along forward, rotated
				// about the bone's up by dir plus baseAngle, so each bone pushes in its own offset
				// direction.
				myRigidbody.velocity = myRigidbody.velocity * .5f + Quaternion.AngleAxis(dir + baseAngle, myTransform.up) * myTransform.forward * root.starfish.maxVelocity;
			}
		}

		protected void FixedUpdate()
		{
			// Order matters here: SuckToGround resets isGrounded and CheckGravel can only set it
			// again.
			SuckToGround();
			// now sets isGrounded implicitly
			CheckGravel();
			AddGravity();
		}

		public bool NeedsToBeTurned()
		{
			// True when the bone is not grounded and its up points more than slightly downward.
			return !isGrounded && myTransform.up.y < -0.1f;
		}

		void OnTriggerStay()
		{
			TriggerAction();
		}

		void OnTriggerEnter()
		{
			TriggerAction();
		}

		private void TriggerAction()
		{
			// Each physics step inside a trigger pushes the bone along its up by 5.
			myRigidbody.AddForce(myTransform.up * 5);
		}

		public virtual void Reset()
		{
			// Clears all motion and tilt but keeps the yaw.
			myRigidbody.velocity = Vector3.zero;
			myRigidbody.angularVelocity = Vector3.zero;
			Vector3 euler = myTransform.localEulerAngles;
			euler.x = 0;
			euler.z = 0;
			myTransform.localEulerAngles = euler;
		}
	}
}
