/*
 * Base class for aquarium creatures. It caches component lookups lazily behind flag-guarded
 * properties, and its static factories build a Fish or Starfish from a prototype or a saved
 * record. Saving keeps only the prototype's unique id, and loading finds the prototype again
 * through GameManager. Subclasses supply the camera-follow, escape and verlet collider hooks.
 */
using UnityEngine;

namespace AquariumEngine {
public abstract class Creature : MonoBehaviour {
        protected CreaturePrototype _prototype;

	public CreaturePrototype prototype => _prototype;

	protected Aquarium _aquarium;
	public Aquarium aquarium {
		get{ return _aquarium;}
		set{ _aquarium = value;}
	}
        protected Transform _myTransform;
	protected bool _myTransformSet = false;
	public Transform myTransform {
		get {
			if (!_myTransformSet) {
				_myTransform = this.transform;
				_myTransformSet = true;
			}
			return _myTransform;
		}
	}

	protected Rigidbody _myRigidbody;
	/// <summary>
	/// A separate flag, not a null check, so a missing Rigidbody is cached as null and GetComponent
	/// is not called again.
	/// </summary>
	protected bool _myRigidbodySet = false;
	public Rigidbody myRigidbody {
		get {
			if (!_myRigidbodySet) {
				_myRigidbody = this.GetComponent<Rigidbody> ();
				_myRigidbodySet = true;
			}
			return _myRigidbody;
		}
	}

	protected SkinnedMeshRenderer _myRenderer;
	protected bool _myRendererSet = false;
	public SkinnedMeshRenderer myRenderer {
		get {
			if (!_myRendererSet) {
				_myRenderer = this.GetComponentInChildren<SkinnedMeshRenderer> ();
				_myRendererSet = true;
			}
			return _myRenderer;
		}
	}

	protected Transform _centerPoint;
	protected bool _centerPointSet = false;

	/// <summary>
	/// Defaults to the creature's own transform, resolved once; subclasses may override it.
	/// </summary>
	public virtual Transform centerPoint {
		get{
			if(!_centerPointSet){
				_centerPoint = this.myTransform;
				_centerPointSet = true;
			}
			return _centerPoint;
		}
	}


	/// <summary>
	/// Returns null when the id matches no prototype or the prototype is neither fish nor starfish;
	/// unlike the prototype overload, it applies no premium check.
	/// </summary>
	public static Creature GetCreature(CreaturePersister persistData){
		CreaturePrototype p =GameManager.Instance.GetCreaturePrototypeById (persistData.protUniqueId);
		if (p != null) {
			if (p is FishPrototype) {
				Fish f = Fish.GetFish ((FishPrototype)p);
				return f;
			}
			else if (p is StarfishPrototype) {
				Starfish star = Starfish.GetStarfish ((StarfishPrototype)p);
				return star; 
			}
		}
		return null;
	}

	public static Creature GetCreature(CreaturePrototype prototype){
		// Premium prototypes yield null unless the game runs as the premium version.
		if (!GameManager.Instance.isPremiumVersion && prototype.isPremium) {
			return null;
		}

		if (prototype is FishPrototype) {
			Fish f = Fish.GetFish ((FishPrototype)prototype);
			return f;
		} else if (prototype is StarfishPrototype) {
			Starfish star = Starfish.GetStarfish ((StarfishPrototype)prototype);
			return star;
		}
		return null;
	}

	/// <summary>
	/// Only the prototype's unique id is stored, so the GetCreature overload that takes a
	/// CreaturePersister rebuilds a fresh creature from it.
	/// </summary>
	public CreaturePersister GetPersistData(){
		return new CreaturePersister (prototype.uniqueId);
	}

	public void SetSelected(bool isSelected){
	}

        public abstract void SetCamFollowingMe(bool following);

        public abstract void TriggerEscape(Creature aggressor);


	public abstract void AddVerletColliders();

	public abstract void RemoveVerletColliders();
}
}
