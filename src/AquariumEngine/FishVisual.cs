using UnityEngine;

namespace AquariumEngine {
	/// <summary>
	/// Drives the look of a fish. It forwards animation calls to the bones in FishBones and pushes
	/// caustic updates to the fish materials every frame. It also reorders the triangles of mesh
	/// submesh 1 to match where the camera sits. Start sizes the index buffer from the shared
	/// FishTriangleInfo. FixedUpdate then rewrites that buffer, only while the renderer is visible,
	/// on the 15 fps step, and when the facing quadrant changes. The mesh and cameraTransform must
	/// be assigned before FixedUpdate runs.
	/// </summary>
	public class FishVisual : MonoBehaviour {
		
		private enum Facing {
			FrontLeft, BackLeft, FrontRight, BackRight, Undefined
		}
		
		private FishTriangleInfo triaInfo;
		
		public Transform cameraTransform;
		
		private FishBones _fishBones = null;
		/// <summary>
		/// GetComponent is called again only while the cached reference is null.
		/// </summary>
		public FishBones fishBones { 
			get {
				if (_fishBones == null) {
					_fishBones = GetComponent<FishBones>();
				} 
				return _fishBones; 
			}
		}
		
		private SkinnedMeshRenderer _myRenderer = null;
		public SkinnedMeshRenderer myRenderer {
			get {
				if (_myRenderer == null) {
					_myRenderer = GetComponentInChildren<SkinnedMeshRenderer>();	
				}
				return _myRenderer;
			}
		}
		
		private Transform _myTransform = null;
		public Transform myTransform {
			get {
				if (_myTransform == null) {
					_myTransform = transform;	
				}
				return _myTransform;
			}
		}
		
		/// <summary>
		/// The copy gets its own vertex and triangle arrays, so the triangle order can be changed
		/// per fish without touching the source mesh. Only vertices, per-submesh triangles, uv,
		/// normals, bind poses and bone weights are copied.
		/// </summary>
		public static Mesh getMeshCopy(Mesh mesh) {
			Mesh tmp = new Mesh();
			tmp.vertices = mesh.vertices;
			
			tmp.subMeshCount = mesh.subMeshCount;
			for(int i = 0; i < mesh.subMeshCount; i++) {
				tmp.SetTriangles(mesh.GetTriangles(i), i);
			}
				
			tmp.uv = mesh.uv;
			tmp.normals = mesh.normals;
			
			tmp.bindposes = mesh.bindposes;
			tmp.boneWeights = mesh.boneWeights;
			
			
			return tmp;
		}
		
		
		public Mesh mesh { get; set; }
		public int[] indices { get; set; }
		
		public Material material { get; set; }
		public Material materialA { get; set; }
		
		/// <summary>
		/// Undefined never matches a real facing, so the first eligible FixedUpdate always writes
		/// the triangles.
		/// </summary>
		private Facing currentFacing = Facing.Undefined;
		
		// Use this for initialization
		void Start () {
			triaInfo = GameManager.Instance.fishTriangleInfo;
			
			int count = triaInfo.triAnal.Length + triaInfo.triBack.Length +
						triaInfo.triLeftPectoral.Length + triaInfo.triLeftPelvic.Length +
						triaInfo.triRightPectoral.Length + triaInfo.triRightPelvic.Length +
						triaInfo.triTail.Length;
			// The buffer holds every fin group exactly once. Each facing case below fills all of
			// it, just in a different order.
			indices = new int[count];
		}
		
		
		/// <summary>
		/// The signed angle lies in -180..180. For example, 120 gives BackRight, 45 gives BackLeft,
		/// -120 gives FrontRight, and 0 or -45 give FrontLeft.
		/// </summary>
		private Facing getFacing() {
			
			float sAngle = _getCamRelativeYAngle();
			if(sAngle > 0) {
				if(sAngle <= 90) {
					return Facing.BackLeft;
				} else {
					return Facing.BackRight;
				}
			} else {
				if(sAngle < -90) {
					return Facing.FrontRight;
				} else {
					return Facing.FrontLeft;
				}
			}
		}
		
		private float _getCamRelativeYAngle(){
		
			// Despite its name, this vector points from the camera to the fish.
			var camPos = myTransform.position - cameraTransform.position;
			
			// (assuming the object has no tilt)
			var right = Vector3.Cross(Vector3.up, camPos); 
			
			var forward = myTransform.forward;
			// angle between forward direction and obj-camPos
			var angle = Vector3.Angle(forward, camPos);
			
			// The side of the fish's forward axis relative to the horizontal right vector sets the
			// sign. Vector3.Angle alone is always 0..180.
			var sign = (Vector3.Dot(forward, right) > 0.0f) ? 1.0f : -1.0f;
			var ret = sign * angle;
			
			return ret;
		}
		
		void Update() {
			GameManager.Instance.UpdateCausticMaterial(material);
			GameManager.Instance.UpdateCausticMaterial(materialA);
		}
		
		void FixedUpdate () {
			// This skips the work for fish that are off screen and limits it to the 15 fps steps.
			if(myRenderer.isVisible && GameManager.isAt15FpsStep) {
				
				Facing f = getFacing();
				// Indices are rebuilt only on a facing change, which avoids uploading triangles
				// every step.
				if(f != currentFacing) {
					
					int i = 0;
					switch (f) {
						case Facing.FrontLeft:
							triaInfo.triTail.CopyTo(indices, i);
							i += triaInfo.triTail.Length;
							triaInfo.triBack.CopyTo(indices, i);
							i += triaInfo.triBack.Length;
							triaInfo.triRightPelvic.CopyTo(indices, i);
							i += triaInfo.triRightPelvic.Length;
							triaInfo.triRightPectoral.CopyTo(indices, i);
							i += triaInfo.triRightPectoral.Length;
							triaInfo.triAnal.CopyTo(indices, i);
							i += triaInfo.triAnal.Length;
							triaInfo.triLeftPelvic.CopyTo(indices, i);
							i += triaInfo.triLeftPelvic.Length;
							triaInfo.triLeftPectoral.CopyTo(indices, i);
							i += triaInfo.triLeftPectoral.Length;
							break;
						case Facing.FrontRight:
							triaInfo.triTail.CopyTo(indices, i);
							i += triaInfo.triTail.Length;
							triaInfo.triBack.CopyTo(indices, i);
							i += triaInfo.triBack.Length;
							triaInfo.triLeftPelvic.CopyTo(indices, i);
							i += triaInfo.triLeftPelvic.Length;
							triaInfo.triLeftPectoral.CopyTo(indices, i);
							i += triaInfo.triLeftPectoral.Length;
							triaInfo.triAnal.CopyTo(indices, i);
							i += triaInfo.triAnal.Length;
							triaInfo.triRightPelvic.CopyTo(indices, i);
							i += triaInfo.triRightPelvic.Length;
							triaInfo.triRightPectoral.CopyTo(indices, i);
							i += triaInfo.triRightPectoral.Length;
							break;
						case Facing.BackLeft:
							triaInfo.triRightPectoral.CopyTo(indices, i);
							i += triaInfo.triRightPectoral.Length;
							triaInfo.triRightPelvic.CopyTo(indices, i);
							i += triaInfo.triRightPelvic.Length;
							triaInfo.triAnal.CopyTo(indices, i);
							i += triaInfo.triAnal.Length;
							triaInfo.triLeftPectoral.CopyTo(indices, i);
							i += triaInfo.triLeftPectoral.Length;
							triaInfo.triLeftPelvic.CopyTo(indices, i);
							i += triaInfo.triLeftPelvic.Length;
							triaInfo.triBack.CopyTo(indices, i);
							i += triaInfo.triBack.Length;
							triaInfo.triTail.CopyTo(indices, i);
							i += triaInfo.triTail.Length;
							break;
						case Facing.BackRight:
							triaInfo.triLeftPectoral.CopyTo(indices, i);
							i += triaInfo.triLeftPectoral.Length;
							triaInfo.triLeftPelvic.CopyTo(indices, i);
							i += triaInfo.triLeftPelvic.Length;
							triaInfo.triAnal.CopyTo(indices, i);
							i += triaInfo.triAnal.Length;
							triaInfo.triRightPectoral.CopyTo(indices, i);
							i += triaInfo.triRightPectoral.Length;
							triaInfo.triRightPelvic.CopyTo(indices, i);
							i += triaInfo.triRightPelvic.Length;
							triaInfo.triBack.CopyTo(indices, i);
							i += triaInfo.triBack.Length;
							triaInfo.triTail.CopyTo(indices, i);
							i += triaInfo.triTail.Length;
							break;
					}
					
					currentFacing = f;
					
					// Only submesh 1 is replaced, and only the order of its triangles differs
					// between facings.
					mesh.SetTriangles(indices, 1);		
				}
			}
		}
		
		/// <summary>
		/// Both eyes get identical inputs; mirroring comes from the negated limits set in
		/// FishBones.ApplyParameter.
		/// </summary>
		public void SetEye(float fb, float lr) {
			fishBones.leftEyeBone.SetEyePosition(fb, lr);
			fishBones.rightEyeBone.SetEyePosition(fb, lr);
		}
		
		public void SetMouthOpen(float amount) {
			fishBones.upperJarBone.SetOpen(amount);
			fishBones.lowerJarBone.SetOpen(amount);
		}
		
		public void SetGillOpen(float amount) {
			fishBones.leftGillBone.SetOpen(amount);
			fishBones.rightGillBone.SetOpen(amount);
		}
		
		public void MoveRightPectoral(float amount, float angleReduce = 1) {
			foreach(FEBonePectoralFin o in fishBones.rightPectoralFinBones) {
				o.ApplyAngles(amount, angleReduce);
			}
		}
		
		public void MoveLeftPectoral(float amount, float angleReduce = 1) {
			foreach(FEBonePectoralFin o in fishBones.leftPectoralFinBones) {
				o.ApplyAngles(amount, angleReduce);
			}
		}
		
		public void MoveTailFin(float phase) {
			foreach(FEBoneTailFin o in fishBones.tailFinBones) {
				o.ApplyInnerMovement(phase);
			}
		}
		
		public void MoveBackFinDown(float down, float phase) {
			foreach(FEBoneBackFin o in fishBones.backFinBones) {
				o.ApplyAngles(down, phase);
			}
		}
		
		public void MoveAnalFinDown(float down, float phase) {
			foreach(FEBoneAnalFin o in fishBones.analFinBones) {
				o.ApplyAngles(down, phase);
			}
		}
		
		public void MovePelvicFinDown(float down) {
			fishBones.leftPelvicBone.ApplyAngles(down);
			fishBones.rightPelvicBone.ApplyAngles(down);
		}

		public void SetBelly(float phase) {
			foreach(FEBoneBelly o in fishBones.bellyBones) {
				o.SetPhase(phase);
			}
		}
		
  		
	}
}
