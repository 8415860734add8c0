/*
 * Builds at Start a procedural skinned mesh of fanCount stacked, cup-shaped fans, one bone per
 * fan, with its own material copy that is handed to a parent Decoration for env-color tinting.
 * Four trigger spheres make any contact hide the crown: a random countdown of 1 to 10 seconds
 * starts while hideFactor rises, and this shrinks the bones. Every frame Update walks a point
 * through Perlin noise toward random targets and uses it to sway and pulse each bone. Start must
 * run before SetEnvColor or Update because both use the material and bones it creates.
 */
using UnityEngine;

namespace AquariumEngine {
	public class Tubeworm : MonoBehaviour {
		#region const stuff
		/// <summary>
		/// Vertices per ring; the angular step is 2π/16, i.e. 22.5 degrees.
		/// </summary>
		private const int numFanCirleSteps = 16;
		private const float fanCircleStepSize = ((2.0f * Mathf.PI) / numFanCirleSteps);
		/// <summary>
		/// Used in the vertex and triangle counts, while the ring loop in BuildFan fixes three
		/// rings (0..2); the two must stay in step or the arrays are sized wrongly.
		/// </summary>
		private const int numFanHeightSteps = 2;
		#endregion


		#region Inspector
		/// <summary>
		/// Each fan gets its own bone and its own 49 vertices.
		/// </summary>
		public int fanCount = 1;
		public float fanRadius = 2.0f;
		/// <summary>
		/// Fan i closes by fanClosedAmount + fanClosedOffset * i, and its ring radius is fanRadius
		/// * cos(π/2 * that), e.g. 2 * cos(π/4) ≈ 1.41 for the first fan and 2 * cos(0.3π) ≈ 1.18
		/// for the second.
		/// </summary>
		public float fanClosedAmount = 0.5f;
		public float fanClosedOffset = 0.1f;
		public float fanShapeMult = 2.0f;

		public Material fanMaterialSource;
		private Material copiedMaterial;
		#endregion


		#region Members
		private Transform[] bones;

		private Vector2 noiseTarget = Vector2.zero;
		private Vector2 noiseVector = Vector2.zero;
		/// <summary>
		/// Counts down while the crown is hidden; hideFactor runs from 0 (open) to 1 (fully
		/// hidden).
		/// </summary>
		private float comeBackInSeconds = 0.0f;
		private float hideFactor = 0.0f;
		#endregion


		#region Unity stuff
		void Start() {
			BuildFan();

			gameObject.layer = 10;

			// With fanRadius 2, the four triggers sit at (±0.5, 0.9, ±0.5) with radius 1.
			AddTrigger(-0.25f, -0.25f);
			AddTrigger(-0.25f, 0.25f);
			AddTrigger(0.25f, -0.25f);
			AddTrigger(0.25f, 0.25f);

			// Registering the copy lets the Decoration's SetEnvColor tint the fans along with its
			// other materials.
			Decoration deco = GetComponentInParent<Decoration>();
			if(deco != null) {
				deco.AddColorMaterial(copiedMaterial);
			}
		}

		void AddTrigger(float x, float z) {
			SphereCollider sphereCol = gameObject.AddComponent<SphereCollider>();
			sphereCol.radius = fanRadius * 0.5f;
			sphereCol.center = new Vector3(fanRadius * x, fanRadius * 0.45f, fanRadius * z);
			sphereCol.isTrigger = true;
		}

		private void BuildFan() {
			GameObject me = gameObject;

			// Create Mesh Obj which holds the mesh
			GameObject meshObj = new GameObject("Mesh");
			meshObj.transform.parent = me.transform;
			meshObj.transform.localPosition = Vector3.zero;
			meshObj.layer = 11;

			// create bones
			Transform me_trans = me.transform;
			bones = new Transform[fanCount];

			for(int i = 0; i < fanCount; i++) {
				// Every bone starts at the worm's own origin; Update later rotates and scales it.
				bones[i] = (new GameObject("Bone" + i)).transform;
				bones[i].parent = me_trans;

				Vector3 v = new Vector3(0, 0, 0);
				bones[i].localPosition = v;
			}

			// build (reverse) bind pose data
			Matrix4x4[] bindPoses = new Matrix4x4[fanCount];

			for(int i = 0; i < fanCount; i++) {
				bindPoses[i] = bones[i].worldToLocalMatrix * me_trans.localToWorldMatrix;
			}

			copiedMaterial = new Material(fanMaterialSource);
			SkinnedMeshRenderer renderer = meshObj.AddComponent<SkinnedMeshRenderer>();
			renderer.sharedMaterial = copiedMaterial;
			renderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
			renderer.receiveShadows = false;

			renderer.rootBone = me_trans;
			// One bone per vertex, matching the single weight of 1 given to every vertex.
			renderer.quality = SkinQuality.Bone1;


			// prepare
			Mesh mesh = new Mesh();

			// Per fan this gives 1 + 3 * 16 = 49 vertices and (16 + 2 * 16 * 2) * 2 = 160
			// triangles, where the final doubling is the back-face copy.
			int numVertsPerFan = 1 + (numFanHeightSteps + 1) * numFanCirleSteps;
			int numVerticesTotal = numVertsPerFan * fanCount;

			int numTrisPerFan = (numFanCirleSteps + numFanHeightSteps * numFanCirleSteps * 2) * 2;
			int numTrisTotal = numTrisPerFan * fanCount;

			Vector3[] vertices = new Vector3[numVerticesTotal];
			Vector2[] uvs = new Vector2[vertices.Length];
			BoneWeight[] weights = new BoneWeight[vertices.Length];
			int[] triangles = new int[numTrisTotal * 3];

			int vertices_current = 0;
			int triangles_current = 0;
			for(int iBone = 0; iBone < fanCount; iBone++) {
				// center
				vertices[vertices_current] = new Vector3(0, 0, 0);
				uvs[vertices_current] = new Vector2(0.5f, 0.5f);

				// assign bones for animation
				weights[vertices_current].boneIndex0 = iBone;
				weights[vertices_current].weight0 = 1;
				vertices_current++;

				// Turns each fan's rings by 3 * i / fanCount radians, so the fans' vertices do not
				// line up.
				float sampleOffset = (iBone * 3.0f) / fanCount;
				// 3 slices on height we need some more vertices:
				for(int iSlice = 0; iSlice <= 2; iSlice++) {
					// t is 1/3, 2/3 and 1, which scales the ring's radius; height is sin((t *
					// sliceClose)^fanShapeMult * π/2) * fanRadius, e.g. sliceClose 0.5,
					// fanShapeMult 2 and t 1 give sin(0.25 * π/2) * 2 ≈ 0.77.
					float t = (iSlice + 1) / 3.0f;
					float sliceClose = fanClosedAmount + fanClosedOffset * iBone;
					float rad = fanRadius * Mathf.Cos( Mathf.PI * 0.5f * sliceClose );
					float y = Mathf.Sin( ( Mathf.Pow( t * ( sliceClose), fanShapeMult ) ) * (2 * Mathf.PI / 4)) * fanRadius;

					// create the circle of vertices for all fan
					// circles within one fan
					for(int iStep = 0; iStep < numFanCirleSteps; iStep++) {
						// r is the unit circle (uv coordinates)
						uvs[vertices_current] = new Vector2(
							Mathf.Sin((float)(iStep) * fanCircleStepSize + sampleOffset) * t,
							Mathf.Cos((float)(iStep) * fanCircleStepSize + sampleOffset) * t);

						// takes the unit circle in uvs as a pattern
						vertices[vertices_current] = new Vector3(
							uvs[vertices_current].x * rad,
							y,
							 uvs[vertices_current].y * rad);

						// maps the unit circle into the 0..1 uv range
						uvs[vertices_current].x = 0.5f + uvs[vertices_current].x * 0.5f;
						uvs[vertices_current].y = 0.5f + uvs[vertices_current].y * 0.5f;

						// assign bones for animation
						weights[vertices_current].boneIndex0 = iBone;
						weights[vertices_current].weight0 = 1;
						vertices_current++;

						int si;
						// build the actual triangles
						if(iSlice == 0) {
							// the first ring has some triangles connecting the vertex in the middle with the circle
							if(iSlice == 0) {
								// The center vertex of fan iBone sits at 49 * iBone, and ring
								// vertex k at center + 1 + k; the last step wraps to the ring's
								// first vertex.
								int next = (iStep == numFanCirleSteps - 1) ? 0 : iStep + 1;
								int sc = numVertsPerFan * iBone;

								si = sc + iStep + 1;		// indexStart
								int si1 = sc + next + 1;		// indexEnd
								int si2 = sc;		// indexCenter

								triangles[triangles_current++] = si1;
								triangles[triangles_current++] = si2;
								triangles[triangles_current++] = si;
							}
						}
						else {
							// the consecutive slices create each "slice" with triangles
							// connecting with the slice under it
							int sc = numVertsPerFan * iBone + (iSlice - 1) * numFanCirleSteps;

							si = sc + iStep + 1;
							// si is on the lower ring and si2 directly above it; at the last step
							// si1 wraps to the lower ring's first vertex, and the quad is split
							// into two triangles.
							int si1 = (iStep == (numFanCirleSteps - 1)) ? (numVertsPerFan * iBone + (iSlice - 1) * numFanCirleSteps + 1) : si + 1;
							int si2 = si + numFanCirleSteps;
							int si3 = si1 + numFanCirleSteps;

							triangles[triangles_current++] = si3;
							triangles[triangles_current++] = si;
							triangles[triangles_current++] = si2;

							triangles[triangles_current++] = si;
							triangles[triangles_current++] = si3;
							triangles[triangles_current++] = si1;
						}
					}
				}
			}

			// copy the triangles with reverted winding for the back faces
			for(int iFan = 0; iFan < fanCount; iFan++) {
				// n is the 240 front-face indices of one fan; each fan's block is copied into the
				// second half with its first two indices swapped to flip the winding, the blocks
				// being placed in reverse fan order.
				int trisPerFan = numTrisPerFan * 3;
				int n = trisPerFan / 2;
				int index = iFan * n;
				int index2 = (fanCount - 1 - iFan) * n + triangles_current;

				for(int i = 0; i < n; i += 3) {
					triangles[index2 + i] = triangles[index + i + 1];
					triangles[index2 + i + 1] = triangles[index + i];
					triangles[index2 + i + 2] = triangles[index + i + 2];
				}
			}

			// Vertices are assigned before triangles so every index already points at an existing
			// vertex.
			mesh.vertices = vertices;
			mesh.uv = uvs;
			mesh.triangles = triangles;
			mesh.boneWeights = weights;
			mesh.bindposes = bindPoses;
			renderer.sharedMesh = mesh;
			renderer.bones = bones;
		}
		#endregion


		#region Visual stuff
		public void SetEnvColor(Color color) {
			copiedMaterial.SetColor("_EnvColor", color);
		}
		#endregion


		#region Physic stuff
		/// <summary>
		/// The handlers take no collider, so any trigger contact hides the crown.
		/// </summary>
		void OnTriggerEnter() {
			HideCrown();
		}

		void OnTriggerStay() {
			HideCrown();
		}

		/// <summary>
		/// A new countdown starts only once the previous one has run out, so steady contact
		/// restarts hiding each time the countdown ends.
		/// </summary>
		void HideCrown() {
			if(comeBackInSeconds <= 0.0f) {
				comeBackInSeconds = Random.Range(1.0f, 10.0f);
			}
		}
		#endregion


		#region Update stuff
		void Update() {
			GameManager.Instance.UpdateCausticMaterial(copiedMaterial);

			// A new random target is picked once the point is within 0.1 of the old one (squared
			// distance below 0.01); it moves at 2 units per second.
			if((noiseVector - noiseTarget).sqrMagnitude < 0.01f) {
				noiseTarget = new Vector2(
					Random.Range(0.0f, 10.0f),
					Random.Range(0.0f, 10.0f));
			}

			noiseVector = Vector2.MoveTowards(noiseVector, noiseTarget, Time.deltaTime * 2.0f);

			// Hiding rises at 2 per second, reaching full in 0.5 s, and eases back at 1 per
			// second.
			if(comeBackInSeconds > 0.0f) {
				comeBackInSeconds -= Time.deltaTime;
				hideFactor = Mathf.Clamp01(hideFactor + Time.deltaTime * 2.0f);
			}
			else {
				hideFactor = Mathf.Clamp01(hideFactor - Time.deltaTime);
			}

			// The main direction angle spans about 0 to 2π and the amplitude about 2 to 7 degrees.
			float noise0 = Mathf.PerlinNoise(noiseVector.x, noiseVector.y) * 2.0f * Mathf.PI;
			float amplitude = 2.0f + Mathf.PerlinNoise(noiseVector.x + 0.2f, noiseVector.y - 0.2f) * 5.0f;
			Vector2 mainNoise = new Vector2(Mathf.Sin(noise0), Mathf.Cos(noise0));

			for(int i = 0; i < bones.Length; i++) {
				// Adding the bone index shifts the sample, so each fan wobbles a little
				// differently.
				float noise1 = Mathf.PerlinNoise(noiseVector.x * 4.0f + i, noiseVector.y * 4.0f + i) * 2.0f * Mathf.PI;
				Vector2 subNoise = new Vector2(Mathf.Sin(noise1), Mathf.Cos(noise1));

				Vector3 targetRot = new Vector3(
					mainNoise.x * amplitude + subNoise.x,
					subNoise.x + subNoise.y,
					mainNoise.y * amplitude + subNoise.y);

				Vector3 currentRot = bones[i].localEulerAngles;
				// Moves 20% of the way each frame, with LerpAngle handling the 360-degree wrap.
				currentRot.x = Mathf.LerpAngle(currentRot.x, targetRot.x, 0.2f);
				currentRot.y = Mathf.LerpAngle(currentRot.y, targetRot.y, 0.2f);
				currentRot.z = Mathf.LerpAngle(currentRot.z, targetRot.z, 0.2f);
				bones[i].localEulerAngles = currentRot;

				// Blends 20% new wobble with 80% of the current scale, so the scale follows the
				// noise smoothly.
				Vector3 targetScale = new Vector3(
					1.0f - subNoise.x * 0.06f,
					1.0f + (subNoise.x + subNoise.y) * 0.02f,
					1.0f - subNoise.y * 0.06f) * 0.2f + bones[i].localScale * 0.8f;

				// Width shrinks by (1 - h) and height by (1 - h³), so height lags: at h = 0.5, x
				// and z become ×0.5 and y ×0.875.
				if(hideFactor > 0.0f) {
					targetScale.x *= (1.0f - hideFactor);
					targetScale.y *= (1.0f - hideFactor * hideFactor * hideFactor);
					targetScale.z *= (1.0f - hideFactor);
				}

				bones[i].localScale = targetScale;
			}
		}
		#endregion
	}
}
