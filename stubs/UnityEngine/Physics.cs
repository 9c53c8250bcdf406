// Stand-in for UnityEngine's physics queries: Collider (BoxCollider as an oriented box, MeshCollider
// as its mesh's triangles in world space, hit on their front faces), Rigidbody, LayerMask, RaycastHit and
// Physics.Raycast/RaycastAll/Linecast against the enabled colliders of active objects, honouring
// layer masks, nearest hit first. Nothing is simulated: bodies do not move and no contact events are sent.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        int mask;

        public int value { get { return mask; } set { mask = value; } }
        public static implicit operator int(LayerMask m) { return m.mask; }
        public static implicit operator LayerMask(int i)
        {
            var m = new LayerMask();
            m.mask = i;
            return m;
        }

        static readonly string[] builtIn = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        /// <summary>The layer of a name; only Unity's built-in layers are named in this project.</summary>
        public static int NameToLayer(string layerName)
        {
            return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(builtIn, layerName);
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; internal set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public abstract class Collider : Component
    {
        bool isEnabled = true;

        public bool enabled { get { return isEnabled; } set { isEnabled = value; } }

        /// <summary>World-space box around the collider; empty when it is disabled or inactive.</summary>
        public Bounds bounds
        {
            get { return isEnabled && gameObject.activeInHierarchy ? WorldBounds() : new Bounds(Vector3.zero, Vector3.zero); }
        }

        internal abstract Bounds WorldBounds();
        /// <summary>The nearest hit along the ray within maxDistance.</summary>
        internal abstract bool Cast(Ray ray, float maxDistance, out RaycastHit hit);

        internal RaycastHit Hit(Ray ray, float distance, Vector3 normal)
        {
            var hit = new RaycastHit();
            hit.point = ray.origin + ray.direction * distance;
            hit.normal = normal;
            hit.distance = distance;
            hit.collider = this;
            return hit;
        }
    }

    public class BoxCollider : Collider
    {
        bool fitted;
        Vector3 boxCenter = Vector3.zero, boxSize = Vector3.one;

        public Vector3 center { get { Fit(); return boxCenter; } set { Fit(); boxCenter = value; } }
        public Vector3 size { get { Fit(); return boxSize; } set { Fit(); boxSize = value; } }

        // Unity fits a new box collider to the object's mesh when it is added; here, on first use.
        void Fit()
        {
            if (fitted) return;
            fitted = true;
            MeshFilter filter = GetComponent<MeshFilter>();
            if (filter == null || filter.sharedMesh == null) return;
            boxCenter = filter.sharedMesh.bounds.center;
            boxSize = filter.sharedMesh.bounds.size;
        }

        internal override Bounds WorldBounds() { return Mesh.ToWorld(transform, new Bounds(center, size)); }

        static float Axis(Vector3 v, int i) { return i == 0 ? v.x : i == 1 ? v.y : v.z; }

        /// <summary>Slab test in the box's frame (rotation, lossy scale); a ray starting inside does not hit, as in Unity.</summary>
        internal override bool Cast(Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = new RaycastHit();
            Quaternion rot = transform.rotation, inv = Quaternion.Inverse(rot);
            Vector3 half = Vector3.Scale(size, transform.lossyScale) * 0.5f;
            Vector3 o = inv * (ray.origin - transform.TransformPoint(center));
            Vector3 d = inv * ray.direction;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                float oi = Axis(o, i), di = Axis(d, i), h = Math.Abs(Axis(half, i));
                if (Math.Abs(di) < 1e-9f)
                {
                    if (oi < -h || oi > h) return false;
                    continue;
                }
                float t1 = (-h - oi) / di, t2 = (h - oi) / di;
                if (Math.Min(t1, t2) > near)
                {
                    near = Math.Min(t1, t2);
                    axis = i;
                }
                far = Math.Min(far, Math.Max(t1, t2));
            }
            if (axis < 0 || near > far || near < 0f || near > maxDistance) return false;
            var n = new Vector3(axis == 0 ? 1f : 0f, axis == 1 ? 1f : 0f, axis == 2 ? 1f : 0f);
            if (Axis(d, axis) > 0f) n = -n;
            hit = Hit(ray, near, rot * n);
            return true;
        }
    }

    public class MeshCollider : Collider
    {
        Mesh mesh;
        bool meshSet;

        // Unity gives a new mesh collider the mesh of the object's MeshFilter when it is added; here, on first use.
        public Mesh sharedMesh
        {
            get
            {
                if (!meshSet)
                {
                    meshSet = true;
                    MeshFilter filter = GetComponent<MeshFilter>();
                    mesh = filter == null ? null : filter.sharedMesh;
                }
                return mesh;
            }
            set { meshSet = true; mesh = value; }
        }

        Vector3[] WorldVertices()
        {
            Mesh m = sharedMesh;
            return m == null ? new Vector3[0] : m.verts.Select(v => transform.TransformPoint(v)).ToArray();
        }

        internal override Bounds WorldBounds()
        {
            Vector3[] w = WorldVertices();
            return w.Length == 0 ? new Bounds(transform.position, Vector3.zero) : Mesh.Enclose(w);
        }

        /// <summary>Ray against each triangle (Moller-Trumbore), front faces only as in Unity 5 (clockwise seen from the ray).</summary>
        internal override bool Cast(Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = new RaycastHit();
            Mesh m = sharedMesh;
            if (m == null) return false;
            Vector3[] w = WorldVertices();
            int[] tris = m.tris;
            float best = float.PositiveInfinity;
            Vector3 bestNormal = Vector3.zero;
            Vector3 dir = ray.direction, ls = transform.lossyScale;
            // A mirrored object (negative scale on one or three axes) keeps its faces outward, as in Unity.
            int second = ls.x * ls.y * ls.z < 0f ? 2 : 1;
            for (int t = 0; t + 2 < tris.Length; t += 3)
            {
                Vector3 a = w[tris[t]], e1 = w[tris[t + second]] - a, e2 = w[tris[t + 3 - second]] - a;
                Vector3 p = Vector3.Cross(dir, e2);
                float det = Vector3.Dot(e1, p);
                if (det < 1e-12f) continue;
                Vector3 s = ray.origin - a;
                float u = Vector3.Dot(s, p) / det;
                if (u < 0f || u > 1f) continue;
                Vector3 q = Vector3.Cross(s, e1);
                float v = Vector3.Dot(dir, q) / det;
                if (v < 0f || u + v > 1f) continue;
                float dist = Vector3.Dot(e2, q) / det;
                if (dist < 0f || dist > maxDistance || dist >= best) continue;
                best = dist;
                bestNormal = Vector3.Cross(e1, e2).normalized;
            }
            if (float.IsPositiveInfinity(best)) return false;
            hit = Hit(ray, best, bestNormal);
            return true;
        }
    }

    /// <summary>Holds its settings; nothing is simulated.</summary>
    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            return Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);
        }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask);
            hitInfo = hits.Length > 0 ? hits[0] : new RaycastHit();
            return hits.Length > 0;
        }

        /// <summary>One hit per collider crossed, nearest first.</summary>
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
        {
            var hits = new List<RaycastHit>();
            if (ray.direction == Vector3.zero) return hits.ToArray();
            foreach (GameObject go in Player.SceneObjects())
            {
                if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
                foreach (Collider c in go.GetComponents<Collider>())
                {
                    RaycastHit hit;
                    if (c.enabled && c.Cast(ray, maxDistance, out hit)) hits.Add(hit);
                }
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo)
        {
            return Linecast(start, end, out hitInfo, DefaultRaycastLayers);
        }
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
        {
            Vector3 d = end - start;
            return Raycast(new Ray(start, d), out hitInfo, d.magnitude, layerMask);
        }
    }
}
