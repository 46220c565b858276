// Stand-in for UnityEngine's physics, kept plain: every collider is an axis-aligned box, bodies move by
// their velocity (and gravity) each fixed step, overlaps starting or ending send trigger/collision messages.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger { get; set; }
        internal Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        /// <summary>World centre and half size of the box.</summary>
        internal (Vector3, Vector3) Box(Vector3 size) {
            Vector3 s = transform.lossyScale;
            size = Vector3.Scale(size, new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
            // The box sits on the transform's position and never turns with it. In Unity a
            // BoxCollider has a center offset and rotates with its transform.
            return (transform.position, size / 2);
        }

        /// <summary>
        /// A MeshCollider gets this unit box too, while Unity collides against the shape of its
        /// mesh.
        /// </summary>
        internal virtual (Vector3, Vector3) Bounds => Box(Vector3.one);
    }

    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;
        internal override (Vector3, Vector3) Bounds => Box(size);
    }

    public class MeshCollider : Collider { }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
    }

    public class Collision
    {
        public GameObject gameObject => collider.gameObject;
        public Collider collider { get; internal set; }
        public ContactPoint[] contacts { get; internal set; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public float mass { get; set; } = 1;
        public bool useGravity { get; set; } = true;

        /// <summary>A force over one fixed step.</summary>
        public void AddForce(Vector3 force) { velocity += force / mass * Time.fixedDeltaTime; }
    }

    public static class Physics
    {
        static readonly Vector3 gravity = new Vector3(0, -9.81f, 0);
        internal static readonly HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        static IEnumerable<Collider> Active => Object.FindObjectsOfType<Collider>();

        static bool Slab(float o, float d, float min, float max, ref float t0, ref float t1) {
            if (Mathf.Abs(d) < 1e-9f) return o >= min && o <= max;
            float a = (min - o) / d, b = (max - o) / d;
            t0 = Mathf.Max(t0, Mathf.Min(a, b));
            t1 = Mathf.Min(t1, Mathf.Max(a, b));
            return t0 <= t1;
        }

        /// <summary>The nearest collider on the ray among the layers of the mask; colliders around the origin are not hit.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) {
            hitInfo = default;
            Vector3 d = direction.normalized;
            float best = maxDistance;
            foreach (Collider c in Active) {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                (Vector3 center, Vector3 half) = c.Bounds;
                Vector3 min = center - half, max = center + half;
                float t0 = float.NegativeInfinity, t1 = float.PositiveInfinity;
                if (!Slab(origin.x, d.x, min.x, max.x, ref t0, ref t1) || !Slab(origin.y, d.y, min.y, max.y, ref t0, ref t1)
                    || !Slab(origin.z, d.z, min.z, max.z, ref t0, ref t1) || t0 < 0 || t0 > best) continue;
                best = t0;
                hitInfo = new RaycastHit { point = origin + d * t0, distance = t0, collider = c };
            }
            return hitInfo.collider != null;
        }

        internal static void Step(float dt) {
            foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>()) {
                if (body.useGravity) body.velocity += gravity * dt;
                body.transform.position += body.velocity * dt;
            }
            Collider[] all = Active.ToArray();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Length; i++) {
                for (int j = i + 1; j < all.Length; j++) {
                    Collider a = all[i], b = all[j];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if (ra == null && rb == null || ra == rb) continue;
                    (Vector3 ca, Vector3 ha) = a.Bounds;
                    (Vector3 cb, Vector3 hb) = b.Bounds;
                    Vector3 lo = new Vector3(Mathf.Max(ca.x - ha.x, cb.x - hb.x), Mathf.Max(ca.y - ha.y, cb.y - hb.y), Mathf.Max(ca.z - ha.z, cb.z - hb.z));
                    Vector3 hi = new Vector3(Mathf.Min(ca.x + ha.x, cb.x + hb.x), Mathf.Min(ca.y + ha.y, cb.y + hb.y), Mathf.Min(ca.z + ha.z, cb.z + hb.z));
                    // Overlapping solid colliders are only reported here and pass through each
                    // other. Unity pushes non-trigger colliders apart.
                    if (lo.x > hi.x || lo.y > hi.y || lo.z > hi.z) continue;
                    now.Add((a, b));
                    if (!contacts.Contains((a, b))) Notify(a, b, "Enter", (lo + hi) / 2);
                }
            }
            foreach ((Collider a, Collider b) in contacts.ToArray()) {
                if (!now.Contains((a, b)) && a && b && a.gameObject.activeInHierarchy && b.gameObject.activeInHierarchy) {
                    Notify(a, b, "Exit", (a.Bounds.Item1 + b.Bounds.Item1) / 2);
                }
            }
            contacts.Clear();
            contacts.UnionWith(now);
        }

        static void Notify(Collider a, Collider b, string phase, Vector3 point) {
            bool trigger = a.isTrigger || b.isTrigger;
            foreach ((Collider self, Collider other) in new[] { (a, b), (b, a) }) {
                // The contact point is the middle of the overlap box. Unity reports points on the
                // colliders' surfaces.
                object arg = trigger ? other : new Collision { collider = other, contacts = new[] { new ContactPoint { point = point } } };
                string message = (trigger ? "OnTrigger" : "OnCollision") + phase;
                Rigidbody body = self.attachedRigidbody;
                Engine.SendToAll(self.gameObject, message, arg);
                if (body != null && body.gameObject != self.gameObject) Engine.SendToAll(body.gameObject, message, arg);
            }
        }
    }
}
