// Stand-in for Unity's Object, Component and Behaviour: ids, names, the "destroyed equals null" comparisons,
// Destroy (at the end of the frame), Instantiate (copies a hierarchy and its components) and the Find functions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public class Object
    {
        static int _nextId;
        int _id = ++_nextId;
        string _name = "";
        internal bool _destroyed;

        public virtual string name { get { return _name; } set { _name = value; } }

        public int GetInstanceID() { return _id; }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        // A destroyed object equals null, as in Unity.
        public static implicit operator bool(Object o) { return (object)o != null && !o._destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = (object)a == null, bn = (object)b == null;
            if (an && bn) return true;
            if (bn) return a._destroyed;
            if (an) return b._destroyed;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static void Destroy(Object obj, float t = 0f) { EngineCore.ScheduleDestroy(obj, t); }

        /// <summary>
        /// The allowDestroyingAssets argument is ignored in this stub and every object goes to
        /// DestroyNow, while Unity refuses to destroy an asset unless that flag is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false) { EngineCore.DestroyNow(obj); }

        // Only a root object (or a component on one) is kept across scene loads.
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // A target that has a parent is dropped silently in this stub, where Unity also leaves
            // it alone but logs a warning.
            if (go != null && go.transform.parent == null) go._dontDestroy = true;
        }

        public static Object Instantiate(Object original) { return Cloner.Clone(original, null, false, null, null); }
        public static Object Instantiate(Object original, Transform parent) { return Cloner.Clone(original, parent, false, null, null); }
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) { return Cloner.Clone(original, parent, instantiateInWorldSpace, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Clone(original, null, true, position, rotation); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Cloner.Clone(original, parent, true, position, rotation); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Instantiate((Object)original, parent, worldPositionStays); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Instantiate((Object)original, position, rotation, parent); }

        // Components of active loaded objects.
        public static Object[] FindObjectsOfType(Type type)
        {
            // This stub searches only the hierarchies under EngineCore.Roots, so a loaded object
            // that lives outside any scene hierarchy, such as a ScriptableObject made with
            // CreateInstance, is never found, while Unity's FindObjectsOfType returns such loaded
            // objects too.
            var list = new List<Object>();
            foreach (GameObject root in EngineCore.Roots.ToArray()) Collect(root, type, list, false);
            return list.ToArray();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            Object[] all = FindObjectsOfType(typeof(T));
            var r = new T[all.Length];
            Array.Copy(all, r, all.Length);
            return r;
        }

        public static Object FindObjectOfType(Type type)
        {
            var list = new List<Object>();
            foreach (GameObject root in EngineCore.Roots.ToArray())
            {
                Collect(root, type, list, true);
                if (list.Count > 0) return list[0];
            }
            return null;
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        static bool Collect(GameObject go, Type type, List<Object> list, bool first)
        {
            if (!go.activeSelf || go._destroyed) return false;
            if (type.IsInstanceOfType(go)) { list.Add(go); if (first) return true; }
            foreach (Component c in go._components)
                if (type.IsInstanceOfType(c)) { list.Add(c); if (first) return true; }
            foreach (Transform ch in go.transform._children)
                if (Collect(ch.gameObject, type, list, first)) return true;
            return false;
        }

        internal Object CloneAsset()
        {
            var o = (Object)MemberwiseClone();
            o._id = ++_nextId;
            o._destroyed = false;
            return o;
        }
    }

    public class Component : Object
    {
        internal GameObject _go;

        public GameObject gameObject { get { return _go; } }
        public Transform transform { get { return _go?.transform; } }
        public override string name { get { return _go.name; } set { _go.name = value; } }
        public string tag { get { return _go.tag; } set { _go.tag = value; } }

        public bool CompareTag(string tag) { return _go.CompareTag(tag); }

        public T GetComponent<T>() { return _go.GetComponent<T>(); }
        public Component GetComponent(Type type) { return _go.GetComponent(type); }
        public Component GetComponent(string type) { return _go.GetComponent(type); }
        public T[] GetComponents<T>() { return _go.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return _go.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return _go.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return _go.GetComponentInParent<T>(); }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { _go.SendMessage(methodName, value, options); }
        public void SendMessage(string methodName, SendMessageOptions options) { _go.SendMessage(methodName, options); }
        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { _go.BroadcastMessage(methodName, parameter, options); }

        // Hooks for stand-in components: after it is added to its object, and when it is destroyed.
        internal virtual void OnAttach() { }
        internal virtual void OnDetach() { }
    }

    public class Behaviour : Component
    {
        internal bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                EngineCore.EnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled { get { return _enabled && !_destroyed && _go != null && _go.activeInHierarchy; } }
    }

    // Instantiate: copies a hierarchy, then the components' fields, with references to objects inside the
    // copied hierarchy pointing at their copies. Game scripts copy the fields Unity serializes (public or
    // [SerializeField]); stand-in components copy all their fields. Runtime event listeners are not copied.
    static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly StandIn = typeof(Object).Assembly;

        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                // For an object that is neither a GameObject nor a component, CloneAsset makes a
                // shallow MemberwiseClone, so the copy shares the original's arrays, lists and
                // other reference fields, while Unity's Instantiate copies an asset's serialized
                // data into new containers.
                Object asset = original.CloneAsset();
                asset.name = original.name + "(Clone)";
                return asset;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root;
            EngineCore.Suspend++;
            try
            {
                root = CopyTree(src, null, map, pairs);
                foreach (var p in pairs) CopyFields(p.Key, p.Value, map);
                root.name = src.name + "(Clone)";
                if (parent == null || worldStays)
                {
                    root.transform.position = src.transform.position;
                    root.transform.rotation = src.transform.rotation;
                    root.transform.localScale = src.transform.lossyScale;
                }
                if (parent != null) root.transform.SetParent(parent, worldStays);
                if (position.HasValue)
                {
                    root.transform.position = position.Value;
                    root.transform.rotation = rotation.Value;
                }
            }
            finally { EngineCore.Suspend--; }
            EngineCore.Activate(root);
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var go = new GameObject(src.name, false, src.transform is RectTransform, parent);
            go._activeSelf = src._activeSelf;
            go._tag = src._tag;
            go.layer = src.layer;
            go._placeholder = src._placeholder;
            go.transform.CopyLocal(src.transform);
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (Component c in src._components.ToArray())
            {
                if (c is Transform) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (Transform ch in src.transform._children.ToArray()) CopyTree(ch.gameObject, go.transform, map, pairs);
            return go;
        }

        static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
        {
            if (src is Behaviour sb) ((Behaviour)dst)._enabled = sb._enabled;
            for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool standIn = t.Assembly == StandIn;
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (!standIn && (!IsSerialized(f) || !CanSerialize(f.FieldType))) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
                }
            }
        }

        internal static bool IsSerialized(FieldInfo f)
        {
            return !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));
        }

        static bool CanSerialize(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && CanSerialize(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return CanSerialize(t.GetGenericArguments()[0]);
            if (t.Assembly == StandIn) return true;
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && t.Namespace?.StartsWith("System") != true;
        }

        static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null) return null;
            Type t = v.GetType();
            if (t.IsValueType || v is string || v is Delegate) return v;
            object done;
            if (map.TryGetValue(v, out done)) return done;
            if (v is Object || depth > 7 || v is Type) return v;
            object copy;
            if (v is Array a)
            {
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = n;
                for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return n;
            }
            if (v is IList list && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var n = (IList)Activator.CreateInstance(t);
                map[v] = n;
                foreach (object e in list) n.Add(CopyValue(e, map, depth + 1));
                return n;
            }
            if (v is IDictionary dict && t.IsGenericType)
            {
                var n = (IDictionary)Activator.CreateInstance(t);
                map[v] = n;
                foreach (DictionaryEntry e in dict) n[CopyValue(e.Key, map, depth + 1)] = CopyValue(e.Value, map, depth + 1);
                return n;
            }
            if (t.Namespace?.StartsWith("System") == true) return v;
            if (v is ICloneable c && t.Assembly == StandIn) return map[v] = c.Clone();
            copy = RuntimeHelpers.GetUninitializedObject(t);
            map[v] = copy;
            for (Type b = t; b != null && b != typeof(object); b = b.BaseType)
                foreach (FieldInfo f in b.GetFields(Fields)) f.SetValue(copy, CopyValue(f.GetValue(v), map, depth + 1));
            return copy;
        }
    }
}
