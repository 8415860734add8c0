/*
 * A crawling starfish creature built from a prototype object. The factory clones the prototype,
 * swaps its prototype component for a Starfish component, and copies the shadow projector and
 * material across. Each physics step checks whether it is stuck, then moves by easing toward a
 * randomly chosen heading while the arms sway in staggered phases, then rights itself if the bone
 * root asks for it. It ignores escape triggers and registers a Verlet collider on request.
 */
using UnityEngine;

using AquariumEngine;

namespace AquariumEngine {
	public class Starfish : Creature {
		
		public StarfishPrototype prototype { 
			get {
				return (StarfishPrototype)_prototype; 
			}
		}
		
		public Projector shadowProjector { get; private set; }
		public static Starfish GetStarfish(CreaturePersister persistData) 
		{
			// Returns null when the id is unknown or the prototype is not a starfish prototype.
			CreaturePrototype prototype = GameManager.Instance.GetCreaturePrototypeById(persistData.protUniqueId);
			if (prototype != null && prototype is StarfishPrototype)
			{
				Starfish starfish = GetStarfish((StarfishPrototype)prototype);
				
				return starfish;
			}
			return null;
		}
		public static Starfish GetStarfish(StarfishPrototype prototype) {
			
			// Premium prototypes give null in the non-premium version.
			if(!GameManager.Instance.isPremiumVersion && prototype.isPremium) {
				return null;
			}
			
			// create clone of the creature model, such that we don't alter the original instance, which is
			// used as the prototype
			GameObject go = (GameObject)Object.Instantiate(prototype.gameObject);
			
			// get the new instance of the old prototype alongside with the colors, etc.
			StarfishPrototype oldPrototype = go.GetComponent<StarfishPrototype>();
			
			// replace the StarfishPrototype script with the Starfish Script and assign data from putative 
			// old prototype instance
			Starfish newInstance = go.AddComponent<Starfish>();
			
			// The projector is read from the clone's prototype component before that component is
			// destroyed below.
			newInstance.shadowProjector = oldPrototype.shadowProjector;
			newInstance.shadowProjector.enabled = GameManager.Instance.shadowEnabled;
			
			
			
			newInstance.material = newInstance.myRenderer.sharedMaterial;
			
			// destroy old prototype 
			Object.DestroyImmediate(oldPrototype);
			
			// just as legacy code we also set the creature prototype, in case someone needs this information
			newInstance._prototype = prototype;
			
			return newInstance;
			
		}
		
		// instance fields
		protected StarfishBoneRoot _boneRoot;
		/// <summary>
		/// The flag, rather than a null check, marks the lookup as done, so a missing
		/// StarfishBoneRoot is looked up only once.
		/// </summary>
		public StarfishBoneRoot boneRoot {
			get {
				if(!_boneRootSet) {
					this._boneRoot = GetComponent<StarfishBoneRoot>();
					this._boneRootSet = true;
				}
				return this._boneRoot;
			}
		}
		protected bool _boneRootSet = false;
		private float nextDirChange = 0;
		private float targetDir = 0;
		private float currentDir = 0;
		
		public float maxVelocity { get; private set; }
		
		private float innerMovePhase = 0;
		private float nextStuckCheck = 2f;
		private Vector3 lastStuckPosition = Vector3.zero;
		
		/// <summary>
		/// This is compared against squared distance, so a starfish counts as stuck if it moved
		/// less than about 0.14 units in a check interval.
		/// </summary>
		private const float stuckDistQ = 0.02f, armOffsetDegree = 72f;
		
		private void Move() {
			// Every 20 to 60 seconds, or sooner when CheckStuck zeroes the timer, the starfish
			// picks a new heading and speed.
			nextDirChange -= Time.deltaTime;
			if(nextDirChange < 0) {
				nextDirChange = Random.Range(20f, 60f);
				targetDir = Random.Range(0f, 360f);
				maxVelocity = Random.Range(0.1f, 0.2f) * prototype.speedMult;
			}
			// The heading moves 5% of the way to the target each step. From 0 toward 100 it goes
			// to 5, then 9.75. It blends linearly in degrees, so it does not wrap at 360.
			currentDir = currentDir * 0.95f + targetDir * 0.05f;
			
			// The sway speed scales with the current velocity. The phase wraps to stay within
			// 0..2π.
			innerMovePhase += Time.deltaTime * maxVelocity * 5f;
			if(innerMovePhase > Mathf.PI * 2) {
				innerMovePhase -= Mathf.PI * 2;
			}
			
			for(int i = 0; i < boneRoot.arms.Length; i++) {
				boneRoot.arms[i].MoveDirection(currentDir);
				// Each arm is offset 72 degrees in phase from the previous one, and the sway
				// amplitude is 20.
				boneRoot.arms[i].SideMove(Mathf.Sin(innerMovePhase + i * armOffsetDegree * Mathf.Deg2Rad) * 20f);
			}
		}
		
		
		/// <summary>
		/// This samples the rigidbody position every 2 seconds, and the first check runs 2 seconds
		/// after creation.
		/// </summary>
		private void CheckStuck() {
			nextStuckCheck -= Time.deltaTime;
			if(nextStuckCheck <= 0) {
				nextStuckCheck = 2;
				
				Vector3 tmpPos = myRigidbody.position;
				if((tmpPos - lastStuckPosition).sqrMagnitude < stuckDistQ) {
					// Zeroing the timer makes the next Move call choose a new heading and speed.
					nextDirChange = 0;
				}
				lastStuckPosition = tmpPos;
			}
		}
		
		void FixedUpdate () {
			if(GameManager.Instance.rendererPaused) {
				return;
			}
			
			// The stuck check runs before Move so a forced heading change takes effect in the same
			// step.
			CheckStuck();

			
			Move();
			
			if(boneRoot.NeedsToBeTurned()) {
				boneRoot.uprighter.Turn();
			}
		}
		// creature part (-> interface)
		
		void Start() {
			// The rigidbody and transform are both set so physics and rendering start at the same
			// point.
			Vector3 startPos = aquarium.GetRandomStarfishPosition(this);
			myRigidbody.position = startPos;
			myTransform.position = startPos;
		}
		
		public Material material { get; private set; }
		void Update() {
			GameManager.Instance.UpdateCausticMaterial(material);
		}
		
		public void Replace() {
			// Bones are reset before moving so the old pose does not carry over to the new spot.
			Reset();
			Vector3 newPos = aquarium.GetRandomStarfishPosition(this);
			myRigidbody.position = newPos;
			myTransform.position = newPos;
		}
		
		private void Reset() {
			foreach(StarfishArm arm in boneRoot.arms) {
				foreach(StarfishBone bone in arm.bones) {
					bone.Reset();
				}
			}
			boneRoot.Reset();
		}

		/// <summary>
		/// Starfish do not react to aggressors.
		/// </summary>
		public override void TriggerEscape(Creature aggressor) {
		}
		
		public override void SetCamFollowingMe(bool following) {
			if(following) {
				myRenderer.gameObject.layer = 0; //Default
			} else {
				myRenderer.gameObject.layer = 13; //CinematicBackground
			}
		}
		
		public override void AddVerletColliders() {
			// The collider is created once and reused on later add and remove cycles.
			if(verletCollider == null) {
				verletCollider = new StarfishVerletCollider(myTransform, prototype.radius, aquarium);
			}
			
			VerletPhysics.VerletEngine.AddCollider(verletCollider);
		}
		
		public override void RemoveVerletColliders() {
			if(verletCollider != null) {
				VerletPhysics.VerletEngine.RemoveCollider(verletCollider);
			}
		}
		
		private VerletPhysics.VerletCollider verletCollider;
		private void OnDrawGizmos() {
		}
	}
}
