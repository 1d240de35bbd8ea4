// Stand-in for Unity's Physics, RaycastHit, Collision, ContactPoint and LayerMask: rigidbodies move by
// their velocity, colliders are world axis-aligned boxes; overlaps raise trigger and collision messages,
// rays hit the boxes. No solver: bodies pass through each other.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
        // As in Unity: the rigidbody's transform when the collider has one.
        public Transform transform { get { return collider == null ? null : rigidbody != null ? rigidbody.transform : collider.transform; } }
    }

    public struct ContactPoint
    {
        public Vector3 point;
        public Vector3 normal;
    }

    // What the receiver learns of the other side of a collision.
    public class Collision
    {
        public Collider collider { get; internal set; }
        public ContactPoint[] contacts { get; internal set; }
        public Vector3 impulse { get; internal set; }          // on the receiver, against its motion
        public Vector3 relativeVelocity { get; internal set; }
        public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
        public Transform transform { get { return rigidbody != null ? rigidbody.transform : collider.transform; } }
        public GameObject gameObject { get { return transform.gameObject; } }
    }

    public struct LayerMask
    {
        // Unity's built-in layers and the layers the game names.
        static readonly string[] _names = new string[32];
        static LayerMask()
        {
            string[] used = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
                "DriveVehicle", "ExhibitionVehicle", "Building", "Traffic", "TrafficDetection", "TrafficSenor", "Prop", "Mission" };
            used.CopyTo(_names, 0);
        }

        public int value;
        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }

        public static int NameToLayer(string layerName) { return System.Array.IndexOf(_names, layerName); }
        public static string LayerToName(int layer) { return layer >= 0 && layer < 32 ? _names[layer] ?? "" : ""; }
        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames) { int l = NameToLayer(n); if (l >= 0) mask |= 1 << l; }
            return mask;
        }
    }

    public static class Physics
    {
        const int DefaultRaycastLayers = ~(1 << 2);
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        // Overlapping pairs of the last step, by instance ids, and whether the pair is a trigger pair.
        static Dictionary<(int, int), bool> _pairs = new Dictionary<(int, int), bool>();
        static Dictionary<(int, int), (Collider, Collider)> _pairColliders = new Dictionary<(int, int), (Collider, Collider)>();

        // One fixed step: move the bodies, then compare the overlaps with the last step's.
        public static void Simulate(float step)
        {
            foreach (Rigidbody rb in Object.FindObjectsOfType<Rigidbody>())
                if (rb.gameObject.activeInHierarchy) rb.Step(step);

            var cols = new List<Collider>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>()) if (c.IsLive) cols.Add(c);
            int n = cols.Count;
            var min = new Vector3[n]; var max = new Vector3[n]; var body = new Rigidbody[n];
            for (int i = 0; i < n; i++) { cols[i].GetWorldBounds(out min[i], out max[i]); body[i] = cols[i].attachedRigidbody; }

            var now = new Dictionary<(int, int), bool>();
            var events = new List<(Collider, Collider, bool)>();
            for (int i = 0; i < n; i++)
            {
                if (body[i] == null) continue;   // only pairs with a rigidbody meet, as in Unity
                for (int j = 0; j < n; j++)
                {
                    if (j == i || (body[j] != null && j < i) || body[j] == body[i]) continue;
                    if (!Overlap(min[i], max[i], min[j], max[j])) continue;
                    Collider a = cols[i], b = cols[j];
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && body[i].isKinematic && (body[j] == null || body[j].isKinematic)) continue;
                    var key = Key(a, b);
                    // A falling body that meets the top of a collider without a body comes to rest on it.
                    if (!trigger && body[j] == null && body[i].velocity.y < 0 && min[i].y > (min[j].y + max[j].y) * 0.5f) body[i].Sleep();
                    now[key] = trigger;
                    _pairColliders[key] = (a, b);
                    if (!_pairs.ContainsKey(key)) events.Add((a, b, trigger));
                }
            }
            // A pair that stopped overlapping while both stay enabled and active gets its exit.
            foreach (var kv in _pairs)
            {
                if (now.ContainsKey(kv.Key)) continue;
                var (a, b) = _pairColliders[kv.Key];
                _pairColliders.Remove(kv.Key);
                if (kv.Value && a != null && b != null && a.IsLive && b.IsLive) events.Add((a, b, true));
            }
            var last = _pairs;
            _pairs = now;

            foreach (var (a, b, trigger) in events)
            {
                if (!trigger) { Send(a, "OnCollisionEnter", MakeCollision(a, b)); Send(b, "OnCollisionEnter", MakeCollision(b, a)); }
                else
                {
                    string msg = last.ContainsKey(Key(a, b)) ? "OnTriggerExit" : "OnTriggerEnter";
                    Send(a, msg, b); Send(b, msg, a);
                }
            }
        }

        static (int, int) Key(Collider a, Collider b)
        {
            int x = a.GetInstanceID(), y = b.GetInstanceID();
            return x < y ? (x, y) : (y, x);
        }

        static bool Overlap(Vector3 amin, Vector3 amax, Vector3 bmin, Vector3 bmax)
        {
            return amin.x <= bmax.x && bmin.x <= amax.x && amin.y <= bmax.y && bmin.y <= amax.y && amin.z <= bmax.z && bmin.z <= amax.z;
        }

        // To the collider's object and to its rigidbody's object when that is another one.
        static void Send(Collider self, string message, object arg)
        {
            if (self == null) return;
            GameObject go = self.gameObject;
            Rigidbody rb = self.attachedRigidbody;
            go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            if (rb != null && rb.gameObject != go) rb.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }

        // The receiver's view: contact at the middle of the overlap, normal out of the other's box,
        // impulse that stops the relative motion (plastic), with the receiver's and the other's mass.
        static Collision MakeCollision(Collider self, Collider other)
        {
            self.GetWorldBounds(out Vector3 smin, out Vector3 smax);
            other.GetWorldBounds(out Vector3 omin, out Vector3 omax);
            Vector3 lo = Vector3.Max(smin, omin), hi = Vector3.Min(smax, omax);
            Vector3 normal = Vector3.zero;
            int axis = 0;
            for (int k = 1; k < 3; k++) if (hi[k] - lo[k] < hi[axis] - lo[axis]) axis = k;
            normal[axis] = (smin[axis] + smax[axis]) >= (omin[axis] + omax[axis]) ? 1f : -1f;

            Rigidbody sb = self.attachedRigidbody, ob = other.attachedRigidbody;
            bool sMoves = sb != null && !sb.isKinematic, oMoves = ob != null && !ob.isKinematic;
            Vector3 rel = (ob != null ? ob.velocity : Vector3.zero) - (sb != null ? sb.velocity : Vector3.zero);
            float m = sMoves && oMoves ? sb.mass * ob.mass / (sb.mass + ob.mass) : sMoves ? sb.mass : oMoves ? ob.mass : 0f;
            return new Collision
            {
                collider = other,
                contacts = new[] { new ContactPoint { point = (lo + hi) * 0.5f, normal = normal } },
                impulse = rel * m,
                relativeVelocity = rel,
            };
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        }

        // Nearest enabled collider on an active object of the mask's layers; a ray that starts inside a
        // box does not hit it.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default(RaycastHit);
            Vector3 dir = direction.normalized;
            float best = maxDistance;
            bool found = false;
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.IsLive || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                c.GetWorldBounds(out Vector3 min, out Vector3 max);
                float near = float.NegativeInfinity, far = float.PositiveInfinity;
                int axis = -1;
                bool miss = false;
                for (int k = 0; k < 3 && !miss; k++)
                {
                    if (dir[k] == 0f) { miss = origin[k] < min[k] || origin[k] > max[k]; continue; }
                    float t1 = (min[k] - origin[k]) / dir[k], t2 = (max[k] - origin[k]) / dir[k];
                    if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
                    if (t1 > near) { near = t1; axis = k; }
                    if (t2 < far) far = t2;
                    miss = near > far;
                }
                if (miss || axis < 0 || near < 0f || near > best) continue;
                Vector3 normal = Vector3.zero;
                normal[axis] = dir[axis] > 0f ? -1f : 1f;
                best = near;
                found = true;
                hitInfo = new RaycastHit { point = origin + dir * near, normal = normal, distance = near, collider = c };
            }
            return found;
        }
    }
}
