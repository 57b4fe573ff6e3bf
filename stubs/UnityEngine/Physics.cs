// Stand-in for the Unity engine (UnityEngine, 3.x era API), not the engine itself: sphere and
// box colliders (axis-aligned, scaled by their transforms) with ray and overlap tests.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool enabled = true;

        internal bool usable { get { return enabled && gameObject.live; } }

        /// <summary>Distance along the ray to the shape, or -1 when it misses.</summary>
        internal abstract float Hit(Ray ray);

        internal abstract float DistanceTo(Vector3 point);

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            float d = usable ? Hit(ray) : -1;
            hitInfo = d >= 0 && d <= distance ? new RaycastHit { point = ray.GetPoint(d), distance = d, collider = this } : default(RaycastHit);
            return d >= 0 && d <= distance;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        private Vector3 worldCenter { get { return transform.position + Vector3.Scale(transform.lossyScale, center); } }

        private float worldRadius
        {
            get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); }
        }

        internal override float Hit(Ray ray)
        {
            Vector3 toCenter = worldCenter - ray.origin;
            float along = Vector3.Dot(toCenter, ray.direction);
            float miss2 = Vector3.Dot(toCenter, toCenter) - along * along, r = worldRadius;
            if (miss2 > r * r) return -1;
            float inside = (float)Math.Sqrt(r * r - miss2);
            // From inside the sphere this returns the exit distance, whereas Unity's raycasts skip
            // colliders that contain the ray origin.
            float d = along - inside >= 0 ? along - inside : along + inside;
            return d >= 0 ? d : -1;
        }

        internal override float DistanceTo(Vector3 point) { return Math.Max(0, Vector3.Distance(point, worldCenter) - worldRadius); }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        /// <summary>
        /// The box stays axis-aligned and ignores the transform's rotation, unlike Unity, whose
        /// BoxCollider turns with its transform.
        /// </summary>
        private void World(out Vector3 min, out Vector3 max)
        {
            Vector3 s = transform.lossyScale, c = transform.position + Vector3.Scale(s, center);
            Vector3 half = Vector3.Scale(s, size) * 0.5f;
            half = new Vector3(Math.Abs(half.x), Math.Abs(half.y), Math.Abs(half.z));
            min = c - half;
            max = c + half;
        }

        internal override float Hit(Ray ray)
        {
            Vector3 min, max;
            World(out min, out max);
            // Because near starts at 0, a ray whose origin is inside the box hits at distance 0;
            // Unity does not report colliders that contain the ray origin.
            float near = 0, far = float.MaxValue;
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-8f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i]) return -1;
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
                if (near > far) return -1;
            }
            return near;
        }

        internal override float DistanceTo(Vector3 point)
        {
            Vector3 min, max;
            World(out min, out max);
            Vector3 closest = new Vector3(Mathf.Clamp(point.x, min.x, max.x), Mathf.Clamp(point.y, min.y, max.y), Mathf.Clamp(point.z, min.z, max.z));
            return Vector3.Distance(point, closest);
        }
    }

    public static class Physics
    {
        private static List<Collider> All()
        {
            List<Collider> list = new List<Collider>();
            foreach (GameObject go in Host.SceneObjects())
                foreach (Component c in go.components) if (c is Collider && ((Collider)c).usable) list.Add((Collider)c);
            return list;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            hitInfo = default(RaycastHit);
            bool found = false;
            foreach (Collider c in All())
            {
                RaycastHit hit;
                if (c.Raycast(ray, out hit, distance) && (!found || hit.distance < hitInfo.distance))
                {
                    hitInfo = hit;
                    found = true;
                }
            }
            return found;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            return All().FindAll(c => c.DistanceTo(position) <= radius).ToArray();
        }
    }
}
