// Stand-in for Unity's colliders: each is only its world axis-aligned bounds, used by Physics.Simulate
// (trigger and collision messages) and Physics.Raycast.
namespace UnityEngine
{
    /// <summary>
    /// Each collider kind reduces its shape to world min and max corners: a box through its eight
    /// transformed corners, a sphere through its radius times the largest absolute scale, a capsule
    /// through its enclosing box, and a mesh through its vertices' box.
    /// </summary>
    public class PhysicMaterial : Object
    {
        public PhysicMaterial() { }
        public PhysicMaterial(string name) { this.name = name; }
    }

    // A bare Collider (as a placeholder's GetComponent<Collider>() adds) is a unit box.
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

        internal bool IsLive { get { return enabled && gameObject != null && gameObject.activeInHierarchy; } }

        // Box of the local center and size, carried to the world by the transform (position, rotation, scale).
        internal virtual void GetWorldBounds(out Vector3 min, out Vector3 max)
        {
            BoxBounds(Vector3.zero, Vector3.one, out min, out max);
        }

        internal void BoxBounds(Vector3 center, Vector3 size, out Vector3 min, out Vector3 max)
        {
            min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            max = -min;
            Vector3 h = size * 0.5f;
            for (int i = 0; i < 8; i++)
            {
                Vector3 p = transform.TransformPoint(center + new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z));
                min = Vector3.Min(min, p);
                max = Vector3.Max(max, p);
            }
        }

        internal void SphereBounds(Vector3 center, float radius, out Vector3 min, out Vector3 max)
        {
            Vector3 s = transform.lossyScale;
            float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
            Vector3 c = transform.TransformPoint(center);
            min = c - new Vector3(r, r, r);
            max = c + new Vector3(r, r, r);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override void GetWorldBounds(out Vector3 min, out Vector3 max) { BoxBounds(center, size, out min, out max); }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        internal override void GetWorldBounds(out Vector3 min, out Vector3 max) { SphereBounds(center, radius, out min, out max); }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        public int direction = 1;   // 0 x, 1 y, 2 z

        internal override void GetWorldBounds(out Vector3 min, out Vector3 max)
        {
            Vector3 size = new Vector3(radius * 2f, radius * 2f, radius * 2f);
            size[direction] = Mathf.Max(height, radius * 2f);
            BoxBounds(center, size, out min, out max);
        }
    }

    // The bounds of the mesh's vertices; a unit box when it has none.
    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }

        internal override void GetWorldBounds(out Vector3 min, out Vector3 max)
        {
            Vector3[] v = sharedMesh != null ? sharedMesh.vertices : null;
            if (v == null || v.Length == 0) { base.GetWorldBounds(out min, out max); return; }
            Vector3 lo = v[0], hi = v[0];
            foreach (Vector3 p in v) { lo = Vector3.Min(lo, p); hi = Vector3.Max(hi, p); }
            BoxBounds((lo + hi) * 0.5f, hi - lo, out min, out max);
        }
    }
}
