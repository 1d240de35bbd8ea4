// Stand-in for Unity's player loop: the loaded objects, lifecycle messages called by name whatever their
// access, SendMessage, frames (fixed steps, Update, Invoke, coroutines, animations, LateUpdate, end-of-frame
// destroys, scene loads), Time, and EngineHost, the API the host (or a test) drives the engine with.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Time
    {
        internal static double _time, _unscaledTime, _fixedTime;
        internal static float _deltaTime, _unscaledDeltaTime;
        internal static bool _inFixed;

        // Inside FixedUpdate, deltaTime and time are the fixed step's, as in Unity.
        public static float deltaTime { get { return _inFixed ? fixedDeltaTime : _deltaTime; } }
        public static float unscaledDeltaTime { get { return _unscaledDeltaTime; } }
        public static float time { get { return (float)(_inFixed ? _fixedTime : _time); } }
        public static float unscaledTime { get { return (float)_unscaledTime; } }
        /// <summary>
        /// This is simulated unscaled time, advanced by FrameStep each frame, not wall-clock time
        /// as in Unity. It stands still between frames and moves at whatever pace the host calls
        /// Frame.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)_unscaledTime; } }
        public static float fixedTime { get { return (float)_fixedTime; } }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; internal set; }

        internal static void Reset()
        {
            _time = _unscaledTime = _fixedTime = 0;
            _deltaTime = _unscaledDeltaTime = 0f;
            _inFixed = false;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
            frameCount = 0;
        }
    }

    public static class EngineHost
    {
        // build creates the scene's objects; they wake (Awake, OnEnable) once all are made.
        public static void RegisterScene(int buildIndex, string name, Action build) { SceneManager.Register(buildIndex, name, build); }

        // What the host knows of a missing prefab, by its Resources path: run on the placeholder when first loaded.
        public static Dictionary<string, Action<GameObject>> Prefabs = new Dictionary<string, Action<GameObject>>();

        public static void Boot(string persistentDataPath)
        {
            Application.persistentDataPath = persistentDataPath;
            Directory.CreateDirectory(persistentDataPath);
            PlayerPrefs.Load();
            SceneManager.LoadNow(0, LoadSceneMode.Single);
        }

        // One frame of 1/30 s.
        public static void Frame() { EngineCore.Frame(); }

        public static void Wait(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / EngineCore.FrameStep - 1e-3);
            for (int i = 0; i < frames; i++) EngineCore.Frame();
        }

        public static void Quit()
        {
            foreach (MonoBehaviour b in EngineCore.Behaviours())
                if (!b._destroyed) EngineCore.Call(b, "OnApplicationQuit");
            PlayerPrefs.Save();
        }

        // For tests: forget every object (without their messages), scene, pref, time and input.
        public static void Reset() { EngineCore.Reset(); }

        public static IEnumerable<GameObject> RootObjects() { return EngineCore.Roots.ToArray(); }
    }

    internal static class EngineCore
    {
        /// <summary>
        /// Every frame advances time by this fixed step, whatever time really passed, so 30 frames
        /// always make one second of game time. Unity measures each frame's real duration.
        /// </summary>
        internal const float FrameStep = 1f / 30f;
        internal static readonly List<GameObject> Roots = new List<GameObject>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static readonly List<InvokeEntry> Invokes = new List<InvokeEntry>();
        internal static readonly List<Animation> Animations = new List<Animation>();
        static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> _pendingStart = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, double>> _destroyQueue = new List<KeyValuePair<Object, double>>();
        static readonly Dictionary<(Type, string, Type), MethodInfo> _methods = new Dictionary<(Type, string, Type), MethodInfo>();
        internal static int Suspend;      // > 0 while a scene is built or a copy is made: no Awake/OnEnable yet
        internal static long Stamp;
        internal static int ActiveScene;

        internal class InvokeEntry
        {
            public MonoBehaviour Owner;
            public string Name;
            public float Due, Rate;
        }

        enum Phase { Fixed, Update, EndOfFrame }

        internal static double TimeNow { get { return Time._time; } }

        internal static MonoBehaviour[] Behaviours() { return _behaviours.ToArray(); }

        internal static void Register(MonoBehaviour b)
        {
            _behaviours.Add(b);
            _pendingStart.Add(b);
        }

        // The method of that name on the most derived type declaring one (any access); with an argument
        // type, one taking it is preferred, else one without parameters.
        internal static MethodInfo FindMethod(Type type, string name, Type argType)
        {
            var key = (type, name, argType);
            MethodInfo found;
            if (_methods.TryGetValue(key, out found)) return found;
            MethodInfo zero = null, one = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0) zero = zero ?? m;
                    else if (ps.Length == 1 && (argType == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsAssignableFrom(argType))) one = one ?? m;
                }
                if (zero != null || one != null) break;
            }
            found = argType != null ? one ?? zero : zero ?? one;
            _methods[key] = found;
            return found;
        }

        internal static object Invoke(object target, MethodInfo m, object arg)
        {
            try { return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        // A lifecycle message without parameters.
        internal static object Call(MonoBehaviour b, string name)
        {
            MethodInfo m = FindMethod(b.GetType(), name, null);
            return m != null && m.GetParameters().Length == 0 ? Invoke(b, m, null) : null;
        }

        // To every script on the object, disabled ones too.
        internal static void Send(GameObject go, string name, object value, SendMessageOptions options)
        {
            bool found = false;
            foreach (Component c in go._components.ToArray())
            {
                if (!(c is MonoBehaviour b) || b._destroyed) continue;
                MethodInfo m = FindMethod(b.GetType(), name, value?.GetType());
                if (m == null) continue;
                found = true;
                Invoke(b, m, value);
            }
            if (!found && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        // Awake (once) and OnEnable, when the script is on an active object of a scene.
        internal static void AwakeEnable(MonoBehaviour b)
        {
            if (Suspend > 0 || b._destroyed || !b._go.activeInHierarchy) return;
            if (!b._awoken)
            {
                b._awoken = true;
                Call(b, "Awake");
            }
            if (b._enabled && !b._enableCalled && !b._destroyed && b._go.activeInHierarchy)
            {
                b._enableCalled = true;
                Call(b, "OnEnable");
            }
        }

        // go became active in the hierarchy (or was made): wake its scripts and its active children's.
        internal static void Activate(GameObject go)
        {
            if (Suspend == 0 && go.activeInHierarchy) Wake(go);
        }

        static void Wake(GameObject go)
        {
            if (!go._activeSelf || go._destroyed) return;
            foreach (Component c in go._components.ToArray())
                if (c is MonoBehaviour b) AwakeEnable(b);
            foreach (Transform ch in go.transform._children.ToArray()) Wake(ch._go);
        }

        // go was active in the hierarchy and is not now: OnDisable, and its coroutines stop.
        internal static void Deactivate(GameObject go)
        {
            var set = new HashSet<MonoBehaviour>();
            Sleep(go, set);
            foreach (Coroutine co in Coroutines.ToArray())
                if (set.Contains(co._owner)) co.Stop();
        }

        static void Sleep(GameObject go, HashSet<MonoBehaviour> set)
        {
            foreach (Component c in go._components.ToArray())
                if (c is MonoBehaviour b)
                {
                    set.Add(b);
                    Disable(b);
                }
            foreach (Transform ch in go.transform._children.ToArray())
                if (ch._go._activeSelf) Sleep(ch._go, set);
        }

        static void Disable(MonoBehaviour b)
        {
            if (!b._enableCalled) return;
            b._enableCalled = false;
            Call(b, "OnDisable");
        }

        internal static void EnabledChanged(Behaviour be)
        {
            if (!(be is MonoBehaviour b) || Suspend > 0 || b._go == null || b._go._asset) return;
            if (b._enabled) AwakeEnable(b);
            else Disable(b);
        }

        internal static void ScheduleDestroy(Object o, float t)
        {
            if ((object)o == null || o._destroyed) return;
            _destroyQueue.Add(new KeyValuePair<Object, double>(o, Time._time + t));
        }

        internal static void DestroyNow(Object o)
        {
            if ((object)o == null || o._destroyed) return;
            if (o is GameObject go)
            {
                if (go.activeInHierarchy) Deactivate(go);
                Kill(go);
                go.transform.Unlink();
            }
            else if (o is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (o is Component c) KillComponent(c);
            else o._destroyed = true;
        }

        static void Kill(GameObject go)
        {
            foreach (Component c in go._components.ToArray())
                if (!(c is Transform)) KillComponent(c);
            foreach (Transform ch in go.transform._children.ToArray()) Kill(ch._go);
            go.transform._destroyed = true;
            go._destroyed = true;
        }

        static void KillComponent(Component c)
        {
            if (c._destroyed) return;
            if (c is MonoBehaviour b)
            {
                Disable(b);
                if (b._awoken) Call(b, "OnDestroy");
                b.StopAllCoroutines();
                b.CancelInvoke();
                _behaviours.Remove(b);
                _pendingStart.Remove(b);
            }
            c.OnDetach();
            c._go._components.Remove(c);
            c._destroyed = true;
        }

        internal static void Frame()
        {
            Time.frameCount++;
            Time._unscaledDeltaTime = FrameStep;
            Time._deltaTime = FrameStep * Time.timeScale;
            Time._time += Time._deltaTime;
            Time._unscaledTime += FrameStep;
            Input.BeginFrame();
            RunStarts();
            float step = Time.fixedDeltaTime;
            while (step > 0f && Time._fixedTime + step <= Time._time + 1e-6)
            {
                Time._fixedTime += step;
                Time._inFixed = true;
                try
                {
                    Each("FixedUpdate");
                    Physics.Simulate(step);
                    ResumeCoroutines(Phase.Fixed);
                }
                finally { Time._inFixed = false; }
            }
            Each("Update");
            RunInvokes();
            ResumeCoroutines(Phase.Update);
            foreach (Animation a in Animations.ToArray()) a.Tick(Time.deltaTime);
            Each("LateUpdate");
            // End-of-frame coroutines resume right after LateUpdate, since nothing is rendered
            // here. Unity resumes them after rendering.
            ResumeCoroutines(Phase.EndOfFrame);
            // Queued destroys run only after the end-of-frame coroutines, so an object destroyed
            // with no delay during LateUpdate is still alive when those coroutines resume. Unity
            // completes such destroys before rendering, which is before WaitForEndOfFrame resumes.
            RunDestroys();
            SceneManager.Tick();
        }

        // Start before the first Update of each script that is active and enabled (also those made by a Start).
        static void RunStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (MonoBehaviour b in _pendingStart.ToArray())
                {
                    if (b._destroyed) { _pendingStart.Remove(b); continue; }
                    if (!b._awoken || !b.isActiveAndEnabled) continue;
                    _pendingStart.Remove(b);
                    b._started = true;
                    any = true;
                    if (Call(b, "Start") is IEnumerator routine && b.isActiveAndEnabled) b.StartCoroutine(routine);
                }
            }
        }

        static void Each(string message)
        {
            foreach (MonoBehaviour b in _behaviours.ToArray())
                if (b._started && b.isActiveAndEnabled) Call(b, message);
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry e in Invokes.ToArray())
            {
                if (!Invokes.Contains(e)) continue;
                if (e.Owner._destroyed) { Invokes.Remove(e); continue; }
                if (e.Due > Time.time + 1e-5f || !e.Owner._go.activeInHierarchy) continue;
                if (e.Rate > 0f) e.Due += e.Rate;
                else Invokes.Remove(e);
                MethodInfo m = FindMethod(e.Owner.GetType(), e.Name, null);
                if (m != null && m.GetParameters().Length == 0) Invoke(e.Owner, m, null);
                else Debug.LogError("Trying to Invoke method: " + e.Owner.GetType().Name + "." + e.Name + " couldn't be called.");
            }
        }

        // Resumes the coroutines whose wait ends in this phase; yields made during the phase wait for the next.
        static void ResumeCoroutines(Phase p)
        {
            long stamp = Stamp;
            foreach (Coroutine co in Coroutines.ToArray())
            {
                if (co._done || co._stamp > stamp) continue;
                if (co._owner._destroyed || !co._owner._go.activeInHierarchy) { co.Stop(); continue; }
                if (Ready(co, p)) co.Step();
            }
        }

        static bool Ready(Coroutine co, Phase p)
        {
            object w = co._wait;
            if (w is WaitForEndOfFrame) return p == Phase.EndOfFrame;
            if (w is WaitForFixedUpdate) return p == Phase.Fixed;
            if (p != Phase.Update || co._frame >= Time.frameCount) return false;
            if (w is WaitForSeconds) return Time._time >= co._until - 1e-5;
            if (w is Coroutine c) return c._done;
            if (w is AsyncOperation a) return a.isDone;
            return true;
        }

        static void RunDestroys()
        {
            Predicate<KeyValuePair<Object, double>> due = kv => kv.Value <= Time._time + 1e-5;
            for (int pass = 0; pass < 10; pass++)
            {
                List<KeyValuePair<Object, double>> now = _destroyQueue.FindAll(due);
                if (now.Count == 0) return;
                _destroyQueue.RemoveAll(due);
                foreach (var kv in now) DestroyNow(kv.Key);
            }
        }

        internal static void Reset()
        {
            foreach (GameObject root in Roots.ToArray()) Forget(root);
            Roots.Clear();
            _behaviours.Clear();
            _pendingStart.Clear();
            Coroutines.Clear();
            Invokes.Clear();
            Animations.Clear();
            _destroyQueue.Clear();
            Suspend = 0;
            Stamp = 0;
            ActiveScene = 0;
            SceneManager.Reset();
            Resources.Reset();
            PlayerPrefs.Clear();
            Time.Reset();
            Input.Reset();
            Device.Reset();
        }

        static void Forget(GameObject go)
        {
            foreach (Component c in go._components) c._destroyed = true;
            foreach (Transform ch in go.transform._children) Forget(ch._go);
            go._destroyed = true;
        }
    }
}
