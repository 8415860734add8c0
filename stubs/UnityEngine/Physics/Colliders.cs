// Stand-in for UnityEngine's Collider, BoxCollider, SphereCollider, CapsuleCollider and PhysicMaterial: world-space shapes
// (through the Transform) that Physics queries, overlaps and separates.
using System;

namespace UnityEngine
{
    public class PhysicMaterial : Object
    {
        /// <summary>
        /// These are Unity's default friction values, but nothing here reads them or
        /// sharedMaterial, so contacts in this stub apply no friction, unlike Unity.
        /// </summary>
        public float dynamicFriction = 0.6f, staticFriction = 0.6f;
    }

    public class Collider : Component
    {
        bool m_Enabled = true;
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isTrigger { get; set; }
        public PhysicMaterial sharedMaterial { get; set; }
        public Rigidbody attachedRigidbody { get { return gameObject != null ? GetComponentInParent<Rigidbody>() : null; } }
        public virtual Bounds bounds
        {
            get
            {
                Vector3 a, b; float r; Segment(out a, out b, out r);
                var e = new Vector3(r, r, r);
                var bb = new Bounds(a, Vector3.zero);
                bb.SetMinMax(Vector3.Min(a, b) - e, Vector3.Max(a, b) + e);
                return bb;
            }
        }

        internal bool Live { get { return m_Enabled && this && gameObject != null && gameObject.activeInHierarchy; } }
        /// The shape of a sphere or capsule in world space: the segment a-b swept by radius r.
        internal virtual void Segment(out Vector3 a, out Vector3 b, out float r) { a = b = transform.position; r = 0f; }
        /// Closest point of the shape to p (p itself when inside).
        internal virtual Vector3 Closest(Vector3 p)
        {
            Vector3 a, b; float r; Segment(out a, out b, out r);
            Vector3 s = Shapes.ClosestOnSegment(p, a, b), d = p - s;
            return d.sqrMagnitude <= r * r ? p : s + d.normalized * r;
        }
        /// Entry distance t of a sphere of radius r moving from o along the unit direction d.
        /// False when it misses or already overlaps at o (Unity reports no hit for casts starting inside).
        internal virtual bool Cast(Vector3 o, Vector3 d, float r, out float t)
        {
            Vector3 a, b; float cr; Segment(out a, out b, out cr);
            return Shapes.CastCapsule(o, d, a, b, cr + r, out t);
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        internal override void Segment(out Vector3 a, out Vector3 b, out float r)
        {
            a = b = transform.TransformPoint(center);
            Vector3 s = transform.lossyScale;
            r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        /// 0 = X, 1 = Y, 2 = Z axis.
        public int direction { get; set; } = 1;
        internal override void Segment(out Vector3 a, out Vector3 b, out float r)
        {
            Vector3 s = transform.lossyScale;
            int i = direction, j = (i + 1) % 3, k = (i + 2) % 3;
            r = radius * Math.Max(Math.Abs(s[j]), Math.Abs(s[k]));
            Vector3 axis = Vector3.zero; axis[i] = 1f;
            float half = Math.Max(height * Math.Abs(s[i]) * 0.5f - r, 0f);
            Vector3 c = transform.TransformPoint(center), w = (transform.rotation * axis) * half;
            a = c - w; b = c + w;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        /// World centre, unit axes and half extents (no shear assumed).
        internal void Box(out Vector3 c, out Vector3[] ax, out Vector3 h)
        {
            Matrix4x4 m = transform.localToWorldMatrix;
            c = m.MultiplyPoint3x4(center);
            ax = new Vector3[3]; h = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                Vector3 col = m.GetColumn(i);
                float len = col.magnitude;
                ax[i] = len > 1e-12f ? col / len : (i == 0 ? Vector3.right : i == 1 ? Vector3.up : Vector3.forward);
                h[i] = Math.Abs(size[i]) * len * 0.5f;
            }
        }
        public override Bounds bounds
        {
            get
            {
                Vector3 c, h; Vector3[] ax; Box(out c, out ax, out h);
                var e = new Vector3();
                for (int i = 0; i < 3; i++) e[i] = Math.Abs(ax[0][i]) * h.x + Math.Abs(ax[1][i]) * h.y + Math.Abs(ax[2][i]) * h.z;
                return new Bounds(c, e * 2f);
            }
        }
        internal override Vector3 Closest(Vector3 p)
        {
            Vector3 c, h; Vector3[] ax; Box(out c, out ax, out h);
            return Shapes.ClosestOnBox(p, c, ax, h);
        }
        /// How far the point p inside the box is from its nearest face, and that face's outward normal n.
        internal float Exit(Vector3 p, out Vector3 n)
        {
            Vector3 c, h; Vector3[] ax; Box(out c, out ax, out h);
            float depth = float.PositiveInfinity; n = Vector3.up;
            for (int i = 0; i < 3; i++)
            {
                float pi = Vector3.Dot(p - c, ax[i]);
                if (h[i] - Math.Abs(pi) < depth) { depth = h[i] - Math.Abs(pi); n = pi < 0f ? -ax[i] : ax[i]; }
            }
            return depth;
        }
        internal override bool Cast(Vector3 o, Vector3 d, float r, out float t)
        {
            Vector3 c, h; Vector3[] ax; Box(out c, out ax, out h);
            t = 0f;
            if (r > 0f && (Shapes.ClosestOnBox(o, c, ax, h) - o).sqrMagnitude <= r * r) return false;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                // For a sphere cast, each slab is widened by r, which sweeps against a box grown
                // square-cornered by r; near edges and corners this can report a hit sooner than
                // Unity's rounded sweep, or where Unity reports none.
                float oi = Vector3.Dot(o - c, ax[i]), di = Vector3.Dot(d, ax[i]), hi = h[i] + r;
                if (Math.Abs(di) < 1e-12f) { if (oi < -hi || oi > hi) return false; continue; }
                float t1 = (-hi - oi) / di, t2 = (hi - oi) / di;
                if (t1 > t2) { float tt = t1; t1 = t2; t2 = tt; }
                tmin = Math.Max(tmin, t1);
                tmax = Math.Min(tmax, t2);
                if (tmin > tmax) return false;
            }
            if (tmin < 0f) return false;
            t = tmin;
            return true;
        }
    }

    /// Distance helpers shared by the colliders and Physics.
    static class Shapes
    {
        internal static Vector3 ClosestOnSegment(Vector3 p, Vector3 a, Vector3 b)
        {
            Vector3 ab = b - a; float l = ab.sqrMagnitude;
            if (l < 1e-12f) return a;
            return a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / l);
        }
        internal static Vector3 ClosestOnBox(Vector3 p, Vector3 c, Vector3[] ax, Vector3 h)
        {
            Vector3 r = c, d = p - c;
            for (int i = 0; i < 3; i++) r += ax[i] * Mathf.Clamp(Vector3.Dot(d, ax[i]), -h[i], h[i]);
            return r;
        }
        /// Closest points c1 on segment p1-q1 and c2 on p2-q2 (Ericson, Real-Time Collision Detection 5.1.9).
        internal static void ClosestOnSegments(Vector3 p1, Vector3 q1, Vector3 p2, Vector3 q2, out Vector3 c1, out Vector3 c2)
        {
            Vector3 d1 = q1 - p1, d2 = q2 - p2, r = p1 - p2;
            float a = d1.sqrMagnitude, e = d2.sqrMagnitude, f = Vector3.Dot(d2, r), s, t;
            if (a <= 1e-12f && e <= 1e-12f) { s = t = 0f; }
            else if (a <= 1e-12f) { s = 0f; t = Mathf.Clamp01(f / e); }
            else
            {
                float c = Vector3.Dot(d1, r);
                if (e <= 1e-12f) { t = 0f; s = Mathf.Clamp01(-c / a); }
                else
                {
                    float b = Vector3.Dot(d1, d2), den = a * e - b * b;
                    s = den != 0f ? Mathf.Clamp01((b * f - c * e) / den) : 0f;
                    t = (b * s + f) / e;
                    if (t < 0f) { t = 0f; s = Mathf.Clamp01(-c / a); }
                    else if (t > 1f) { t = 1f; s = Mathf.Clamp01((b - c) / a); }
                }
            }
            c1 = p1 + d1 * s; c2 = p2 + d2 * t;
        }
        /// Ray (origin o, unit direction d) against the capsule a-b of radius r (a sphere when a == b).
        internal static bool CastCapsule(Vector3 o, Vector3 d, Vector3 a, Vector3 b, float r, out float t)
        {
            t = float.PositiveInfinity;
            if ((ClosestOnSegment(o, a, b) - o).sqrMagnitude <= r * r) return false;
            foreach (Vector3 c in new[] { a, b })
            {
                Vector3 m = o - c; float bb = Vector3.Dot(m, d), cc = m.sqrMagnitude - r * r, disc = bb * bb - cc;
                if (bb > 0f || disc < 0f) continue;
                float ts = -bb - (float)Math.Sqrt(disc);
                if (ts >= 0f && ts < t) t = ts;
            }
            Vector3 ba = b - a, oa = o - a;
            float baba = ba.sqrMagnitude, bard = Vector3.Dot(ba, d), baoa = Vector3.Dot(ba, oa);
            float k2 = baba - bard * bard, k1 = baba * Vector3.Dot(oa, d) - baoa * bard, k0 = baba * oa.sqrMagnitude - baoa * baoa - r * r * baba;
            float hh = k1 * k1 - k2 * k0;
            if (baba > 1e-12f && k2 > 1e-12f && hh >= 0f)
            {
                float tc = (-k1 - (float)Math.Sqrt(hh)) / k2, y = baoa + tc * bard;
                if (tc >= 0f && y > 0f && y < baba && tc < t) t = tc;
            }
            return !float.IsPositiveInfinity(t);
        }
    }
}
