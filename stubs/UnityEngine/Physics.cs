// Stand-in for Unity's physics, plain: rigidbodies fall under gravity and take forces as
// impulses, box and sphere colliders answer ray queries (triggers too). No collision response.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Impulse }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;

        /// <summary>Every force is an impulse on a body of mass 1.</summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Impulse) { velocity += force; }

        /// <summary>
        /// The position is ignored and no torque is added here, whereas in Unity a force applied
        /// away from the centre of mass also spins the body.
        /// </summary>
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Impulse) { AddForce(force, mode); }

        /// <summary>Pushes away from the point, fading to nothing at the radius.</summary>
        public void AddExplosionForce(float force, Vector3 explosionPosition, float radius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Impulse)
        {
            Vector3 away = transform.position - explosionPosition;
            float distance = away.magnitude;
            if (distance > radius) return;
            Vector3 dir = distance > 1e-5f ? away / distance : Vector3.up;
            AddForce((dir + Vector3.up * upwardsModifier).normalized * force * (1f - distance / radius), mode);
        }
    }

    public abstract class Collider : Component
    {
        public bool isTrigger;
        public bool enabled = true;
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

        /// <summary>Distance along the ray to the first crossing, or -1.</summary>
        internal abstract float Intersect(Vector3 origin, Vector3 direction, out Vector3 normal);
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        internal override float Intersect(Vector3 origin, Vector3 direction, out Vector3 normal)
        {
            Vector3 o = transform.InverseTransformPoint(origin), d = transform.InverseTransformVector(direction);
            float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
            int axis = 0;
            normal = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                float half = size[i] * 0.5f;
                if (Mathf.Abs(d[i]) < 1e-8f)
                {
                    if (o[i] < -half || o[i] > half) return -1;
                    continue;
                }
                float t1 = (-half - o[i]) / d[i], t2 = (half - o[i]) / d[i];
                if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; }
                if (t1 > enter) { enter = t1; axis = i; }
                if (t2 < exit) exit = t2;
            }
            if (enter > exit || exit < 0) return -1;
            Vector3 n = Vector3.zero;
            n[axis] = d[axis] > 0 ? -1 : 1;
            normal = transform.TransformDirection(n);
            // A ray that starts inside this box hits it at distance 0 here, and the sphere below
            // does the same, whereas Unity's raycasts skip colliders that contain the ray's
            // origin.
            return Mathf.Max(enter, 0);
        }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;

        internal override float Intersect(Vector3 origin, Vector3 direction, out Vector3 normal)
        {
            Vector3 c = transform.position, s = transform.lossyScale;
            float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
            Vector3 m = origin - c;
            float b = Vector3.Dot(m, direction), cc = Vector3.Dot(m, m) - r * r;
            normal = Vector3.zero;
            if (cc > 0 && b > 0) return -1;
            float disc = b * b - cc;
            if (disc < 0) return -1;
            float t = Mathf.Max(-b - Mathf.Sqrt(disc), 0);
            normal = (origin + direction * t - c).normalized;
            return t;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider;
        public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);

        /// <summary>Every active, enabled collider that the ray crosses within the distance, in no set order.</summary>
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity)
        {
            direction = direction.normalized;
            var hits = new List<RaycastHit>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.enabled) continue;
                Vector3 normal;
                float t = c.Intersect(origin, direction, out normal);
                if (t >= 0 && t <= maxDistance)
                    hits.Add(new RaycastHit { point = origin + direction * t, normal = normal, distance = t, collider = c });
            }
            return hits.ToArray();
        }

        internal static void Step(float dt)
        {
            foreach (Rigidbody rb in Object.FindObjectsOfType<Rigidbody>())
            {
                if (rb.isKinematic) continue;
                rb.velocity += gravity * dt;
                rb.transform.position += rb.velocity * dt;
            }
        }
    }
}
