// Stand-in for Unity's physics, written for this project and kept plain: rigidbodies move by their
// velocity each fixed step, slowed by their drag, forces change velocity, bodies are pushed out of
// static colliders, and trigger messages go to both objects of an overlapping pair where one
// collider is a trigger.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints { None = 0, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126 }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public RigidbodyConstraints constraints { get; set; }

        public void AddForce(Vector3 force) => velocity += force * (Time.fixedDeltaTime / mass);
    }

    public abstract class Collider : Component
    {
        bool enabledFlag = true;
        public bool enabled { get => enabledFlag; set => enabledFlag = value; }
        public bool isTrigger { get; set; }
        /// <summary>Declared again on each collider type, as the engine declares it there.</summary>
        public abstract Vector3 center { get; set; }
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        internal Vector3 WorldCenter => transform.TransformPoint(center);
        internal float Scale
        {
            get { Vector3 s = transform.lossyScale; return Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); }
        }
        /// <summary>Radius of a sphere around the collider, for pairs where neither side is a sphere.</summary>
        internal abstract float BoundingRadius { get; }
        public abstract Vector3 ClosestPoint(Vector3 p);
        /// <summary>Distance along the ray to the surface, or -1.</summary>
        internal abstract float RayDistance(Ray ray);
        internal bool Live => enabled && gameObject != null && gameObject.activeInHierarchy && !destroyed;
    }

    public class SphereCollider : Collider
    {
        public override Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        internal override float BoundingRadius => radius * Scale;
        public override Vector3 ClosestPoint(Vector3 p)
        {
            Vector3 d = p - WorldCenter;
            return d.magnitude <= BoundingRadius ? p : WorldCenter + d.normalized * BoundingRadius;
        }
        internal override float RayDistance(Ray ray) => Physics.RaySphere(ray, WorldCenter, BoundingRadius);
    }

    public class BoxCollider : Collider
    {
        public override Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override float BoundingRadius => Vector3.Scale(size, transform.lossyScale).magnitude / 2f;
        public override Vector3 ClosestPoint(Vector3 p)
        {
            Vector3 l = transform.InverseTransformPoint(p) - center, h = size / 2f;
            l = new Vector3(Mathf.Clamp(l.x, -h.x, h.x), Mathf.Clamp(l.y, -h.y, h.y), Mathf.Clamp(l.z, -h.z, h.z));
            return transform.TransformPoint(l + center);
        }
        internal override float RayDistance(Ray ray)
        {
            Vector3 o = transform.InverseTransformPoint(ray.origin) - center;
            Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - center - o;
            Vector3 h = size / 2f;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, hs = { h.x, h.y, h.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(ds[i]) < 1e-8f) { if (Math.Abs(os[i]) > hs[i]) return -1; continue; }
                float a = (-hs[i] - os[i]) / ds[i], b = (hs[i] - os[i]) / ds[i];
                near = Math.Max(near, Math.Min(a, b)); far = Math.Min(far, Math.Max(a, b));
            }
            if (near > far || far < 0) return -1;
            return Math.Max(near, 0f);
        }
    }

    public class CapsuleCollider : Collider
    {
        public override Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;
        internal override float BoundingRadius => Math.Max(radius, height / 2f) * Scale;
        Vector3 Axis => transform.rotation * (direction == 0 ? Vector3.right : direction == 2 ? Vector3.forward : Vector3.up);
        public override Vector3 ClosestPoint(Vector3 p)
        {
            float half = Math.Max(0f, height / 2f - radius) * Scale;
            Vector3 c = WorldCenter, axis = Axis;
            Vector3 onAxis = c + axis * Mathf.Clamp(Vector3.Dot(p - c, axis), -half, half);
            Vector3 d = p - onAxis;
            float r = radius * Scale;
            return d.magnitude <= r ? p : onAxis + d.normalized * r;
        }
        /// <summary>
        /// The ray is tested against the capsule's bounding sphere, so it can report a hit in empty
        /// space beside the capsule, while Unity tests the capsule shape itself.
        /// </summary>
        internal override float RayDistance(Ray ray) => Physics.RaySphere(ray, WorldCenter, BoundingRadius);
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Reset() => touching.Clear();

        static List<Collider> Colliders() =>
            Object.FindObjectsOfType(typeof(Collider)).Cast<Collider>().Where(c => c.Live).ToList();

        public static Collider[] OverlapSphere(Vector3 position, float radius) =>
            Colliders().Where(c => Vector3.Distance(c.ClosestPoint(position), position) <= radius).ToArray();

        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = float.PositiveInfinity)
        {
            hit = default;
            float best = float.PositiveInfinity;
            foreach (Collider c in Colliders())
            {
                float d = c.RayDistance(ray);
                // d == 0: the ray starts inside this collider, which Unity's raycasts don't report.
                if (d <= 0 || d > maxDistance || d >= best) continue;
                best = d;
                Vector3 p = ray.GetPoint(d);
                // The normal runs from the collider's center to the hit point, while Unity gives
                // the surface normal, which differs on boxes and capsules.
                hit = new RaycastHit { collider = c, point = p, distance = d, normal = (p - c.WorldCenter).normalized };
            }
            return best != float.PositiveInfinity;
        }

        internal static float RaySphere(Ray ray, Vector3 c, float r)
        {
            Vector3 m = ray.origin - c;
            float b = Vector3.Dot(m, ray.direction), q = Vector3.Dot(m, m) - r * r;
            if (q <= 0) return 0;
            float disc = b * b - q;
            if (b > 0 || disc < 0) return -1;
            return -b - (float)Math.Sqrt(disc);
        }

        static bool Overlap(Collider a, Collider b)
        {
            if (b is SphereCollider) (a, b) = (b, a);
            Vector3 ca = a.WorldCenter;
            return Vector3.Distance(b.ClosestPoint(ca), ca) <= a.BoundingRadius;
        }

        internal static void Step(float dt)
        {
            List<Collider> colliders = Colliders();
            foreach (Rigidbody rb in Object.FindObjectsOfType(typeof(Rigidbody)).Cast<Rigidbody>())
            {
                if (rb.isKinematic) continue;
                if (rb.useGravity) rb.velocity += gravity * dt;
                rb.velocity *= Mathf.Clamp01(1f - rb.drag * dt);
                Transform t = rb.transform;
                // Position constraints are not applied, so a body with FreezePosition still moves,
                // unlike Unity.
                t.position += rb.velocity * dt;
                // Any single frozen rotation axis stops all rotation here, while Unity freezes
                // only the named axes.
                if ((rb.constraints & RigidbodyConstraints.FreezeRotation) == 0 && rb.angularVelocity.sqrMagnitude > 0)
                    t.rotation = Quaternion.AngleAxis(rb.angularVelocity.magnitude * dt * Mathf.Rad2Deg, rb.angularVelocity) * t.rotation;
                PushOut(rb, colliders);
            }

            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    // No Rigidbody is needed for a trigger pair here, while Unity sends trigger
                    // messages only when at least one of the two objects has one.
                    if ((a.isTrigger || b.isTrigger) && a.transform.root != b.transform.root && Overlap(a, b)) now.Add((a, b));
                }
            foreach (var pair in now) Send(pair, touching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
            foreach (var pair in touching.Where(p => !now.Contains(p)).ToList())
                if (pair.Item1 && pair.Item2) Send(pair, "OnTriggerExit");
            touching = now;
        }

        /// <summary>A moving body's solid collider is kept outside the solid colliders of static objects.</summary>
        static void PushOut(Rigidbody rb, List<Collider> colliders)
        {
            Collider own = rb.GetComponents<Collider>().FirstOrDefault(c => c.Live && !c.isTrigger);
            if (own == null) return;
            foreach (Collider other in colliders)
            {
                if (other.isTrigger || other.transform.root == rb.transform.root) continue;
                Rigidbody orb = other.attachedRigidbody;
                // Only colliders with no Rigidbody or a kinematic one push bodies, so two moving
                // bodies pass through each other, unlike Unity.
                if (orb != null && !orb.isKinematic) continue;
                Vector3 c = own.WorldCenter, p = other.ClosestPoint(c);
                Vector3 outward = c - p;
                float r = own.BoundingRadius, dist = outward.magnitude;
                if (dist >= r) continue;
                if (dist < 1e-5f) { outward = c - other.WorldCenter; }
                Vector3 n = outward.normalized;
                rb.transform.position += n * (r - dist);
                float into = Vector3.Dot(rb.velocity, n);
                if (into < 0) rb.velocity -= n * into;
            }
        }

        static void Send((Collider a, Collider b) pair, string message)
        {
            Deliver(pair.a, pair.b, message);
            Deliver(pair.b, pair.a, message);
        }

        static void Deliver(Collider to, Collider other, string message)
        {
            var targets = new List<GameObject> { to.gameObject };
            Rigidbody rb = to.attachedRigidbody;
            if (rb != null && rb.gameObject != to.gameObject) targets.Add(rb.gameObject);
            foreach (GameObject go in targets)
                foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
                    if (mb.enabled && !mb.destroyed && go.activeInHierarchy) Host.Call(mb, message, other);
        }
    }
}
