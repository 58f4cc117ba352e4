// Stand-in for UnityEngine's colliders and Physics queries (Unity is not available here): no simulation; rays and spheres are tested against enabled colliders' world bounds.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // In Unity 4 a Collider is a Component (not a Behaviour) with its own enabled flag.
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        // World-space axis-aligned box around the collider.
        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }

        // The world AABB of a local box (center, size) under this collider's transform.
        internal Bounds WorldBox(Vector3 localCenter, Vector3 localSize)
        {
            Vector3 half = localSize * 0.5f;
            Vector3 min = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);
            Vector3 max = new Vector3(float.NegativeInfinity, float.NegativeInfinity, float.NegativeInfinity);
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = new Vector3(
                    localCenter.x + ((i & 1) == 0 ? -half.x : half.x),
                    localCenter.y + ((i & 2) == 0 ? -half.y : half.y),
                    localCenter.z + ((i & 4) == 0 ? -half.z : half.z));
                Vector3 p = transform.TransformPoint(corner);
                min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
                max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
            }
            return new Bounds((min + max) * 0.5f, max - min);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            get { return WorldBox(center, size); }
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;

        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                float scale = Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
                float r = Math.Abs(radius) * scale;
                return new Bounds(transform.TransformPoint(center), new Vector3(2 * r, 2 * r, 2 * r));
            }
        }
    }

    // Meshes are blank here, so a mesh collider stands for the unit box around its transform.
    public class MeshCollider : Collider
    {
        public override Bounds bounds
        {
            get { return WorldBox(Vector3.zero, Vector3.one); }
        }
    }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }
    }

    public struct RaycastHit
    {
        private Collider hitCollider;

        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }

        public Collider collider
        {
            get { return hitCollider; }
            internal set { hitCollider = value; }
        }

        public Transform transform
        {
            get { return hitCollider != null ? hitCollider.transform : null; }
        }
    }

    public static class Physics
    {
        private const int IgnoreRaycastLayer = 1 << 2;
        private const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        private const int AllLayers = -1;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, DefaultRaycastLayers);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (RaycastHit hit in Cast(origin, direction, maxDistance, layerMask))
            {
                if (!found || hit.distance < hitInfo.distance)
                {
                    hitInfo = hit;
                    found = true;
                }
            }
            return found;
        }

        // Unity leaves the order open; the farthest hit comes first here, so the game's ShooterHitHelper, which keeps the last hit, keeps the nearest.
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = Cast(ray.origin, ray.direction, maxDistance, layerMask);
            hits.Sort((a, b) => b.distance.CompareTo(a.distance));
            return hits.ToArray();
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            return OverlapSphere(position, radius, AllLayers);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            List<Collider> found = new List<Collider>();
            foreach (Collider c in ActiveColliders(layerMask))
            {
                if (c.bounds.SqrDistance(position) <= radius * radius)
                    found.Add(c);
            }
            return found.ToArray();
        }

        // Enabled colliders on active game objects whose layer is in the mask.
        private static List<Collider> ActiveColliders(int layerMask)
        {
            List<Collider> result = new List<Collider>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (c == null || !c.enabled) continue;
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                result.Add(c);
            }
            return result;
        }

        private static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            Ray ray = new Ray(origin, direction);
            if (ray.direction.sqrMagnitude <= 0f) return hits;

            foreach (Collider c in ActiveColliders(layerMask))
            {
                Bounds b = c.bounds;
                float distance;
                // As in Unity, a ray that starts inside a collider does not hit it (IntersectRay gives a negative distance then).
                if (!b.IntersectRay(ray, out distance) || distance < 0f || distance > maxDistance) continue;
                RaycastHit hit = new RaycastHit();
                hit.point = ray.GetPoint(distance);
                hit.normal = FaceNormal(b, hit.point, ray.direction);
                hit.distance = distance;
                hit.collider = c;
                hits.Add(hit);
            }
            return hits;
        }

        // The outward normal of the box face the ray enters through: of the faces turned towards the ray, the one nearest the hit point.
        private static Vector3 FaceNormal(Bounds b, Vector3 p, Vector3 dir)
        {
            Vector3 lo = b.min, hi = b.max;
            Vector3[] normals = { -Vector3.right, Vector3.right, -Vector3.up, Vector3.up, Vector3.back, Vector3.forward };
            float[] gaps = { p.x - lo.x, hi.x - p.x, p.y - lo.y, hi.y - p.y, p.z - lo.z, hi.z - p.z };
            int best = -1;
            for (int i = 0; i < 6; i++)
            {
                if (Vector3.Dot(normals[i], dir) >= 0f) continue;
                if (best < 0 || Math.Abs(gaps[i]) < Math.Abs(gaps[best])) best = i;
            }
            return normals[best];
        }
    }
}
