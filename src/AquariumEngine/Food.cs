/*
 * A pooled food pellet that fish can target. CreateCached parks it inactive, Place drops it at a
 * point, and FixedUpdate sinks it until it rests on the gravel, after which it lasts one more
 * second; otherwise it expires 30 seconds after placement. Expiry, any collision or a fish
 * reaching it clears isValid, whose setter removes it from the aquarium and deactivates the
 * object.
 */
using System;
using UnityEngine;

namespace AquariumEngine {
    public class Food : MonoBehaviour, IFishTarget {
        private const float maxLifetime = 30f;

        private Aquarium _aquarium;
        private Transform _myTransform;
        /// <summary>
        /// The flags make each lazy getter look up its value only once, even when GetComponent
        /// finds nothing.
        /// </summary>
        private bool _myTransformSet;
        private Rigidbody _myRigidBody;
        private bool _myRigidBodySet;

        private float _expireTime;
        private bool _valid;

        public Aquarium aquarium { get { return _aquarium; } set { _aquarium = value; } }
        public Transform myTransform { get { if (!_myTransformSet) { _myTransform = transform; _myTransformSet = true; } return _myTransform; } }
        public Rigidbody myRigidBody { get { if (!_myRigidBodySet) { _myRigidBody = GetComponent<Rigidbody>(); _myRigidBodySet = true; } return _myRigidBody; } }
        public FoodType foodType { get; set; }
        public float foodSaturationValue { get; set; }
        public int chaseCount { get; private set; }

        public void AddChaser() {
            chaseCount++;
        }

        public void CreateCached(Aquarium aquarium) {
            // Setting _valid true first makes the next assignment a real change, so the setter
            // runs and deactivates the object. Because aquarium is assigned afterwards, a first
            // call does not reach RemoveFood.
            _valid = true;
            isValid = false;
            this.aquarium = aquarium;
            gameObject.SetActive(false);
        }

        public void Place(Vector3 position) {
            chaseCount = 0;
            myRigidBody.isKinematic = false;

            _expireTime = Time.time + maxLifetime;
            myTransform.position = position;
            myTransform.rotation = Quaternion.Euler(0, 0, UnityEngine.Random.Range(0f, 360f));
            myRigidBody.angularVelocity = new Vector3(0, 0, UnityEngine.Random.value);
            isValid = true;
        }

        void FixedUpdate() {
            if (_expireTime < Time.time) {
                isValid = false;
            }

            if (isValid && !myRigidBody.isKinematic) {
                var pos = myTransform.position;
                float floorHeight = aquarium.gravel.GetHeightAtPosition(pos);
                // On touching the floor, the pellet is snapped to the floor height, frozen by
                // going kinematic, and given one more second before it expires.
                if (pos.y <= floorHeight) {
                    pos.y = floorHeight;
                    myTransform.position = pos;
                    myRigidBody.velocity = Vector3.zero;
                    myRigidBody.angularVelocity = Vector3.zero;
                    myRigidBody.isKinematic = true;
                    _expireTime = Time.time + 1f;
                } else {
                    var vel = myRigidBody.velocity;
                    // Vertical velocity is forced to -1 each step for a steady sink, and a random
                    // push of up to 0.04 on x and z makes the pellet drift.
                    vel.y = -1;
                    myRigidBody.velocity = vel;
                    myRigidBody.AddForce(new Vector3(UnityEngine.Random.Range(-0.04f, 0.04f), 0, UnityEngine.Random.Range(-0.04f, 0.04f)));
                }
            }
        }

        #region IFishTarget
        public Vector3 direction { get { return Vector3.zero; } }
        public Vector3 position { get { return myTransform.position; } }
        public float reachDistance { get { return 0.1f; } }
        public bool isValid {
            get {
                return _valid;
            }
            private set {
                // Work happens only on an actual change, so repeated invalidation calls RemoveFood
                // once.
                if (_valid != value) {
                    _valid = value;
                    if (!_valid && aquarium != null) {
                        aquarium.RemoveFood(this);
                    }
                    gameObject.SetActive(_valid);
                }
            }
        }


        public void PositionReached() {
            if (isValid) {
                Invalidate();
            }
        }

        public void Invalidate() {
            isValid = false;
        }

        public TargetType type { get { return TargetType.Food; } }
        public void DrawGizmo() { }

        #endregion

        public void MoveTo(Vector3 target) {
            if (!myRigidBody.isKinematic) {
                var offset = target - myTransform.position;
                var dist = offset.magnitude;
                // The fraction moves the pellet 10 units per second without passing the target.
                // With deltaTime 0.02 and distance 2 the fraction is 0.1, a 0.2-unit step; a step
                // that would overshoot clamps to 1. Resting pellets are not moved.
                myTransform.position += Mathf.Min(Time.deltaTime * 10f / dist, 1) * offset;
            }
        }

        private void OnCollisionEnter(Collision collision) {
            if (isValid) {
                Invalidate();
            }
        }
    }
}
