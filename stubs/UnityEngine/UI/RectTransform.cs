// Stands in for UnityEngine.RectTransform, RectTransformUtility, Canvas, CanvasGroup, RenderMode and Font: a plain 2D layout.
// A rect's size is sizeDelta plus the anchors' share of the parent's size; anchoredPosition is the pivot's offset from the
// anchor point. Screen-space canvases cover the screen, so world x/y there are screen pixels.
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        public enum Edge { Left = 0, Right = 1, Top = 2, Bottom = 3 }
        public enum Axis { Horizontal = 0, Vertical = 1 }

        [SerializeField] Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f), m_AnchorMax = new Vector2(0.5f, 0.5f);
        [SerializeField] Vector2 m_SizeDelta = new Vector2(100f, 100f), m_Pivot = new Vector2(0.5f, 0.5f);

        public RectTransform() { }

        Vector2 ParentSize()
        {
            var p = parent as RectTransform;
            return p != null ? p.rect.size : Vector2.zero;
        }

        /// <summary>Where the pivot sits, in the parent's space, when anchoredPosition is zero.</summary>
        Vector2 AnchorReference()
        {
            var p = parent as RectTransform;
            if (p == null) return Vector2.zero;
            var r = p.rect;
            return new Vector2(r.x + Mathf.LerpUnclamped(m_AnchorMin.x, m_AnchorMax.x, m_Pivot.x) * r.width,
                               r.y + Mathf.LerpUnclamped(m_AnchorMin.y, m_AnchorMax.y, m_Pivot.y) * r.height);
        }

        public Rect rect
        {
            get
            {
                var ps = ParentSize();
                float w = m_SizeDelta.x + (m_AnchorMax.x - m_AnchorMin.x) * ps.x, h = m_SizeDelta.y + (m_AnchorMax.y - m_AnchorMin.y) * ps.y;
                return new Rect(-m_Pivot.x * w, -m_Pivot.y * h, w, h);
            }
        }

        public Vector2 anchoredPosition
        {
            get { var r = AnchorReference(); return new Vector2(m_LocalPosition.x - r.x, m_LocalPosition.y - r.y); }
            set { var r = AnchorReference(); localPosition = new Vector3(r.x + value.x, r.y + value.y, m_LocalPosition.z); }
        }

        public Vector2 anchorMin { get { return m_AnchorMin; } set { if (m_AnchorMin != value) Change(() => m_AnchorMin = value); } }
        public Vector2 anchorMax { get { return m_AnchorMax; } set { if (m_AnchorMax != value) Change(() => m_AnchorMax = value); } }
        public Vector2 sizeDelta { get { return m_SizeDelta; } set { if (m_SizeDelta != value) Change(() => m_SizeDelta = value); } }
        public Vector2 pivot { get { return m_Pivot; } set { if (m_Pivot != value) Change(() => m_Pivot = value); } }

        public Vector2 offsetMin
        {
            get { return anchoredPosition - Vector2.Scale(m_SizeDelta, m_Pivot); }
            set
            {
                var offset = value - offsetMin;
                sizeDelta -= offset;
                anchoredPosition += Vector2.Scale(offset, Vector2.one - m_Pivot);
            }
        }

        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(m_SizeDelta, Vector2.one - m_Pivot); }
            set
            {
                var offset = value - offsetMax;
                sizeDelta += offset;
                anchoredPosition += Vector2.Scale(offset, m_Pivot);
            }
        }

        /// <summary>Unity stores anchoredPosition: a change of anchors, pivot or size keeps it for this rect and every rect below.</summary>
        void Change(Action change)
        {
            var kept = new List<KeyValuePair<RectTransform, Vector2>>();
            Keep(this, kept);
            change();
            foreach (var k in kept) k.Key.anchoredPosition = k.Value;
        }

        static void Keep(RectTransform rt, List<KeyValuePair<RectTransform, Vector2>> into)
        {
            into.Add(new KeyValuePair<RectTransform, Vector2>(rt, rt.anchoredPosition));
            foreach (var child in rt.m_Children)
            {
                var c = child as RectTransform;
                if (c != null) Keep(c, into);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            int i = (int)axis;
            var s = m_SizeDelta;
            s[i] = size - ParentSize()[i] * (m_AnchorMax[i] - m_AnchorMin[i]);
            sizeDelta = s;
        }

        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
        {
            int i = (edge == Edge.Top || edge == Edge.Bottom) ? 1 : 0;
            bool end = edge == Edge.Top || edge == Edge.Right;
            var aMin = m_AnchorMin; aMin[i] = end ? 1 : 0;
            var aMax = m_AnchorMax; aMax[i] = end ? 1 : 0;
            var s = m_SizeDelta; s[i] = size;
            if (m_AnchorMin != aMin || m_AnchorMax != aMax || m_SizeDelta != s) Change(() => { m_AnchorMin = aMin; m_AnchorMax = aMax; m_SizeDelta = s; });
            var p = anchoredPosition;
            p[i] = end ? -inset - size * (1 - m_Pivot[i]) : inset + size * m_Pivot[i];
            anchoredPosition = p;
        }

        /// <summary>
        /// A null array or one shorter than four throws here, while Unity logs an error and returns
        /// without filling anything.
        /// </summary>
        public void GetLocalCorners(Vector3[] fourCornersArray)
        {
            var r = rect;
            fourCornersArray[0] = new Vector3(r.xMin, r.yMin, 0);
            fourCornersArray[1] = new Vector3(r.xMin, r.yMax, 0);
            fourCornersArray[2] = new Vector3(r.xMax, r.yMax, 0);
            fourCornersArray[3] = new Vector3(r.xMax, r.yMin, 0);
        }

        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            GetLocalCorners(fourCornersArray);
            for (int i = 0; i < 4; i++) fourCornersArray[i] = TransformPoint(fourCornersArray[i]);
        }
    }

    public sealed class RectTransformUtility
    {
        RectTransformUtility() { }

        /// <summary>Screen-space canvases only (the camera is not used): world x/y are screen pixels.</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // This always returns true, even though Unity returns false when the ray from the
            // camera through the screen point misses the rectangle's plane.
            localPoint = rect.InverseTransformPoint(new Vector3(screenPoint.x, screenPoint.y, rect.position.z));
            return true;
        }
    }

    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        static readonly List<Canvas> s_Canvases = new List<Canvas>();

        [SerializeField] RenderMode m_RenderMode;
        [SerializeField] float m_ScaleFactor = 1f;

        public Canvas() { s_Canvases.Add(this); }

        public RenderMode renderMode { get { return m_RenderMode; } set { m_RenderMode = value; FitToScreen(); } }
        public float scaleFactor { get { return m_ScaleFactor; } set { m_ScaleFactor = value; FitToScreen(); } }
        public bool isRootCanvas { get { return transform.parent == null || transform.parent.GetComponentInParent<Canvas>() == null; } }

        /// <summary>A root screen-space canvas covers the screen: its world x/y are screen pixels, its size the screen over scaleFactor.</summary>
        void FitToScreen()
        {
            var rt = m_GO != null ? transform as RectTransform : null;
            if (rt == null || m_RenderMode == RenderMode.WorldSpace || !isRootCanvas) return;
            float s = m_ScaleFactor > 0 ? m_ScaleFactor : 1f;
            var size = new Vector2(Screen.width / s, Screen.height / s);
            rt.anchorMin = rt.anchorMax = Vector2.zero;
            rt.sizeDelta = size;
            rt.localScale = new Vector3(s, s, s);
            rt.localPosition = new Vector3(Screen.width * rt.pivot.x, Screen.height * rt.pivot.y, 0f);
        }

        /// <summary>Fits root canvases to the screen and runs the layout (layout groups, content size fitters) below them.</summary>
        public static void ForceUpdateCanvases()
        {
            s_Canvases.RemoveAll(c => !Object.Alive(c));
            foreach (var c in s_Canvases.ToArray())
            {
                if (!c.isActiveAndEnabled || !c.isRootCanvas) continue;
                c.FitToScreen();
                LayoutGroup.Rebuild(c.transform);
            }
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] float m_Alpha = 1f;
        [SerializeField] bool m_Interactable = true, m_BlocksRaycasts = true, m_IgnoreParentGroups;

        public float alpha { get { return m_Alpha; } set { m_Alpha = value; } }
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        public bool blocksRaycasts { get { return m_BlocksRaycasts; } set { m_BlocksRaycasts = value; } }
        public bool ignoreParentGroups { get { return m_IgnoreParentGroups; } set { m_IgnoreParentGroups = value; } }

        /// <summary>Whether every enabled group on the object and above it (up to one ignoring its parents) allows it.</summary>
        internal static bool Allows(Transform t, Func<CanvasGroup, bool> allows)
        {
            for (; t != null; t = t.parent)
            {
                bool stop = false;
                foreach (var g in t.GetComponents<CanvasGroup>())
                {
                    if (g.enabled && !allows(g)) return false;
                    if (g.ignoreParentGroups) stop = true;
                }
                if (stop) break;
            }
            return true;
        }

        internal static bool BlocksRaycasts(Transform t) { return Allows(t, g => g.blocksRaycasts); }
    }

    public class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
    }
}
