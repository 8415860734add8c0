/*
 * Renders a top-down orthographic view of one layer into a shared render texture and hands the
 * pixels to a callback as a Texture2D. StartComputeShadowMapTex stores the callback and size,
 * builds the camera on first use, frames it over the aquarium, and renders once between
 * PrepareShadowCreation(true) and PrepareShadowCreation(false). The ShadowCamera component copies
 * the image in OnRenderImage and returns it through ShadowMapTexCreated. The camera, texture and
 * parent object are static and survive scene loads.
 */
using UnityEngine;

namespace AquariumEngine
{	
	public class ShadowMapGenerator : MonoBehaviour 
	{
		static Camera renderCamera = null; //static for optimization
		public static int layer = 11;
		static int farPlane = 100; //static for optimization
		
		private static GameObject __parentGO = null;
		public static GameObject ParentGO
		{
			get
			{
				// Unity's bool test also treats a destroyed object as missing, so the parent is
				// rebuilt in that case.
				if(!__parentGO)
				{
					__parentGO = new GameObject("ShadowMapGenerator");
					__parentGO.layer = layer;
					DontDestroyOnLoad(__parentGO);					
				}
				return __parentGO;
			}
		}
		
		private static RenderTexture __renderTexture = null;
		/// <summary>
		/// returns the only rendertexture
		/// </summary>
		private static RenderTexture renderTexture
		{
			get
			{
				if(__renderTexture==null)
				{
					// The size is fixed by the textureSize current when the texture is first
					// accessed.
					__renderTexture = new RenderTexture(textureSize, textureSize, 0, RenderTextureFormat.ARGB32);
					__renderTexture.Create();
				}
				else if(!__renderTexture.IsCreated())__renderTexture.Create();
				return __renderTexture;
			}
		}
		
		/// <summary>
		/// creates the render camera once
		/// </summary>
		static void __init()
		{
			if(renderCamera)return;
			
			GameObject camGO = (GameObject) Instantiate(GameManager.Instance.ShadowCameraPrefab);
			camGO.transform.SetParent(ParentGO.transform, false);
			// A 90° pitch points the camera straight down.
			camGO.transform.localEulerAngles = new Vector3(90,0,0);
			renderCamera = camGO.GetComponent<Camera>();
			renderCamera.targetTexture = renderTexture;			
			renderCamera.clearFlags = CameraClearFlags.SolidColor;
			renderCamera.backgroundColor = new Color(0,0,0,0);
			// The camera is disabled so it renders only on the explicit Render call.
			renderCamera.enabled = false;
			renderCamera.depth = -100;
			renderCamera.cullingMask = 1<<layer;
			renderCamera.orthographic = true;
			renderCamera.orthographicSize = 100;
			renderCamera.nearClipPlane = 0;
			renderCamera.farClipPlane = farPlane + 1;
			
			camGO.AddComponent<ShadowCamera>();
		}
		
		public static int textureSize
		{
			get; private set;
		}
		
		public static void StartComputeShadowMapTex(int texSize, Vector3 aquaSize, TexFinishedHandler tfHandler)
		{
			texFinishedHandler = tfHandler;
			textureSize = texSize;
			// __init reads renderTexture, which uses textureSize, so the size must be set first.
			__init();			
			
			// The camera is centred over the XZ footprint at the aquarium's height; a half-z
			// orthographic size with an x/z aspect covers the whole floor, so 55×25 gives size
			// 12.5 and aspect 2.2.
			renderCamera.transform.localPosition = new Vector3(aquaSize.x*0.5f, aquaSize.y, aquaSize.z*0.5f);
			renderCamera.orthographicSize = aquaSize.z*0.5f;
			renderCamera.aspect = aquaSize.x/aquaSize.z;
			// The previously active render texture is restored after rendering.
			RenderTexture oldRT = RenderTexture.active;
			RenderTexture.active = renderTexture;
			Aquarium.currentAquarium.PrepareShadowCreation(true);
			renderCamera.Render();
			Aquarium.currentAquarium.PrepareShadowCreation(false);
			renderTexture.DiscardContents();
			RenderTexture.active = oldRT;
		}
		
		private static TexFinishedHandler texFinishedHandler = null;
		public static void ShadowMapTexCreated(Texture2D tex)
		{
			// Forwards the texture to the handler stored by the latest StartComputeShadowMapTex.
			texFinishedHandler(tex);
		}
	}
	
	public class ShadowCamera : MonoBehaviour
	{
		void OnRenderImage (RenderTexture source, RenderTexture destination)
		{
			int texSize = ShadowMapGenerator.textureSize;
			// Linear, unmipmapped and square at the shared textureSize; ReadPixels copies from the
			// active render target and Apply uploads the result.
			Texture2D tex = new Texture2D(texSize,texSize,TextureFormat.ARGB32,false,true);
			tex.ReadPixels(new Rect(0, 0, texSize, texSize), 0, 0);       
			tex.anisoLevel = 5;
			tex.filterMode = FilterMode.Bilinear;
			tex.wrapMode = TextureWrapMode.Clamp;
			tex.Apply();
			ShadowMapGenerator.ShadowMapTexCreated(tex);
		}
	}
}
