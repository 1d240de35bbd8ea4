// Stand-in for Unity's GameObject: components, active state, tag, layer, scene, the Find functions, and the
// blank placeholder that stands for a prefab we don't have (missing children and components made on demand).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        Transform _transform;
        internal bool _activeSelf = true;
        internal string _tag = "Untagged";
        internal bool _asset;        // a prefab asset: not in a scene, no lifecycle
        internal bool _placeholder;  // a blank stand-in for a missing prefab (and its copies and children)
        internal bool _dontDestroy;
        internal int _scene;
        static int _fillDepth;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false, false, null) { }
        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components) AddComponent(t);
        }

        internal GameObject(string name, bool asset, bool rect, Transform parent)
        {
            this.name = name;
            _asset = asset;
            _scene = EngineCore.ActiveScene;
            _transform = rect ? new RectTransform() : new Transform();
            _transform._go = this;
            _components.Add(_transform);
            if (parent != null)
            {
                _transform._parent = parent;
                parent._children.Add(_transform);
            }
            else if (!asset) EngineCore.Roots.Add(this);
        }

        public Transform transform { get { return _transform; } }
        public GameObject gameObject { get { return this; } }
        public int layer { get; set; }
        public bool activeSelf { get { return _activeSelf; } }

        public bool activeInHierarchy
        {
            get { return _activeSelf && !_asset && !_destroyed && (_transform._parent == null || _transform._parent._go.activeInHierarchy); }
        }

        public string tag { get { return _tag; } set { _tag = value; } }
        public bool CompareTag(string tag) { return _tag == tag; }

        public Scene scene
        {
            get
            {
                GameObject root = _transform.root._go;
                return new Scene(root._dontDestroy ? -1 : root._scene);
            }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            bool was = activeInHierarchy;
            _activeSelf = value;
            bool now = activeInHierarchy;
            if (!was && now) EngineCore.Activate(this);
            else if (was && !now) EngineCore.Deactivate(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("AddComponent: can't add " + type + " to " + name);
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(_transform is RectTransform)) SwapToRect();
                return _transform;
            }
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type need in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                    if (need != null && !need.IsAbstract && GetComponent(need) == null) AddComponent(need);
            // Unity makes a component without its constructor's arguments: one with only a
            // parameterised constructor gets the parameters' default values here.
            System.Reflection.ConstructorInfo ctor = type.GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null)
                ?? type.GetConstructors(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic)[0];
            var c = (Component)ctor.Invoke(Array.ConvertAll(ctor.GetParameters(), p => p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null));
            Attach(c);
            if (_placeholder && c is MonoBehaviour && type.Assembly != typeof(Object).Assembly) LinkUp(c);
            if (_placeholder) FillBlankFields(c);
            if (_placeholder && c is Collider collider) collider.isTrigger = TriggerOnly();
            // A placeholder's toggles under one parent form a group, as the prefab's option toggles do.
            if (_placeholder && c is UI.Toggle toggle && _transform.parent != null) toggle.group = _transform.parent.gameObject.GetComponent<UI.ToggleGroup>();
            if (c is MonoBehaviour b) EngineCore.AwakeEnable(b);
            return c;
        }

        internal void Attach(Component c)
        {
            c._go = this;
            _components.Add(c);
            c.OnAttach();
            if (c is MonoBehaviour b && !_asset) EngineCore.Register(b);
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        // On a placeholder, a missing component is added.
        public Component GetComponent(Type type)
        {
            foreach (Component c in _components)
                if (type.IsInstanceOfType(c)) return c;
            return CanMake(type) ? AddComponent(type) : null;
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in _components)
                if (c.GetType().Name == type) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in _components)
                if (c is T t) list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list, true);
            if (list.Count > 0) return list[0];
            // On a placeholder, the missing component is made on a blank child named after its type.
            return CanMake(typeof(T)) ? (T)(object)MakeChild(typeof(T).Name).AddComponent(typeof(T)) : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list, false);
            return list.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = _transform; t != null; t = t._parent)
                foreach (Component c in t._go._components)
                    if (c is T r) return r;
            return default(T);
        }

        static bool Collect<T>(GameObject go, bool includeInactive, List<T> list, bool first)
        {
            if (!includeInactive && !go.activeInHierarchy) return false;
            foreach (Component c in go._components)
                if (c is T t) { list.Add(t); if (first) return true; }
            foreach (Transform ch in go._transform._children)
                if (Collect(ch._go, includeInactive, list, first)) return true;
            return false;
        }

        Component ComponentInParent(Type type)
        {
            for (Transform t = transform; t != null; t = t.parent)
                foreach (Component c in t.gameObject._components)
                    if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        // A script that binds itself to an object (a static bind method taking the object, and maybe more,
        // and returning the script, which adds it when missing) is not part of the prefab, so a
        // placeholder does not make it.
        bool CanMake(Type type)
        {
            return _placeholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && type != typeof(Transform)
                && type != typeof(Component) && type != typeof(Behaviour) && type != typeof(MonoBehaviour)
                && !Array.Exists(type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.DeclaredOnly),
                    m => m.ReturnType == type && Array.Exists(m.GetParameters(), p => p.ParameterType == typeof(GameObject) || p.ParameterType == typeof(Transform)));
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            EngineCore.Send(this, methodName, value, options);
        }

        public void SendMessage(string methodName, SendMessageOptions options) { EngineCore.Send(this, methodName, null, options); }

        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            EngineCore.Send(this, methodName, parameter, options);
            foreach (Transform ch in _transform._children.ToArray()) ch._go.BroadcastMessage(methodName, parameter, options);
        }

        // An active object by name, or by path from a root when the name has a '/'.
        public static GameObject Find(string name)
        {
            string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
            foreach (GameObject root in EngineCore.Roots.ToArray())
            {
                GameObject found;
                if (parts.Length == 2)
                {
                    Transform t = root.name == parts[0] && root.activeInHierarchy ? root._transform.FindPath(parts[1], false) : null;
                    found = t != null && t._go.activeInHierarchy ? t._go : null;
                }
                else found = FindIn(root, g => g.name == name);
                if (found != null) return found;
            }
            return null;
        }

        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject root in EngineCore.Roots.ToArray())
            {
                GameObject found = FindIn(root, g => g._tag == tag);
                if (found != null) return found;
            }
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var list = new List<GameObject>();
            foreach (GameObject root in EngineCore.Roots.ToArray()) FindAll(root, tag, list);
            return list.ToArray();
        }

        static GameObject FindIn(GameObject go, Func<GameObject, bool> match)
        {
            if (!go._activeSelf) return null;
            if (match(go)) return go;
            foreach (Transform ch in go._transform._children)
            {
                GameObject found = FindIn(ch._go, match);
                if (found != null) return found;
            }
            return null;
        }

        static void FindAll(GameObject go, string tag, List<GameObject> list)
        {
            if (!go._activeSelf) return;
            if (go._tag == tag) list.Add(go);
            foreach (Transform ch in go._transform._children) FindAll(ch._go, tag, list);
        }

        // Unity's tags and the tags the game names: a placeholder child named like one carries it.
        static readonly string[] Tags = { "Untagged", "Respawn", "Finish", "EditorOnly", "MainCamera", "Player", "GameController",
            "TaskTrigger", "ThrowCargo", "CrossArea", "ImpactItem", "Money", "CollisionObj", "TrafficLightProofArea",
            "TrafficLightRateLimitCollider", "TrafficLightWaitArea", "TrafficVehicleBodyCollider", "Basketry" };

        // A blank child of a placeholder.
        internal GameObject MakeChild(string childName)
        {
            var go = new GameObject(childName, _asset, true, _transform);
            go._placeholder = true;
            if (Array.IndexOf(Tags, childName) >= 0) go._tag = childName;
            return go;
        }

        void SwapToRect()
        {
            Transform old = _transform;
            var r = new RectTransform();
            r._go = this;
            r.CopyLocal(old);
            r._parent = old._parent;
            r._children.AddRange(old._children);
            foreach (Transform ch in r._children) ch._parent = r;
            if (old._parent != null) old._parent._children[old._parent._children.IndexOf(old)] = r;
            _components[0] = r;
            _transform = r;
            old._destroyed = true;
        }

        // A game script on a placeholder first runs its own link-up helper (the first parameterless [ContextMenu]
        // method named Init...), which sets the prefab's links as the editor did.
        static void LinkUp(Component c)
        {
            for (Type t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name.StartsWith("Init") && m.GetParameters().Length == 0 && m.IsDefined(typeof(ContextMenu), false))
                    {
                        m.Invoke(c, null);
                        return;
                    }
        }

        // A collider on a placeholder is a trigger where the object's game script takes trigger messages and no collision ones.
        bool TriggerOnly()
        {
            bool trigger = false;
            foreach (Component c in _components)
            {
                if (!(c is MonoBehaviour) || c.GetType().Assembly == typeof(Object).Assembly) continue;
                if (EngineCore.FindMethod(c.GetType(), "OnCollisionEnter", typeof(Collision)) != null) return false;
                trigger |= EngineCore.FindMethod(c.GetType(), "OnTriggerEnter", typeof(Collider)) != null || EngineCore.FindMethod(c.GetType(), "OnTriggerExit", typeof(Collider)) != null;
            }
            return trigger;
        }

        // A component added to a placeholder gets a blank child (or blank asset) for each null serialized
        // field of an Object type; null arrays and lists become empty.
        // c: a component, or a [Serializable] class held in one of its fields (filled the same way)
        void FillBlankFields(object c)
        {
            if (_fillDepth > 3) return;
            _fillDepth++;
            try
            {
                for (Type t = c.GetType(); t != typeof(object) && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!Cloner.IsSerialized(f)) continue;
                        Type ft = f.FieldType;
                        object held = f.GetValue(c);
                        if (held != null && ft.IsClass && ft.IsSerializable && !typeof(Object).IsAssignableFrom(ft) && ft.Assembly == c.GetType().Assembly) FillBlankFields(held);
                        if (held != null) continue;
                        object v;
                        if (ft.IsArray) v = Array.CreateInstance(ft.GetElementType(), 0);
                        else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(ft);
                        else if (!typeof(Object).IsAssignableFrom(ft) || ft.IsAbstract) continue;
                        else if (ft == typeof(GameObject)) v = MakeChild(f.Name);
                        else if (typeof(Transform).IsAssignableFrom(ft)) v = MakeChild(f.Name).transform;
                        // The game's own scripts refer to one on this object or above it, else sit together on
                        // this object as they look each other up there; a trigger volume (trigger messages but no
                        // collision ones, which a body's script takes) is a child of its own;
                        // a script the game binds at run time (see CanMake) gets no other such script in its fields, and
                        // one bound at run time that is not a body's script (one taking collision messages) is left unset.
                        else if (typeof(MonoBehaviour).IsAssignableFrom(ft) && ft.Assembly == c.GetType().Assembly && !CanMake(ft) && c is Component && !CanMake(c.GetType())) continue;
                        else if (typeof(MonoBehaviour).IsAssignableFrom(ft) && ft.Assembly == c.GetType().Assembly && ComponentInParent(ft) != null) v = ComponentInParent(ft);
                        else if (typeof(MonoBehaviour).IsAssignableFrom(ft) && ft.Assembly == c.GetType().Assembly && !CanMake(ft) && EngineCore.FindMethod(ft, "OnCollisionEnter", typeof(Collision)) == null) continue;
                        else if (typeof(MonoBehaviour).IsAssignableFrom(ft) && ft.Assembly == c.GetType().Assembly && (EngineCore.FindMethod(ft, "OnCollisionEnter", typeof(Collision)) != null
                            || EngineCore.FindMethod(ft, "OnTriggerEnter", typeof(Collider)) == null && EngineCore.FindMethod(ft, "OnTriggerExit", typeof(Collider)) == null)) v = AddComponent(ft);
                        // a body or collider is the one on the script's own object
                        else if (typeof(Rigidbody).IsAssignableFrom(ft) || typeof(Collider).IsAssignableFrom(ft)) v = GetComponent(ft);
                        else if (typeof(Component).IsAssignableFrom(ft)) v = MakeChild(f.Name).AddComponent(ft);
                        else if (ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) == null) continue;
                        else
                        {
                            var a = (Object)Activator.CreateInstance(ft, true);
                            a.name = f.Name;
                            v = a;
                        }
                        f.SetValue(c, v);
                    }
            }
            finally { _fillDepth--; }
        }
    }
}
