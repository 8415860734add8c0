// Stands in for UnityEngine.UI's layout system: LayoutElement, horizontal and vertical layout groups and ContentSizeFitter,
// run by Canvas.ForceUpdateCanvases (children aligned to the upper left); CanvasScaler and GraphicRaycaster.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class LayoutElement : UIBehaviour
    {
        [SerializeField] bool m_IgnoreLayout;
        [SerializeField] float m_MinWidth = -1, m_MinHeight = -1, m_PreferredWidth = -1, m_PreferredHeight = -1, m_FlexibleWidth = -1, m_FlexibleHeight = -1;

        public virtual bool ignoreLayout { get { return m_IgnoreLayout; } set { m_IgnoreLayout = value; } }
        public virtual float minWidth { get { return m_MinWidth; } set { m_MinWidth = value; } }
        public virtual float minHeight { get { return m_MinHeight; } set { m_MinHeight = value; } }
        public virtual float preferredWidth { get { return m_PreferredWidth; } set { m_PreferredWidth = value; } }
        public virtual float preferredHeight { get { return m_PreferredHeight; } set { m_PreferredHeight = value; } }
        public virtual float flexibleWidth { get { return m_FlexibleWidth; } set { m_FlexibleWidth = value; } }
        public virtual float flexibleHeight { get { return m_FlexibleHeight; } set { m_FlexibleHeight = value; } }
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
        [SerializeField] protected RectOffset m_Padding = new RectOffset();
        [NonSerialized] internal float[] m_TotalMin = new float[2], m_TotalPreferred = new float[2], m_TotalFlexible = new float[2];

        public RectOffset padding { get { return m_Padding; } set { m_Padding = value; } }
        protected RectTransform rectTransform { get { return transform as RectTransform; } }

        /// <summary>The children that take part: active, RectTransform, not ignoring layout.</summary>
        protected List<RectTransform> rectChildren
        {
            get
            {
                var list = new List<RectTransform>();
                foreach (Transform t in transform)
                {
                    var rt = t as RectTransform;
                    if (rt == null || !rt.gameObject.activeInHierarchy) continue;
                    var le = rt.GetComponent<LayoutElement>();
                    if (le != null && le.enabled && le.ignoreLayout) continue;
                    list.Add(rt);
                }
                return list;
            }
        }

        internal abstract void CalculateLayout();
        internal abstract void SetLayout();

        /// <summary>LayoutUtility's min, preferred and flexible size: a LayoutElement's values (when not negative) override a group's.</summary>
        internal static void GetSizes(RectTransform rt, int axis, out float min, out float preferred, out float flexible)
        {
            min = preferred = flexible = 0;
            var g = rt.GetComponent<LayoutGroup>();
            if (g != null && g.isActiveAndEnabled) { min = g.m_TotalMin[axis]; preferred = g.m_TotalPreferred[axis]; flexible = g.m_TotalFlexible[axis]; }
            var le = rt.GetComponent<LayoutElement>();
            if (le != null && le.isActiveAndEnabled)
            {
                float v = axis == 0 ? le.minWidth : le.minHeight;
                if (v >= 0) min = v;
                v = axis == 0 ? le.preferredWidth : le.preferredHeight;
                if (v >= 0) preferred = v;
                v = axis == 0 ? le.flexibleWidth : le.flexibleHeight;
                if (v >= 0) flexible = v;
            }
            preferred = Mathf.Max(min, preferred);
        }

        protected void SetChildAlongAxis(RectTransform rect, int axis, float pos)
        {
            rect.SetInsetAndSizeFromParentEdge(axis == 0 ? RectTransform.Edge.Left : RectTransform.Edge.Top, pos, rect.sizeDelta[axis]);
        }

        protected void SetChildAlongAxis(RectTransform rect, int axis, float pos, float size)
        {
            rect.SetInsetAndSizeFromParentEdge(axis == 0 ? RectTransform.Edge.Left : RectTransform.Edge.Top, pos, size);
        }

        static int Depth(Component c) { int d = 0; for (var t = c.transform; t != null; t = t.parent) d++; return d; }

        /// <summary>Sizes bottom-up, then each object's fitter and group top-down.</summary>
        internal static void Rebuild(Transform root)
        {
            var groups = new List<LayoutGroup>(root.GetComponentsInChildren<LayoutGroup>());
            groups.RemoveAll(g => !g.isActiveAndEnabled);
            var fitters = new List<ContentSizeFitter>(root.GetComponentsInChildren<ContentSizeFitter>());
            fitters.RemoveAll(f => !f.isActiveAndEnabled);
            if (groups.Count == 0 && fitters.Count == 0) return;
            groups.Sort((a, b) => Depth(b).CompareTo(Depth(a)));
            foreach (var g in groups) g.CalculateLayout();
            var controllers = new List<UIBehaviour>(fitters);
            controllers.AddRange(groups);
            controllers.Sort((a, b) => Depth(a) != Depth(b) ? Depth(a).CompareTo(Depth(b)) : (a is ContentSizeFitter ? 0 : 1).CompareTo(b is ContentSizeFitter ? 0 : 1));
            foreach (var c in controllers)
            {
                var f = c as ContentSizeFitter;
                if (f != null) f.Fit(); else ((LayoutGroup)c).SetLayout();
            }
        }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField] protected float m_Spacing;
        /// <summary>
        /// Unity exposes childControlWidth and childControlHeight as public properties. Here
        /// nothing sets these fields in code, so they keep their serialized value, true unless set
        /// in the scene.
        /// </summary>
        [SerializeField] protected bool m_ChildForceExpandWidth = true, m_ChildForceExpandHeight = true, m_ChildControlWidth = true, m_ChildControlHeight = true;

        public float spacing { get { return m_Spacing; } set { m_Spacing = value; } }
        public bool childForceExpandWidth { get { return m_ChildForceExpandWidth; } set { m_ChildForceExpandWidth = value; } }
        public bool childForceExpandHeight { get { return m_ChildForceExpandHeight; } set { m_ChildForceExpandHeight = value; } }

        void GetChildSizes(RectTransform child, int axis, out float min, out float preferred, out float flexible)
        {
            if (!(axis == 0 ? m_ChildControlWidth : m_ChildControlHeight))
            {
                min = preferred = child.sizeDelta[axis];
                flexible = 0;
            }
            else GetSizes(child, axis, out min, out preferred, out flexible);
            if (axis == 0 ? m_ChildForceExpandWidth : m_ChildForceExpandHeight) flexible = Mathf.Max(flexible, 1);
        }

        protected void CalcAlongAxis(int axis, bool isVertical)
        {
            float pad = axis == 0 ? m_Padding.horizontal : m_Padding.vertical;
            float totalMin = pad, totalPreferred = pad, totalFlexible = 0;
            bool alongOtherAxis = isVertical ^ (axis == 1);
            var children = rectChildren;
            foreach (var child in children)
            {
                float min, preferred, flexible;
                GetChildSizes(child, axis, out min, out preferred, out flexible);
                if (alongOtherAxis)
                {
                    totalMin = Mathf.Max(min + pad, totalMin);
                    totalPreferred = Mathf.Max(preferred + pad, totalPreferred);
                    totalFlexible = Mathf.Max(flexible, totalFlexible);
                }
                else
                {
                    totalMin += min + m_Spacing;
                    totalPreferred += preferred + m_Spacing;
                    totalFlexible += flexible;
                }
            }
            if (!alongOtherAxis && children.Count > 0) { totalMin -= m_Spacing; totalPreferred -= m_Spacing; }
            m_TotalMin[axis] = totalMin;
            m_TotalPreferred[axis] = Mathf.Max(totalMin, totalPreferred);
            m_TotalFlexible[axis] = totalFlexible;
        }

        protected void SetChildrenAlongAxis(int axis, bool isVertical)
        {
            float size = rectTransform.rect.size[axis];
            bool controlSize = axis == 0 ? m_ChildControlWidth : m_ChildControlHeight;
            float start = axis == 0 ? m_Padding.left : m_Padding.top;
            var children = rectChildren;
            if (isVertical ^ (axis == 1))
            {
                float inner = size - (axis == 0 ? m_Padding.horizontal : m_Padding.vertical);
                foreach (var child in children)
                {
                    float min, preferred, flexible;
                    GetChildSizes(child, axis, out min, out preferred, out flexible);
                    float required = Mathf.Clamp(inner, min, flexible > 0 ? size : preferred);
                    if (controlSize) SetChildAlongAxis(child, axis, start, required);
                    else SetChildAlongAxis(child, axis, start);
                }
                return;
            }
            float pos = start, multiplier = 0, surplus = size - m_TotalPreferred[axis];
            if (surplus > 0 && m_TotalFlexible[axis] > 0) multiplier = surplus / m_TotalFlexible[axis];
            float lerp = 0;
            if (m_TotalMin[axis] != m_TotalPreferred[axis])
                lerp = Mathf.Clamp01((size - m_TotalMin[axis]) / (m_TotalPreferred[axis] - m_TotalMin[axis]));
            foreach (var child in children)
            {
                float min, preferred, flexible;
                GetChildSizes(child, axis, out min, out preferred, out flexible);
                float childSize = Mathf.Lerp(min, preferred, lerp) + flexible * multiplier;
                if (controlSize) SetChildAlongAxis(child, axis, pos, childSize);
                else SetChildAlongAxis(child, axis, pos);
                pos += childSize + m_Spacing;
            }
        }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        internal override void CalculateLayout() { CalcAlongAxis(0, false); CalcAlongAxis(1, false); }
        internal override void SetLayout() { SetChildrenAlongAxis(0, false); SetChildrenAlongAxis(1, false); }
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        internal override void CalculateLayout() { CalcAlongAxis(0, true); CalcAlongAxis(1, true); }
        internal override void SetLayout() { SetChildrenAlongAxis(0, true); SetChildrenAlongAxis(1, true); }
    }

    [RequireComponent(typeof(RectTransform))]
    public class ContentSizeFitter : UIBehaviour
    {
        public enum FitMode { Unconstrained, MinSize, PreferredSize }

        [SerializeField] protected FitMode m_HorizontalFit, m_VerticalFit;
        public FitMode horizontalFit { get { return m_HorizontalFit; } set { m_HorizontalFit = value; } }
        public FitMode verticalFit { get { return m_VerticalFit; } set { m_VerticalFit = value; } }

        internal void Fit()
        {
            var rt = transform as RectTransform;
            for (int axis = 0; axis < 2; axis++)
            {
                var mode = axis == 0 ? m_HorizontalFit : m_VerticalFit;
                if (mode == FitMode.Unconstrained) continue;
                float min, preferred, flexible;
                LayoutGroup.GetSizes(rt, axis, out min, out preferred, out flexible);
                rt.SetSizeWithCurrentAnchors((RectTransform.Axis)axis, mode == FitMode.MinSize ? min : preferred);
            }
        }
    }

    /// <summary>Sets the canvas's scaleFactor every frame; ScaleWithScreenSize matches the reference resolution to Screen.</summary>
    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }
        public enum ScreenMatchMode { MatchWidthOrHeight = 0, Expand = 1, Shrink = 2 }

        [SerializeField] ScaleMode m_UiScaleMode = ScaleMode.ConstantPixelSize;
        [SerializeField] float m_ScaleFactor = 1f, m_MatchWidthOrHeight;
        [SerializeField] Vector2 m_ReferenceResolution = new Vector2(800, 600);
        [SerializeField] ScreenMatchMode m_ScreenMatchMode = ScreenMatchMode.MatchWidthOrHeight;

        public Vector2 referenceResolution { get { return m_ReferenceResolution; } set { m_ReferenceResolution = value; } }
        public float matchWidthOrHeight { get { return m_MatchWidthOrHeight; } set { m_MatchWidthOrHeight = value; } }

        protected override void OnEnable() { base.OnEnable(); Handle(); }
        protected virtual void Update() { Handle(); }

        protected virtual void Handle()
        {
            var canvas = GetComponent<Canvas>();
            if (canvas == null || !canvas.isRootCanvas || canvas.renderMode == RenderMode.WorldSpace) return;
            float s = m_ScaleFactor;
            // ConstantPhysicalSize falls through to the fixed m_ScaleFactor here, like
            // ConstantPixelSize, whereas Unity derives that factor from Screen.dpi.
            if (m_UiScaleMode == ScaleMode.ScaleWithScreenSize)
            {
                float w = Screen.width / m_ReferenceResolution.x, h = Screen.height / m_ReferenceResolution.y;
                if (m_ScreenMatchMode == ScreenMatchMode.Expand) s = Mathf.Min(w, h);
                else if (m_ScreenMatchMode == ScreenMatchMode.Shrink) s = Mathf.Max(w, h);
                else s = (float)Math.Pow(2, Mathf.Lerp((float)Math.Log(w, 2), (float)Math.Log(h, 2), m_MatchWidthOrHeight));
            }
            canvas.scaleFactor = s;
        }
    }

    /// <summary>
    /// Unity's GraphicRaycaster finds the graphics under a pointer. This one is empty and casts
    /// nothing, so UI objects are reached only through EventSystem.InjectClick.
    /// </summary>
    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : BaseRaycaster { }
}
