/*
 * Builds a three-sided shell around the tank: a left wall at x=-2, a right wall at x=dimension.x +
 * 2, and a back panel at z=dimension.z. It is created only through GetBorder with its Background
 * as parent, and it takes its material from that background. The shell extends down to y=-1, below
 * the backdrop's bottom edge at y=2, and is left inactive after creation.
 */
using UnityEngine;

namespace AquariumEngine
{
	public class Border : MonoBehaviour
	{
		private MeshRenderer myRenderer;
		private Material myMaterial;
		private Mesh myMesh;

		public Background background
		{
			get;
			private set;
		}

		public Transform myTransform
		{
			get;
			private set;
		}

		public static Border GetBorder(Background background)
		{
			GameObject borderObject = new GameObject("Border");
			borderObject.transform.parent = background.transform;
			borderObject.isStatic = true;
			borderObject.layer = 17;

			Border component = borderObject.AddComponent<Border>();
			component.myTransform = component.transform;
			component.background = background;

			float ymax = (Aquarium.dimension.x + 4) * .5f + 2;
			float ymin = -1;

			// Continues the backdrop's vertical gradient scale past its bottom edge. The backdrop
			// maps V 0..1 onto a height of ymax - 2, and the border spans ymax + 1. For
			// dimension.x = 16, ymax = 12 and v1 = 1 - 13/10 = -0.3, so y=-1 samples below V 0.
			float v1 = 1 - (ymax + 1) / (ymax - 2);

			component.myMesh = new Mesh();
			var vertices = new Vector3[12];
			vertices[0] = new Vector3(-2, ymax, 0);
			vertices[1] = new Vector3(-2, ymin, 0);
			vertices[2] = new Vector3(-2, ymin, Aquarium.dimension.z);
			vertices[3] = new Vector3(-2, ymax, Aquarium.dimension.z);

			vertices[4] = new Vector3(Aquarium.dimension.x + 2, ymax, Aquarium.dimension.z);
			vertices[5] = new Vector3(Aquarium.dimension.x + 2, ymin, Aquarium.dimension.z);
			vertices[6] = new Vector3(Aquarium.dimension.x + 2, ymin, 0);
			vertices[7] = new Vector3(Aquarium.dimension.x + 2, ymax, 0);

			vertices[8] = new Vector3(Aquarium.dimension.x + 2, ymin, Aquarium.dimension.z);
			vertices[9] = new Vector3(Aquarium.dimension.x + 2, ymax, Aquarium.dimension.z);
			vertices[10] = new Vector3(-2, ymax, Aquarium.dimension.z);
			vertices[11] = new Vector3(-2, ymin, Aquarium.dimension.z);

			// Three quads of two triangles each: the left wall (0-3), the right wall (4-7) and the
			// back panel (8-11).
			var indices = new [] { 2, 1, 0, 0, 3, 2, 6, 5, 4, 4, 7, 6, 10, 9, 8, 8, 11, 10 };

			component.myMesh.vertices = vertices;
			component.myMesh.triangles = indices;

			var uv = new Vector2[12];
			uv[0] = new Vector2(1, 1);
			uv[1] = new Vector2(1, v1);
			uv[2] = new Vector2(0, v1);
			uv[3] = new Vector2(0, 1);

			uv[4] = new Vector2(1, 1);
			uv[5] = new Vector2(1, v1);
			uv[6] = new Vector2(0, v1);
			uv[7] = new Vector2(0, 1);

			uv[8] = new Vector2(1, v1);
			uv[9] = new Vector2(1, 1);
			uv[10] = new Vector2(0, 1);
			uv[11] = new Vector2(0, v1);

			component.myMesh.uv = uv;

			var meshFilter = borderObject.AddComponent<MeshFilter>();
			component.myRenderer = borderObject.AddComponent<MeshRenderer>();
			meshFilter.sharedMesh = component.myMesh;
			component.myRenderer.receiveShadows = false;
			component.myRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;

			// Image backgrounds supply their cached gradient material here; colour backgrounds
			// supply their own material instance, which this border then shares.
			component.myMaterial = background.GetBorderMaterial();
			component.myRenderer.sharedMaterial = component.myMaterial;

			// Placed after the material assignment above, since SetEnvColor writes to myMaterial.
			component.SetEnvColor(background.aquarium.lightColor);
			component.gameObject.SetActive(false);

			return component;
		}

		void Update()
		{
			// Runs every frame. When the material is shared with a colour background, it is passed
			// in twice per frame.
			GameManager.Instance.UpdateCausticMaterial(myMaterial);
		}

		public void SetEnvColor(Color color)
		{
			myMaterial.SetColor("_EnvColor", color);
		}
	}
}
