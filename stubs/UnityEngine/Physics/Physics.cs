// Stand-in for UnityEngine.Physics (queries against the live colliders, the fixed-step integration of rigidbodies, the
// push-out of moving bodies from solid colliders and the trigger/collision messages), RaycastHit, Collision and
// QueryTriggerInteraction.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }

    /// <summary>
    /// Holds only the collider, point and distance; Unity's RaycastHit also gives the normal, the
    /// collider, the rigidbody and more.
    /// </summary>
    public struct RaycastHit
    {
        Collider m_Collider; Vector3 m_Point; float m_Distance;
        internal RaycastHit(Collider c, Vector3 point, float distance) { m_Collider = c; m_Point = point; m_Distance = distance; }
        public Vector3 point { get { return m_Point; } set { m_Point = value; } }
        public float distance { get { return m_Distance; } set { m_Distance = value; } }
        public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
    }

    /// <summary>
    /// Empty here, so collision messages carry no contacts, impulse or other body, unlike Unity's
    /// Collision, which describes the other collider and the contact points.
    /// </summary>
    public class Collision { }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
        public static bool queriesHitTriggers { get; set; } = true;

        static IEnumerable<Collider> Candidates(int layerMask, QueryTriggerInteraction q)
        {
            bool triggers = q == QueryTriggerInteraction.Collide || (q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
                if (c.Live && (layerMask & (1 << c.gameObject.layer)) != 0 && (triggers || !c.isTrigger)) yield return c;
        }

        static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float radius, float maxDistance, int layerMask, QueryTriggerInteraction q)
        {
            var hits = new List<RaycastHit>();
            Vector3 d = direction.normalized;
            if (d.sqrMagnitude < 0.5f) return hits;
            foreach (Collider c in Candidates(layerMask, q))
            {
                float t;
                if (!c.Cast(origin, d, radius, out t) || t > maxDistance) continue;
                Vector3 at = origin + d * t;
                hits.Add(new RaycastHit(c, radius > 0f ? c.Closest(at) : at, t));
            }
            // Sorted nearest first, so RaycastAll returns hits in distance order, whereas Unity
            // gives RaycastAll results in no set order.
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }
        static bool First(List<RaycastHit> hits, out RaycastHit hit) { hit = hits.Count > 0 ? hits[0] : new RaycastHit(); return hits.Count > 0; }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Cast(origin, direction, 0f, maxDistance, layerMask, queryTriggerInteraction).Count > 0;
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return First(Cast(origin, direction, 0f, maxDistance, layerMask, queryTriggerInteraction), out hitInfo);
        }
        public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Raycast(ray.origin, ray.direction, maxDistance, layerMask, queryTriggerInteraction);
        }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Cast(origin, direction, 0f, maxDistance, layerMask, queryTriggerInteraction).ToArray();
        }
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return RaycastAll(ray.origin, ray.direction, maxDistance, layerMask, queryTriggerInteraction);
        }
        public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            RaycastHit hit; return Linecast(start, end, out hit, layerMask, queryTriggerInteraction);
        }
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Raycast(start, end - start, out hitInfo, (end - start).magnitude, layerMask, queryTriggerInteraction);
        }
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return First(Cast(origin, direction, radius, maxDistance, layerMask, queryTriggerInteraction), out hitInfo);
        }
        public static bool SphereCast(Ray ray, float radius, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Cast(ray.origin, ray.direction, radius, maxDistance, layerMask, queryTriggerInteraction).Count > 0;
        }
        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return SphereCast(ray.origin, radius, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            var found = new List<Collider>();
            foreach (Collider c in Candidates(layerMask, queryTriggerInteraction))
                if ((c.Closest(position) - position).sqrMagnitude <= radius * radius) found.Add(c);
            return found.ToArray();
        }

        // ---- simulation: called by the player loop once per fixed step, after FixedUpdate.
        // As the engine does, a solid (non-trigger) contact pushes its moving (non-kinematic) bodies out along the shortest
        // way, two such bodies sharing the way by mass, and takes the velocity into the other collider; triggers only report.
        struct Contact { public Collider a, b; public bool trigger; }
        static Dictionary<long, Contact> s_Contacts = new Dictionary<long, Contact>();

        internal static void Step(float dt)
        {
            foreach (Rigidbody rb in Object.FindObjectsOfType<Rigidbody>()) rb.Integrate(dt);

            Collider[] all = Array.FindAll(Object.FindObjectsOfType<Collider>(), c => c.Live);
            var rbs = new Rigidbody[all.Length]; var bounds = new Bounds[all.Length];
            for (int i = 0; i < all.Length; i++) { rbs[i] = all[i].attachedRigidbody; bounds[i] = all[i].bounds; }
            var now = new Dictionary<long, Contact>();
            for (int i = 0; i < all.Length; i++)
                for (int j = i + 1; j < all.Length; j++)
                {
                    Rigidbody ra = rbs[i], rb = rbs[j];
                    if (ra == null && rb == null || ra != null && ra == rb) continue;
                    bool trigger = all[i].isTrigger || all[j].isTrigger;
                    if (!trigger && !(ra != null && !ra.isKinematic || rb != null && !rb.isKinematic)) continue;
                    Vector3 n; float depth;
                    if (!bounds[i].Intersects(bounds[j]) || !Overlap(all[i], all[j], out n, out depth)) continue;
                    Collider a = all[i], b = all[j];
                    if (a.GetInstanceID() > b.GetInstanceID()) { var t = a; a = b; b = t; }
                    now[((long)a.GetInstanceID() << 32) ^ (uint)b.GetInstanceID()] = new Contact { a = a, b = b, trigger = trigger };
                }
            foreach (Contact c in now.Values) if (!c.trigger) Separate(c.a, c.b);
            var previous = s_Contacts;
            s_Contacts = now;
            foreach (var kv in now) Notify(kv.Value, previous.ContainsKey(kv.Key) ? "Stay" : "Enter");
            var live = new HashSet<Collider>(all);
            foreach (var kv in previous)
                if (!now.ContainsKey(kv.Key) && live.Contains(kv.Value.a) && live.Contains(kv.Value.b) && kv.Value.a.Live && kv.Value.b.Live)
                    Notify(kv.Value, "Exit");
        }

        static void Notify(Contact c, string phase)
        {
            if (c.trigger) { Send(c.a, "OnTrigger" + phase, c.b); Send(c.b, "OnTrigger" + phase, c.a); return; }
            Send(c.a, "OnCollision" + phase, new Collision());
            Send(c.b, "OnCollision" + phase, new Collision());
        }
        /// Sent to the collider's object and, when the Rigidbody sits on another object, to that one too.
        static void Send(Collider to, string message, object arg)
        {
            if (!to.Live) return;
            GameObject go = to.gameObject;
            go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            Rigidbody rb = to.attachedRigidbody;
            if (rb != null && rb.gameObject != go && rb.gameObject.activeInHierarchy) rb.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }

        /// Moves the bodies of a solid contact apart (positions computed anew: an earlier push may have moved them).
        static void Separate(Collider a, Collider b)
        {
            Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
            bool ma = ra != null && !ra.isKinematic, mb = rb != null && !rb.isKinematic;
            Vector3 n; float depth;
            if (!Overlap(a, b, out n, out depth)) return;
            if (ma) Push(ra, n, depth * (mb ? rb.mass / (ra.mass + rb.mass) : 1f));
            if (mb) Push(rb, -n, depth * (ma ? ra.mass / (ra.mass + rb.mass) : 1f));
        }
        /// <summary>
        /// Only moves the body and removes its velocity into the contact: no bounce, friction or
        /// spin comes from a contact here, unlike Unity's solver.
        /// </summary>
        static void Push(Rigidbody body, Vector3 n, float depth)
        {
            body.transform.position += n * depth;
            float into = Vector3.Dot(body.velocity, n);
            if (into < 0f) body.velocity -= n * into;
        }

        /// Whether x and y overlap; n is the shortest way out for x (unit, away from y) and depth how far it is.
        static bool Overlap(Collider x, Collider y, out Vector3 n, out float depth)
        {
            var bx = x as BoxCollider; var by = y as BoxCollider;
            if (bx != null && by != null) return BoxBox(bx, by, out n, out depth);
            if (bx != null) { bool o = Overlap(y, x, out n, out depth); n = -n; return o; }
            Vector3 a, b, p, q; float r; x.Segment(out a, out b, out r);
            n = Vector3.up; depth = 0f;
            if (by == null)
            {
                Vector3 c, d; float s; y.Segment(out c, out d, out s);
                Shapes.ClosestOnSegments(a, b, c, d, out p, out q);
                r += s;
            }
            else
            {
                // Sphere/capsule against a box: alternate closest points between the convex box and the segment.
                p = (a + b) * 0.5f;
                for (int k = 0; k < 6; k++) { q = by.Closest(p); p = Shapes.ClosestOnSegment(q, a, b); }
                q = by.Closest(p);
                if (q == p) { depth = by.Exit(p, out n) + r; return true; }
            }
            float dist = (p - q).magnitude;
            if (dist > r) return false;
            if (dist > 1e-6f) n = (p - q) / dist;
            depth = r - dist;
            return true;
        }

        /// Separating-axis test of two oriented boxes; the axis of least overlap is the way out.
        static bool BoxBox(BoxCollider x, BoxCollider y, out Vector3 n, out float depth)
        {
            Vector3 ca, ha, cb, hb; Vector3[] A, B;
            x.Box(out ca, out A, out ha); y.Box(out cb, out B, out hb);
            var axes = new List<Vector3>(15);
            axes.AddRange(A); axes.AddRange(B);
            for (int i = 0; i < 3; i++) for (int j = 0; j < 3; j++) { Vector3 c = Vector3.Cross(A[i], B[j]); if (c.sqrMagnitude > 1e-8f) axes.Add(c.normalized); }
            Vector3 d = cb - ca;
            n = Vector3.up; depth = float.PositiveInfinity;
            foreach (Vector3 L in axes)
            {
                float ra = 0f, rb = 0f, dl = Vector3.Dot(d, L);
                for (int i = 0; i < 3; i++) { ra += ha[i] * Math.Abs(Vector3.Dot(A[i], L)); rb += hb[i] * Math.Abs(Vector3.Dot(B[i], L)); }
                if (Math.Abs(dl) > ra + rb) return false;
                if (ra + rb - Math.Abs(dl) < depth) { depth = ra + rb - Math.Abs(dl); n = dl > 0f ? -L : L; }
            }
            return true;
        }
    }
}
