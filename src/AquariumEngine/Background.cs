/*
 * Builds and drives an aquarium's backdrop: a flat quad behind the tank, an optional fading mirror
 * strip on each side, and a Border child that wraps the sides. GetBackground is the only
 * constructor path; it creates the mesh, picks a textured or two-colour gradient material from the
 * prototype, adds the mirror only for Image prototypes, then creates the Border, which reads this
 * object's material through GetBorderMaterial. Later changes to the environment colour go through
 * SetEnvColor, which forwards to the mirror and the border so all parts stay tinted alike.
 */
using UnityEngine;

namespace AquariumEngine
{
	public class Background : MonoBehaviour
	{
		/// <summary>
		/// Top edge of the backdrop quad: its height above y=2 is half its width, since the quad
		/// spans x from -2 to dimension.x + 2. For dimension.x = 16 this gives 20 * 0.5 + 2 = 12.
		/// </summary>
		public static float upperAquaBorder = (Aquarium.dimension.x + 4) * .5f + 2;

		private MeshRenderer myRenderer;
		private Mesh myMesh;
		private GameObject mirrorGO;
		private MeshFilter mirrorMeshFilter;
		private Material mirrorMaterial;
		private bool _inverted;

		public BackgroundPrototype prototype
		{
			get;
			private set;
		}

		public Aquarium aquarium
		{
			get;
			private set;
		}

		public Transform myTransform
		{
			get;
			private set;
		}

		public Border border
		{
			get;
			private set;
		}

		public Material myMaterial
		{
			get;
			private set;
		}

		public bool inverted
		{
			get
			{
				return _inverted;
			}
			set
			{
				// Recomputes UVs only on an actual change, so assigning false to a fresh instance
				// does nothing; GetBackground therefore calls SetTexCoords itself before assigning
				// this.
				if (_inverted != value)
				{
					_inverted = value;
					SetTexCoords();
				}
			}
		}

		public BackgroundPersister GetPersistData()
		{
			return new BackgroundPersister(prototype.uniqueId, inverted);
		}

		private Material _borderMaterial;
		/// <summary>
		/// Image backgrounds get a separate gradient material built once from the prototype colours
		/// and cached; colour backgrounds hand out myMaterial itself, so the border shares and
		/// receives every change made to it.
		/// </summary>
		public Material GetBorderMaterial()
		{
			if (prototype.type == BackgroundType.Image)
			{
				if (_borderMaterial == null)
				{
					_borderMaterial = new Material(GameManager.Instance.BackgroundColorBaseMaterial);
					_borderMaterial.SetColor("_TopColor", prototype.topColor);
					_borderMaterial.SetColor("_BottomColor", prototype.bottomColor);
				}

				return _borderMaterial;
			}
			else
			{
				return myMaterial;
			}
		}

		public static Background GetBackground(BackgroundPrototype prototype, Aquarium aquarium, bool inverted = false)
		{
			GameObject backgroundObject = new GameObject("Background");
			backgroundObject.transform.parent = aquarium.transform;
			backgroundObject.isStatic = true;
			backgroundObject.layer = 17;

			var proto = backgroundObject.GetComponent<BackgroundPrototype>();
			GameObject.DestroyImmediate(proto);

			Background component = backgroundObject.AddComponent<Background>();
			component.myTransform = component.transform;
			component.prototype = prototype;
			component.aquarium = aquarium;

			component.myMesh = new Mesh();

			var vertices = new Vector3[4];
			vertices[0] = new Vector3(Aquarium.dimension.x + 2, upperAquaBorder, 0);
			vertices[1] = new Vector3(Aquarium.dimension.x + 2, 2, 0);
			vertices[2] = new Vector3(-2, 2, 0);
			vertices[3] = new Vector3(-2, upperAquaBorder, 0);
			// Two triangles covering the quad: 2-1-0 and 0-3-2.
			var indices = new [] { 2, 1, 0, 0, 3, 2 };

			component.myMesh.vertices = vertices;
			component.myMesh.triangles = indices;
			// Needed here because assigning inverted = false later would not trigger a UV update.
			component.SetTexCoords();

			var meshFilter = backgroundObject.AddComponent<MeshFilter>();
			component.myRenderer = backgroundObject.AddComponent<MeshRenderer>();
			meshFilter.sharedMesh = component.myMesh;
			component.myRenderer.receiveShadows = false;
			component.myRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;

			if (prototype.type == BackgroundType.Image)
			{
				component.myMaterial = new Material(GameManager.Instance.BackgroundBaseMaterial);
				component.myMaterial.mainTexture = prototype.texture;
			}
			else
			{
				component.myMaterial = new Material(GameManager.Instance.BackgroundColorBaseMaterial);
				component.myMaterial.SetColor("_TopColor", prototype.topColor);
				component.myMaterial.SetColor("_BottomColor", prototype.bottomColor);
			}

			if (prototype.type == BackgroundType.Image)
			{
				component.mirrorGO = new GameObject("Mirror");
				component.mirrorGO.transform.parent = backgroundObject.transform;
				component.mirrorGO.isStatic = true;
				component.mirrorGO.layer = 17;

				component.mirrorMeshFilter = component.mirrorGO.AddComponent<MeshFilter>();
				var meshRenderer = component.mirrorGO.AddComponent<MeshRenderer>();

				component.mirrorMaterial = new Material(GameManager.Instance.BackgroundBaseAlphaMaterial);
				component.mirrorMaterial.mainTexture = prototype.texture;
				meshRenderer.sharedMaterial = component.mirrorMaterial;

				component.CreateMirrorMesh();

				// The mirror is built but starts hidden until ShowMirror(true) is called.
				component.mirrorGO.SetActive(false);
			}
			else
			{
				component.mirrorGO = null;
				component.mirrorMeshFilter = null;
				component.mirrorMaterial = null;
			}

			component.myRenderer.sharedMaterial = component.myMaterial;
			component.inverted = inverted;
			// Must come after myMaterial is assigned, since Border.GetBorder reads it through
			// GetBorderMaterial, and before SetEnvColor, which calls into border.
			component.border = Border.GetBorder(component);

			component.SetEnvColor(aquarium.lightColor);

			return component;
		}

		/// <summary>
		/// Adds two 2-unit strips outside the quad's left and right edges. By default their lower
		/// vertices sit at y=2; a caller can supply four replacement lower vertices in the order
		/// inner right, outer right, outer left, inner left.
		/// </summary>
		private void CreateMirrorMesh(Vector3[] lowerVertices = null)
		{
			if (mirrorMeshFilter != null)
			{
				var mirrorMesh = new Mesh();
				var vertices = new Vector3[8];
				float length = 2f;
				float ytop = (Aquarium.dimension.x + 4) * .5f + 2;

				if (lowerVertices == null)
				{
					lowerVertices = new Vector3[4];
					lowerVertices[0] = new Vector3(Aquarium.dimension.x + 2, 2, 0);
					lowerVertices[1] = new Vector3(Aquarium.dimension.x + 2 + length, 2, 0);
					lowerVertices[2] = new Vector3(-2 - length, 2, 0);
					lowerVertices[3] = new Vector3(-2, 2, 0);
				}

				vertices[0] = new Vector3(Aquarium.dimension.x + 2, ytop, 0);
				vertices[1] = lowerVertices[0];
				vertices[2] = new Vector3(Aquarium.dimension.x + 2 + length, ytop, 0);
				vertices[3] = lowerVertices[1];
				vertices[4] = new Vector3(-2 - length, ytop, 0);
				vertices[5] = lowerVertices[2];
				vertices[6] = new Vector3(-2, ytop, 0);
				vertices[7] = lowerVertices[3];

				var indices = new [] { 0, 1, 2, 2, 1, 3, 4, 5, 6, 6, 5, 7 };

				var colors = new Color[8];
				// Inner edges keep alpha 0.9 and outer edges fall to 0, so each strip fades out
				// away from the backdrop.
				colors[0] = new Color(1, 1, 1, .9f);
				colors[1] = colors[0];
				colors[2] = new Color(1,1,1, 0);
				colors[3] = colors[2];
				colors[4] = colors[2];
				colors[5] = colors[2];
				colors[6] = colors[0];
				colors[7] = colors[0];

				// Same V half as the main quad: the upper half unless placement is Bottom.
				float uvMinY = prototype.placement != BackgroundTexPlacement.Bottom ? .5f : 0;
				float uvMaxY = uvMinY + .5f;
				// U width that matches 2 world units on a quad of width dimension.x + 4; for
				// dimension.x = 16 this is 2 / 20 = 0.1. The right strip samples u 0..0.1 and the
				// left strip samples 0.9..1, so each edge's texels repeat outward.
				float uvX = length / (Aquarium.dimension.x + 4);

				var uv = new Vector2[8];
				uv[0] = new Vector2(0, uvMaxY);
				uv[1] = new Vector2(0, uvMinY);
				uv[2] = new Vector2(uvX, uvMaxY);
				uv[3] = new Vector2(uvX, uvMinY);
				uv[4] = new Vector2(1 - uvX, uvMaxY);
				uv[5] = new Vector2(1 - uvX, uvMinY);
				uv[6] = new Vector2(1, uvMaxY);
				uv[7] = new Vector2(1, uvMinY);

				mirrorMesh.vertices = vertices;
				mirrorMesh.triangles = indices;
				mirrorMesh.colors = colors;
				mirrorMesh.uv = uv;

				mirrorMeshFilter.sharedMesh = mirrorMesh;
			}
		}

		void SetTexCoords()
		{
			// When not inverted, the right-hand vertices get u=0 and the left-hand ones get u=1;
			// inverting swaps them, flipping the image horizontally.
			float u1 = inverted ? 0 : 1;
			float u2 = !inverted ? 0 : 1;
			float v2;
			float v1;

			if (prototype.type == BackgroundType.Image)
			{
				// An Image texture is shown in halves: V 0.5..1 normally and 0..0.5 for Bottom
				// placement. A colour gradient uses the full 0..1.
				v1 = prototype.placement != BackgroundTexPlacement.Bottom ? .5f : 0;
				v2 = v1 + .5f;
			}
			else
			{
				v1 = 0;
				v2 = 1;
			}

			var uv = new Vector2[4];
			uv[0] = new Vector2(u2, v2);
			uv[1] = new Vector2(u2, v1);
			uv[2] = new Vector2(u1, v1);
			uv[3] = new Vector2(u1, v2);
			myMesh.uv = uv;
		}

		void Update()
		{
			// Runs every frame on the backdrop's own material; the mirror material is not passed.
			GameManager.Instance.UpdateCausticMaterial(myMaterial);
		}

		public void SetEnvColor(Color color)
		{
			myMaterial.SetColor("_EnvColor", color);
			if (mirrorMaterial != null)
			{
				mirrorMaterial.SetColor("_EnvColor", color);
			}
			// For colour backgrounds the border shares myMaterial, so that material is set twice.
			border.SetEnvColor(color);
		}

		public void ShowMirror(bool show)
		{
			// Colour backgrounds have no mirror, so this does nothing for them.
			if (mirrorGO != null)
			{
				mirrorGO.SetActive(show);
			}
		}
	}
}
