// Stand-in for the engine's physics: axis-aligned colliders, ray and line casts, the character
// controller, rigidbodies with gravity and landing, and trigger messages.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Collisions use axis-aligned boxes, with sphere colliders tested as true spheres, for
    /// overlap, ray entry and landing checks. A character controller moves along x and then z,
    /// undoing any step that newly overlaps a solid collider, then snaps a downward move onto the
    /// highest solid top within the fall or drops freely; rigidbodies with a collider land the same
    /// way after gravity and forces. Physics.Step moves rigidbodies on active objects, collects
    /// overlapping pairs with a trigger and a controller or rigidbody, and sends enter, stay and
    /// exit messages to both sides by comparing with the previous step's pairs.
    /// </summary>
    public class Collider : Component
    {
        static int nextId;
        internal readonly int id = nextId++;
        public bool isTrigger;
        public bool enabled = true;
        public Vector3 center;

        // Axis-aligned bounds; rotation is ignored.
        internal virtual void Bounds(out Vector3 min, out Vector3 max) { min = max = transform.position + center; }
        internal virtual bool IsSphere(out Vector3 c, out float r) { c = Vector3.zero; r = 0; return false; }
        internal bool Live => !destroyed && enabled && gameObject.activeInHierarchy;

        internal bool Contains(Vector3 p)
        {
            if (IsSphere(out Vector3 c, out float r)) return (p - c).magnitude < r;
            Bounds(out Vector3 min, out Vector3 max);
            return p.x > min.x && p.x < max.x && p.y > min.y && p.y < max.y && p.z > min.z && p.z < max.z;
        }

        internal bool Overlaps(Collider o)
        {
            if (IsSphere(out Vector3 c, out float r))
            {
                if (o.IsSphere(out Vector3 oc, out float or)) return (c - oc).magnitude < r + or;
                o.Bounds(out Vector3 mn, out Vector3 mx);
                return (Clamp(c, mn, mx) - c).magnitude < r;
            }
            if (o.IsSphere(out _, out _)) return o.Overlaps(this);
            Bounds(out Vector3 a0, out Vector3 a1);
            o.Bounds(out Vector3 b0, out Vector3 b1);
            return Physics.BoxesOverlap(a0, a1, b0, b1);
        }

        static Vector3 Clamp(Vector3 p, Vector3 mn, Vector3 mx) =>
            new Vector3(Mathf.Clamp(p.x, mn.x, mx.x), Mathf.Clamp(p.y, mn.y, mx.y), Mathf.Clamp(p.z, mn.z, mx.z));

        // Distance along a unit direction to where the ray enters, or -1.
        internal float Enter(Vector3 o, Vector3 d, out Vector3 normal)
        {
            normal = Vector3.zero;
            if (IsSphere(out Vector3 c, out float r))
            {
                Vector3 oc = o - c;
                float b = Vector3.Dot(oc, d), disc = b * b - (Vector3.Dot(oc, oc) - r * r);
                if (disc < 0) return -1;
                float t = -b - System.MathF.Sqrt(disc);
                normal = (o + d * t - c).normalized;
                return t;
            }
            Bounds(out Vector3 min, out Vector3 max);
            float tmin = 0, tmax = float.MaxValue;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, mins = { min.x, min.y, min.z }, maxs = { max.x, max.y, max.z };
            for (int i = 0; i < 3; i++)
            {
                if (System.MathF.Abs(ds[i]) < 1e-8f)
                {
                    if (os[i] < mins[i] || os[i] > maxs[i]) return -1;
                    continue;
                }
                float t1 = (mins[i] - os[i]) / ds[i], t2 = (maxs[i] - os[i]) / ds[i];
                if (System.MathF.Min(t1, t2) > tmin)
                {
                    tmin = System.MathF.Min(t1, t2);
                    normal = Vector3.zero;
                    if (i == 0) normal.x = -System.MathF.Sign(ds[i]);
                    else if (i == 1) normal.y = -System.MathF.Sign(ds[i]);
                    else normal.z = -System.MathF.Sign(ds[i]);
                }
                tmax = System.MathF.Min(tmax, System.MathF.Max(t1, t2));
            }
            return tmin <= tmax ? tmin : -1;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        internal override void Bounds(out Vector3 min, out Vector3 max)
        {
            Vector3 c = transform.position + center;
            min = c - size / 2;
            max = c + size / 2;
        }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        internal override void Bounds(out Vector3 min, out Vector3 max)
        {
            Vector3 c = transform.position + center;
            min = c - Vector3.one * radius;
            max = c + Vector3.one * radius;
        }
        internal override bool IsSphere(out Vector3 c, out float r)
        {
            c = transform.position + center;
            r = radius;
            return true;
        }
    }

    /// <summary>
    /// The controller is a radius-by-height box here, unlike Unity's capsule, so its corners catch
    /// where a capsule would slide past.
    /// </summary>
    public class CharacterController : Collider
    {
        public float radius = 0.5f;
        public float height = 2;
        public bool isGrounded { get; private set; }
        public Vector3 velocity { get; private set; }

        internal override void Bounds(out Vector3 min, out Vector3 max)
        {
            Vector3 c = transform.position + center, half = new Vector3(radius, height / 2, radius);
            min = c - half;
            max = c + half;
        }

        // Stopped sideways by solid colliders; lands on a collider's top when coming down onto it.
        public void Move(Vector3 motion)
        {
            Vector3 start = transform.position;
            foreach (Vector3 step in new[] { new Vector3(motion.x, 0, 0), new Vector3(0, 0, motion.z) })
            {
                Vector3 from = transform.position;
                transform.position = from + step;
                if (Physics.Blocking(this, from)) transform.position = from;
            }
            isGrounded = motion.y < 0 && Physics.Land(this, motion.y);
            if (!isGrounded) transform.position += new Vector3(0, motion.y, 0);
            velocity = (transform.position - start) / Time.deltaTime;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        Vector3 force;
        Vector3? moveTo;

        // Mass 1, applied over the next fixed step.
        public void AddForce(Vector3 f) { force += f; }
        public void MovePosition(Vector3 position) { moveTo = position; }

        internal void Step()
        {
            if (moveTo.HasValue) transform.position = moveTo.Value;
            moveTo = null;
            velocity += (Physics.gravity + force) * Time.deltaTime;
            force = Vector3.zero;
            Vector3 d = velocity * Time.deltaTime;
            // Sideways rigidbody motion is never checked against colliders here, unlike Unity,
            // where a solid collider stops the body.
            transform.position += new Vector3(d.x, 0, d.z);
            Collider body = GetComponent<Collider>();
            if (d.y < 0 && body != null && Physics.Land(body, d.y)) velocity.y = 0;
            else transform.position += new Vector3(0, d.y, 0);
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~4;
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        const float Eps = 1e-3f;
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static List<Collider> Colliders() =>
            Engine.objects.SelectMany(o => o.components).OfType<Collider>().Where(c => c.Live).ToList();

        internal static bool BoxesOverlap(Vector3 a0, Vector3 a1, Vector3 b0, Vector3 b1) =>
            a0.x < b1.x - Eps && a1.x > b0.x + Eps && a0.y < b1.y - Eps && a1.y > b0.y + Eps && a0.z < b1.z - Eps && a1.z > b0.z + Eps;

        // A solid collider that overlaps the mover now but did not at its previous position.
        internal static bool Blocking(Collider mover, Vector3 from)
        {
            List<Collider> hits = Colliders().Where(c => !c.isTrigger && c.gameObject != mover.gameObject && c.Overlaps(mover)).ToList();
            if (hits.Count == 0) return false;
            Vector3 now = mover.transform.position;
            mover.transform.position = from;
            bool blocked = hits.Any(c => !c.Overlaps(mover));
            mover.transform.position = now;
            return blocked;
        }

        // Moves the body down by dy unless a solid top lies in the way; then it rests on that top.
        internal static bool Land(Collider body, float dy)
        {
            body.Bounds(out Vector3 b0, out Vector3 b1);
            float best = float.MinValue;
            foreach (Collider c in Colliders())
            {
                if (c.isTrigger || c.gameObject == body.gameObject) continue;
                c.Bounds(out Vector3 c0, out Vector3 c1);
                bool across = b0.x < c1.x - Eps && b1.x > c0.x + Eps && b0.z < c1.z - Eps && b1.z > c0.z + Eps;
                if (across && c1.y <= b0.y + Eps && c1.y >= b0.y + dy) best = System.MathF.Max(best, c1.y);
            }
            if (best == float.MinValue) return false;
            body.transform.position += new Vector3(0, best - b0.y, 0);
            return true;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit) =>
            Raycast(origin, direction, out hit, float.MaxValue);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance) =>
            Raycast(origin, direction, out hit, maxDistance, DefaultRaycastLayers);

        // The nearest solid collider hit; one that contains the start is not hit.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = new RaycastHit { distance = float.MaxValue };
            Vector3 d = direction.normalized;
            foreach (Collider c in Colliders())
            {
                // Trigger colliders are always skipped here, unlike Unity, whose raycasts hit
                // triggers by default.
                if (c.isTrigger || (layerMask & (1 << c.gameObject.layer)) == 0 || c.Contains(origin)) continue;
                float t = c.Enter(origin, d, out Vector3 normal);
                if (t >= 0 && t <= maxDistance && t < hit.distance)
                    hit = new RaycastHit { point = origin + d * t, normal = normal, distance = t, collider = c };
            }
            return hit.collider != null;
        }

        public static bool Linecast(Vector3 start, Vector3 end, int layerMask) => Linecast(start, end, out _, layerMask);
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hit) => Linecast(start, end, out hit, DefaultRaycastLayers);
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hit, int layerMask) =>
            Raycast(start, end - start, out hit, (end - start).magnitude, layerMask);

        // Moves the rigidbodies, then sends trigger messages to both objects of each pair.
        internal static void Step()
        {
            foreach (Rigidbody rb in Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<Rigidbody>().ToList())
                rb.Step();
            List<Collider> all = Colliders();
            var now = new HashSet<(Collider, Collider)>();
            foreach (Collider a in all)
            {
                if (a.GetComponent<CharacterController>() == null && a.GetComponent<Rigidbody>() == null) continue;
                foreach (Collider b in all)
                {
                    if (b.gameObject == a.gameObject || !(a.isTrigger || b.isTrigger) || !a.Overlaps(b)) continue;
                    now.Add(a.id < b.id ? (a, b) : (b, a));
                }
            }
            foreach (var p in touching.Where(p => !now.Contains(p) && !p.Item1.destroyed && !p.Item2.destroyed).ToList())
                Message(p, "OnTriggerExit");
            foreach (var p in now)
            {
                if (!touching.Contains(p)) Message(p, "OnTriggerEnter");
                Message(p, "OnTriggerStay");
            }
            touching = now;
        }

        static void Message((Collider, Collider) pair, string message)
        {
            Tell(pair.Item1, pair.Item2, message);
            Tell(pair.Item2, pair.Item1, message);
        }

        static void Tell(Collider self, Collider other, string message)
        {
            foreach (MonoBehaviour b in self.gameObject.components.OfType<MonoBehaviour>().ToList())
            {
                if (Engine.Live(b)) Engine.Send(b, message, other);
            }
        }
    }
}
