/*
 * Instantiates the prototype's object, replaces its DecorationPrototype with a Decoration and
 * gives every renderer its own copies of its materials, so tinting one decoration leaves the
 * prototype's materials untouched. While the player moves or turns the decoration, SetPosition and
 * Rotate put it on the gravel through SetYPosition and tint the _EnvColor materials green or red
 * depending on whether the aquarium reports an overlap. The last pose without an overlap is
 * remembered, and deselecting snaps back to it. Other code asks it for sphere and capsule hits,
 * bounds, gravel type, usable path points and anemone target points.
 */
using System.Collections.Generic;
using UnityEngine;
using CalbeVio;

namespace AquariumEngine {
	public class Decoration : MonoBehaviour {
		#region Member
		/// <summary>
		/// Set from outside through the aquarium property; SetPosition, SetYPosition, SetSelected
		/// and RefreshInternalPathPoints dereference it, so it must be assigned before they are
		/// called.
		/// </summary>
		protected Aquarium _aquarium = null;
		protected Transform _myTransform = null;

		protected DecorationPrototype _prototype = null;
		/// <summary>
		/// Filled only by GetDecoration(prototype) from the child BBPath components;
		/// RefreshInternalPathPoints iterates it.
		/// </summary>
		protected List<BBPath> paths { get; private set; }
		/// <summary>
		/// Null until RefreshInternalPathPoints runs, and then it holds only the point lists of
		/// paths that have no point in a decoration collision.
		/// </summary>
		protected List<List<Vector3>> _pathPoints = null;
		public List<List<Vector3>> pathPoints { get { return _pathPoints; } }
		public List<BBNibbleTarget> nibbles { get; private set; }

		private Collider[] _allNonTriggerColliders = null;
		protected Rigidbody[] _allRigidbodies = null;

		protected DynamicDecoComponent dynamicComponent = null;
		protected List<Material> allColorMaterials = null;
		protected List<Material> allCausticMaterials = null;
		protected DecoGroundSmoother[] allGroundSmoothers = null;

		/// <summary>
		/// Starts with the prototype's elements in a new array; each entry is then replaced by the
		/// prototype circle turned by the current y angle and moved to the current x/z, and
		/// CheckPlacementCollision tests against these.
		/// </summary>
		private Circle2[] placeCircles = null;

		/// <summary>
		/// The pose SetToLastValidPosition restores; it is updated whenever a move or turn ends
		/// without an overlap.
		/// </summary>
		protected Vector3 lastValidPosition = Vector3.zero;
		protected Vector3 lastValidRotation = Vector3.zero;

		private bool _isAnemone = false;
		private bool _isAnemoneSet = false;
		private AnemoneVerlet _anemoneVerlet = null;

		/// <summary>
		/// Makes the first SetPosition store its pose as last valid even if it overlaps, so there
		/// is always a pose to return to; SetPosition clears it after that first call.
		/// </summary>
		protected bool forceFirstPosition = true;
		#endregion


		#region const stuff
		protected static Color _validPositionColor = new Color(0.0f, 1.0f, 0.0f, 0.5f);
		protected static Color _invalidPositionColor = new Color(1.0f, 0.0f, 0.0f, 0.5f);
		#endregion


		#region Get
		public Aquarium aquarium {
			get { return _aquarium; }
			set { _aquarium = value; }
		}

		public Transform myTransform {
			get {
				if(_myTransform == null) {
					_myTransform = transform;
				}

				return _myTransform;
			}
		}

		public DecorationPrototype prototype { get { return _prototype; } }

		/// <summary>
		/// Collected once, on first access, so colliders that are triggers at that moment stay out
		/// for good; FreezeRigids later flips isTrigger on these same colliders without rebuilding
		/// the list.
		/// </summary>
		public Collider[] allNonTriggerColliders {
			get {
				if(_allNonTriggerColliders == null) {
					Collider[] allColliders = GetComponentsInChildren<Collider>();
					List<Collider> allNonTriggerColliders = new List<Collider>();

					foreach(Collider c in allColliders) {
						if(!c.isTrigger) {
							allNonTriggerColliders.Add(c);
						}
					}

					_allNonTriggerColliders = allNonTriggerColliders.ToArray();
				}

				return _allNonTriggerColliders;
			}
		}

		public Rigidbody[] allRigidbodies {
			get {
				if(_allRigidbodies == null) {
					_allRigidbodies = GetComponentsInChildren<Rigidbody>();
				}

				return _allRigidbodies;
			}
		}
		#endregion


		#region Persistence
		public DecoPersister GetPersistData() {
			// Only x, z and the y angle are stored; the height can be recomputed from the gravel
			// by SetYPosition.
			return new DecoPersister(prototype.uniqueId, myTransform.position.x, myTransform.position.z, myTransform.localEulerAngles.y);
		}

		public static Decoration GetDecoration(DecoPersister persistData) {
			// Returns null when no prototype has the stored id; otherwise only the y rotation is
			// restored here, and the stored x and z are left to the caller.
			DecorationPrototype prototype = GameManager.Instance.GetDecorationPrototypeById(persistData.protUniqueId);

			if(prototype != null) {
				Decoration d = GetDecoration(prototype);
				d.myTransform.localEulerAngles = new Vector3(0.0f, persistData.yRotation, 0.0f);
				return d;
			}

			return null;
		}
		#endregion


		#region Internal path pooint stuff
		/// <summary>
		/// Rebuilds the list from scratch: a path whose points are all free of decoration
		/// collisions is kept whole, while one colliding point drops the whole path, e.g. a
		/// five-point path whose third point collides is left out.
		/// </summary>
		public virtual void RefreshInternalPathPoints() {
			_pathPoints = new List<List<Vector3>>();
			foreach(BBPath path in paths) {
				List<Vector3> points = path.GetPoints();
				bool spline = false;

				foreach(Vector3 position in points) {
					if(aquarium.hasDecoCollision(position)) {
						spline = true;
						break;
					}
				}

				if(!spline) {
					_pathPoints.Add(points);
				}
			}
		}

		public static Decoration GetDecoration(DecorationPrototype prototype) {
			// first we have to make a deep copy of the prototype object
			GameObject go = Object.Instantiate(prototype.gameObject) as GameObject;

			DecorationPrototype protCopy = go.GetComponent<DecorationPrototype>();
			// save dynamic component
			DynamicDecoComponent dynamicComponent = protCopy.dynamicComponent;
			// destroy the deco prototype
			Object.DestroyImmediate(protCopy);
			// add the decoration component
			Decoration decoration = go.AddComponent<Decoration>();
			// The dynamic component read before the destroy belongs to the clone, not to the
			// original prototype.
			decoration.dynamicComponent = dynamicComponent;

			decoration._prototype = prototype;

			// A new array, so the per-instance updates in SetPosition never write into the
			// prototype's placeCircles array.
			decoration.placeCircles = new Circle2[prototype.placeCircles.Length];
			for(int i = 0; i < decoration.placeCircles.Length; i++) {
				decoration.placeCircles[i] = prototype.placeCircles[i];
			}

			decoration.forceFirstPosition = true;

			decoration.paths = new List<BBPath>(go.GetComponentsInChildren<BBPath>());
			decoration.nibbles = new List<BBNibbleTarget>(go.GetComponentsInChildren<BBNibbleTarget>());
			
			decoration.allCausticMaterials = new List<Material>();
			decoration.allColorMaterials = new List<Material>();
			decoration.allGroundSmoothers = decoration.GetComponentsInChildren<DecoGroundSmoother>();
			Renderer[] renderer = go.GetComponentsInChildren<Renderer>();
			// Maps each original shared material to exactly one copy, so a material used by
			// several renderers or slots gets a single copy inside this decoration; a copy with
			// both _EnvColor and _Caustic lands in both lists.
			Dictionary<Material, Material> replaceMaterialDict = new Dictionary<Material, Material>();
			foreach(Renderer r in renderer) {
				foreach(Material m in r.sharedMaterials) {
					if(!replaceMaterialDict.ContainsKey(m)) {
						Material newMaterial = new Material(m);
						replaceMaterialDict.Add(m, newMaterial);
						if(newMaterial.HasProperty("_EnvColor")) {
							decoration.allColorMaterials.Add(newMaterial);
						}
						if(newMaterial.HasProperty("_Caustic")) {
							decoration.allCausticMaterials.Add(newMaterial);
						}
					}
				}

				// Every slot can be looked up because the loop above added each of this renderer's
				// materials; the edited array is assigned back so the renderer uses the copies.
				Material[] sharedMaterials = r.sharedMaterials;
				for(int i = 0; i < r.sharedMaterials.Length; i++) {
					sharedMaterials[i] = replaceMaterialDict[sharedMaterials[i]];
				}
				r.sharedMaterials = sharedMaterials;
			}

			return decoration;
		}

		/// <summary>
		/// Lets children add materials they create themselves; ignored when the list is null or
		/// already holds the material.
		/// </summary>
		public void AddColorMaterial(Material m) {
			if(allColorMaterials != null && !allColorMaterials.Contains(m)) {
				allColorMaterials.Add(m);
			}
		}
		#endregion


		#region Unity stuff
		/// <summary>
		/// The setters below only act when the requested value differs, so these starting values
		/// decide whether the first ActivateColliders or FreezeRigids call touches anything.
		/// </summary>
		void Awake() {
			collidersActive = true;
			rigidsFrozen = false;
		}

		/// <summary>
		/// Hands each caustic material copy to the GameManager every frame.
		/// </summary>
		protected virtual void Update() {
			foreach(Material m in allCausticMaterials) {
				GameManager.Instance.UpdateCausticMaterial(m);
			}
		}
		#endregion


		#region Logic
		/// <summary>
		/// True as soon as any circle in checkList comes closer than the summed radii plus minDist
		/// to any current placement circle; e.g. centers 3 apart with radii 1 and 1 collide at
		/// minDist 1.5 (3 &lt; 3.5) but not at 0.5. An empty list gives false.
		/// </summary>
		public bool CheckPlacementCollision(List<Circle2> checkList, float minDist) {
			foreach(Circle2 c in checkList) {
				foreach(Circle2 u in placeCircles) {
					if((c.position - u.position).magnitude < c.radius + u.radius + minDist) {
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// The clamp keeps the pivot inside the tank on x and z; y is zeroed and then set by
		/// SetYPosition, and the placement circles are redone from the prototype with the current y
		/// angle before the overlap test.
		/// </summary>
		public void SetPosition(Vector3 position) {
			position.x = Mathf.Clamp(position.x, 0, Aquarium.dimension.x);
			position.z = Mathf.Clamp(position.z, 0, Aquarium.dimension.z);
			position.y = 0;
			myTransform.position = position;

			SetYPosition();

			for(int i = 0; i < placeCircles.Length; i++) {
				placeCircles[i] = Circle2.RotateAroundOriginYAndTranslate(prototype.placeCircles[i], myTransform.eulerAngles.y, new Vector2(position.x, position.z));
			}

			if(aquarium.IsDecoOverlapping(this)) {
				SetEnvColor(_invalidPositionColor);
				// An overlapping pose is recorded only on the very first call.
				if(forceFirstPosition) {
					lastValidPosition = myTransform.position;
					lastValidRotation = myTransform.localEulerAngles;
				}
			}
			else {
				SetEnvColor(_validPositionColor);
				lastValidPosition = myTransform.position;
				lastValidRotation = myTransform.localEulerAngles;
			}

			forceFirstPosition = false;
		}

		/// <summary>
		/// For each bottom point, the gravel height under it minus its local y gives a candidate
		/// pivot height, and the lowest wins, so no point floats and others may sink in: heights 2
		/// and 3 under points with local y 0 and 0.5 give candidates 2 and 2.5, so y = 2. With no
		/// bottom points the height stays float.MaxValue.
		/// </summary>
		public void SetYPosition(bool updateLastValid = false) {
			float minHeight = float.MaxValue;

			foreach(Vector3 v in prototype.bottomPoints) {
				minHeight = Mathf.Min(minHeight, aquarium.gravel.GetHeightAtPosition(myTransform.TransformPoint(v)) - v.y);
			}

			Vector3 pos = myTransform.position;
			pos.y = minHeight;
			myTransform.position = pos;

			if(dynamicComponent != null) {
				dynamicComponent.setYPosition(aquarium.gravel);
			}

			// Repeats the same search for the stored last valid pose, built as a matrix with unit
			// scale, and changes only its y.
			if(updateLastValid) {
				minHeight = float.MaxValue;

				Matrix4x4 lastValidMatrix = Matrix4x4.TRS(lastValidPosition, Quaternion.Euler(lastValidRotation), Vector3.one);

				foreach(Vector3 v in prototype.bottomPoints) {
					minHeight = Mathf.Min(minHeight, aquarium.gravel.GetHeightAtPosition(lastValidMatrix.MultiplyPoint3x4(v)) - v.y);
				}

				lastValidPosition.y = minHeight;
			}
		}
		
		/// <summary>
		/// While selected the colliders are off and the tint shows overlap; on deselect it snaps
		/// back, and the light color is set after SetToLastValidPosition so it replaces that
		/// method's green or red tint.
		/// </summary>
		public void SetSelected(bool isSelected) {
			if(isSelected) {
				if(aquarium.IsDecoOverlapping(this)) {
					SetEnvColor(_invalidPositionColor);
				}
				else {
					SetEnvColor(_validPositionColor);
				}
			}
			else {
				SetToLastValidPosition();
				SetEnvColor(aquarium.lightColor);
			}

			ActivateColliders(!isSelected);
		}

		/// <summary>
		/// Viewport coordinates, where the visible area spans 0 to 1; the depth part is dropped,
		/// and zero is returned when the camera chain is missing.
		/// </summary>
		public Vector2 screenHookPosition {
			get {
				if(aquarium != null && aquarium.aquariumCamera != null && aquarium.aquariumCamera.myCamera != null) {
					return aquarium.aquariumCamera.myCamera.WorldToViewportPoint(myTransform.position);
				}
				else {
					return Vector2.zero;
				}
			}
		}

		public bool collidersActive { get; private set; }

		public void ActivateColliders(bool value) {
			if(collidersActive != value) {
				collidersActive = value;
				foreach(Collider col in allNonTriggerColliders) {
					col.enabled = value;
				}
			}
		}

		public bool rigidsFrozen { get; private set; }

		/// <summary>
		/// Freezing also turns the non-trigger colliders into triggers, so they report overlaps
		/// without a physical response; unfreezing turns them back and clears every constraint.
		/// </summary>
		public void FreezeRigids(bool value) {
			if(rigidsFrozen != value) {
				rigidsFrozen = value;
				foreach(Rigidbody rig in allRigidbodies) {
					rig.constraints = rigidsFrozen ? RigidbodyConstraints.FreezeAll : RigidbodyConstraints.None;
				}

				foreach(Collider col in allNonTriggerColliders) {
					col.isTrigger = value;
				}
			}
		}

		/// <summary>
		/// Uses the stored height as is, without SetYPosition; SetYPosition(true) refreshes that
		/// stored height against the gravel.
		/// </summary>
		public void SetToLastValidPosition() {
			myTransform.position = lastValidPosition;
			myTransform.localEulerAngles = lastValidRotation;

			for(int i = 0; i < placeCircles.Length; i++) {
				placeCircles[i] = Circle2.RotateAroundOriginYAndTranslate(prototype.placeCircles[i], myTransform.eulerAngles.y, new Vector2(lastValidPosition.x, lastValidPosition.z));
			}

			if(aquarium.IsDecoOverlapping(this)) {
				SetEnvColor(_invalidPositionColor);
			}
			else {
				SetEnvColor(_validPositionColor);
			}
		}

		/// <summary>
		/// The amount is in degrees per second, e.g. 60 at a 0.02 s frame turns 1.2 degrees. The
		/// placement circles are left as they were here; SetPosition and SetToLastValidPosition
		/// recompute them.
		/// </summary>
		public void Rotate(float amount = 60.0f) {
			myTransform.Rotate(0, Time.deltaTime * amount, 0);

			SetYPosition();

			if(aquarium.IsDecoOverlapping(this)) {
				SetEnvColor(_invalidPositionColor);
			}
			else {
				SetEnvColor(_validPositionColor);
				lastValidPosition = myTransform.position;
				lastValidRotation = myTransform.localEulerAngles;
			}
		}

		void OnDrawGizmos() {
			foreach(Vector3 v in prototype.bottomPoints) {
				Gizmos.DrawSphere(transform.TransformPoint(v), 1);
			}

			foreach(SphereColliderInfo info in prototype.sphereColliderInfos) {
				Gizmos.DrawSphere(myTransform.TransformPoint(info.position), info.radius);
			}

			foreach(CapsuleColliderInfo info in prototype.capsuleColliderInfos) {
				Gizmos.DrawSphere(myTransform.TransformPoint(info.positionA), info.radius);
				Gizmos.DrawSphere(myTransform.TransformPoint(info.positionA + (info.positionB - info.positionA) * 0.5f), info.radius);
				Gizmos.DrawSphere(myTransform.TransformPoint(info.positionB), info.radius);
			}

			if(pathPoints != null) {
				foreach(List<Vector3> points in pathPoints) {
					// set the first to zero then nothing is drawn on first
					Vector3 last = Vector3.zero;
					foreach(Vector3 point in points) {
						Gizmos.DrawSphere(point, 1);
						if(last != Vector3.zero) {
							Gizmos.DrawLine(last, point);
						}

						last = point;
					}
				}
			}
		}
		#endregion



		#region Visual stuff
		/// <summary>
		/// Covers the copies made by GetDecoration plus anything added through AddColorMaterial.
		/// </summary>
		public void SetEnvColor(Color color) {
			foreach(Material m in allColorMaterials) {
				m.SetColor("_EnvColor", color);
			}
		}

		/// <summary>
		/// Only x and z are checked; the sphere must lie fully within 0 to dimension, e.g. x = 0.5
		/// with radius 1 gives 0.5 - 1 &lt; 0 and counts as out.
		/// </summary>
		private bool isSphereOutOfBounds(Vector3 pos, float radius) {

			if(pos.x + radius > Aquarium.dimension.x) {
				return true;
			}
			if(pos.x - radius < 0) {
				return true;
			}
			if(pos.z + radius > Aquarium.dimension.z) {
				return true;
			}
			if(pos.z - radius < 0) {
				return true;
			}

			return false;
		}

		/// <summary>
		/// Capsules are tested only at their two end spheres.
		/// </summary>
		public bool isOutOfBounds() {
			foreach(SphereColliderInfo info in prototype.sphereColliderInfos) {
				if(isSphereOutOfBounds(myTransform.TransformPoint(info.position), info.radius)) {
					return true;
				}
			}

			foreach(CapsuleColliderInfo info in prototype.capsuleColliderInfos) {
				if(isSphereOutOfBounds(myTransform.TransformPoint(info.positionA), info.radius)) {
					return true;
				}
				if(isSphereOutOfBounds(myTransform.TransformPoint(info.positionB), info.radius)) {
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// The decoration has a collision with a fish (or crab), so
		/// plants and other stuff can evade.
		/// </summary>
		public bool hasSphereCollision(Vector3 position, float radius) {
			// Each capsule is stood in for by three spheres, at both ends and the midpoint; exact
			// touching (distance equal to the summed radii) is no hit.
			Vector3 posA, posB;

			foreach(SphereColliderInfo info in prototype.sphereColliderInfos) {
				posA = myTransform.TransformPoint(info.position);
				if(Vector3.Distance(posA, position) < radius + info.radius) {
					return true;
				}
			}

			foreach(CapsuleColliderInfo info in prototype.capsuleColliderInfos) {
				posA = myTransform.TransformPoint(info.positionA);
				if(Vector3.Distance(posA, position) < radius + info.radius) {
					return true;
				}
				posB = myTransform.TransformPoint(info.positionB);
				if(Vector3.Distance(posB, position) < radius + info.radius) {
					return true;
				}
				posA = (posA + posB) * 0.5f;
				if(Vector3.Distance(posA, position) < radius + info.radius) {
					return true;
				}
			}

			return false;
		}

		public bool hasCapsuleCollision(Vector3 positionA, Vector3 positionB, float radius) {
			// The query capsule is also cut into three spheres, so each capsule of the decoration
			// can cost up to nine distance tests.
			return hasSphereCollision(positionA, radius) || hasSphereCollision(positionB, radius) || hasSphereCollision((positionA + positionB) * 0.5f, radius);
		}

		public void RefreshGroundSmooth() {
			foreach(DecoGroundSmoother smoother in allGroundSmoothers) {
				smoother.RefreshGroundSmooth();
			}
		}

		/// <summary>
		/// The mean of the gravel color values under the bottom points; with no bottom points it
		/// divides 0 by 0 and yields NaN.
		/// </summary>
		public float GetGravelType() {
			float value = 0.0f;
			foreach(Vector3 v in prototype.bottomPoints) {
				value += aquarium.gravel.GetColorAtPosition(myTransform.TransformPoint(v));
			}

			return value / prototype.bottomPoints.Length;
		}

		public void SetStaticIfPossible() {
			if(prototype.canBeStatic) {
				BBHelper.SetStaticRecursively(gameObject, true);
			}
		}

		public void SetDynamic() {
			if(prototype.canBeStatic) {
				BBHelper.SetStaticRecursively(gameObject, false);
			}
		}

		/// <summary>
		/// Without a dynamic component, x and z are scaled to 1.1 for the shadow pass and back to
		/// 1, and y is always set to 1, which replaces any other local scale.
		/// </summary>
		public void PrepareShadowCreation(bool prepare) {
			if(dynamicComponent != null) {
				dynamicComponent.prepareForShadowCast(prepare);
			}
			else {
				float value = prepare ? 1.1f : 1.0f;
				myTransform.localScale = new Vector3(value, 1, value);
			}
		}
		#endregion


		#region Anemone specific stuff
		/// <summary>
		/// Worked out once, on first access, and the cast result is cached for
		/// GetRandomAnemonePosition.
		/// </summary>
		public bool isAnemone {
			get {
				if(_isAnemoneSet == false) {
					_isAnemoneSet = true;
					_isAnemone = dynamicComponent != null && dynamicComponent is AnemoneVerlet;
					if(_isAnemone) {
						_anemoneVerlet = dynamicComponent as AnemoneVerlet;
					}
				}

				return _isAnemone;
			}
		}

		/// <summary>
		/// Returns Vector3.zero for decorations that are not anemones.
		/// </summary>
		public Vector3 GetRandomAnemonePosition() {
			if(isAnemone) {
				return _anemoneVerlet.GetRandomPointInTarget();
			}

			return Vector3.zero;
		}
		#endregion
	}
}
