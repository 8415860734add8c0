// Stand-in for UnityEngine.Camera: nothing is drawn, but projections (ScreenPointToRay, WorldToViewportPoint ...) are computed
// from the Transform and the camera's projection; Render() runs the camera's OnRenderImage.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        float m_Aspect = -1f;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);
        public RenderTexture targetTexture { get; set; }
        public bool useOcclusionCulling { get; set; } = true;
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public int pixelWidth { get { return (int)(pixelRect.width); } }
        public int pixelHeight { get { return (int)(pixelRect.height); } }
        public Rect pixelRect
        {
            get
            {
                float w = targetTexture != null ? targetTexture.width : Screen.width, h = targetTexture != null ? targetTexture.height : Screen.height;
                Rect r = rect;
                return new Rect(r.x * w, r.y * h, r.width * w, r.height * h);
            }
        }
        public float aspect
        {
            get { if (m_Aspect > 0f) return m_Aspect; Rect p = pixelRect; return p.height > 0f ? p.width / p.height : 1f; }
            set { m_Aspect = value; }
        }

        public static Camera main
        {
            get
            {
                // When no enabled camera is tagged MainCamera, this falls back to the first
                // enabled camera found, whereas Unity's Camera.main returns null.
                Camera first = null;
                foreach (Camera c in Object.FindObjectsOfType<Camera>())
                {
                    if (!c.enabled) continue;
                    if (c.CompareTag("MainCamera")) return c;
                    if (first == null) first = c;
                }
                return first;
            }
        }
        public static Camera[] allCameras { get { return Array.FindAll(Object.FindObjectsOfType<Camera>(), c => c.enabled); } }
        public static Camera current { get; private set; }

        // Camera space: x right, y up, z forward (depth), scale ignored as Unity's view matrix does.
        Vector3 ToCamera(Vector3 world) { return Quaternion.Inverse(transform.rotation) * (world - transform.position); }
        Vector3 FromCamera(Vector3 local) { return transform.position + transform.rotation * local; }
        float HalfHeightAt(float z) { return orthographic ? orthographicSize : z * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 l = ToCamera(position);
            float hh = HalfHeightAt(l.z), hw = hh * aspect;
            return new Vector3(l.x / hw * 0.5f + 0.5f, l.y / hh * 0.5f + 0.5f, l.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float hh = HalfHeightAt(position.z), hw = hh * aspect;
            return FromCamera(new Vector3((position.x - 0.5f) * 2f * hw, (position.y - 0.5f) * 2f * hh, position.z));
        }
        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect p = pixelRect;
            return new Vector3((position.x - p.x) / p.width, (position.y - p.y) / p.height, position.z);
        }
        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect p = pixelRect;
            return new Vector3(position.x * p.width + p.x, position.y * p.height + p.y, position.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }
        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 near = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            if (orthographic) return new Ray(near, transform.rotation * Vector3.forward);
            return new Ray(near, near - transform.position);
        }
        public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }

        /// Draws nothing: the target is cleared to the background colour, then the camera's OnPreRender, OnRenderImage and
        /// OnPostRender scripts run as in Unity.
        public void Render()
        {
            RenderTexture target = targetTexture;
            // Only SolidColor clears the target; with Skybox, Depth or Nothing the pixels stay as
            // they were, unlike Unity, which draws the skybox for Skybox.
            if (target != null && (clearFlags == CameraClearFlags.SolidColor)) target.Fill(backgroundColor);
            Camera previous = current;
            current = this;
            try
            {
                gameObject.SendMessage("OnPreRender", SendMessageOptions.DontRequireReceiver);
                // With no target texture, a fresh blank texture is passed as the source, whereas
                // Unity passes the image the camera rendered.
                var source = target ?? new RenderTexture(pixelWidth, pixelHeight, 24);
                foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>())
                {
                    if (!mb.enabled) continue;
                    MethodInfo m = Messages.Find(mb.GetType(), "OnRenderImage", 2);
                    if (m == null || m.GetParameters().Length != 2) continue;
                    try { m.Invoke(mb, new object[] { source, target }); }
                    catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
                }
                gameObject.SendMessage("OnPostRender", SendMessageOptions.DontRequireReceiver);
            }
            finally { current = previous; }
        }
    }
}
