// Stand-in for Unity's legacy Animation: clips have a length and AnimationEvents but no curves. A playing
// state advances with the frame time, fires its clip's events at their times by message to the scripts of the
// object, and stops at the end (or loops, or holds with ClampForever). On a placeholder object a missing clip
// is a blank clip of BlankLength seconds.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public sealed class AnimationEvent
    {
        public float time;
        public string functionName;
        public string stringParameter;
        public float floatParameter;
        public int intParameter;
        public Object objectReferenceParameter;
        public SendMessageOptions messageOptions;
    }

    public sealed class AnimationClip : Object
    {
        internal const float BlankLength = 0.3f;
        List<AnimationEvent> _events = new List<AnimationEvent>();

        public float length { get; internal set; } = BlankLength;
        public WrapMode wrapMode { get; set; }
        /// <summary>
        /// New clips start as legacy here. In Unity a new AnimationClip has legacy set to false,
        /// and it must be set to true before the legacy Animation component will play it.
        /// </summary>
        public bool legacy { get; set; } = true;

        public AnimationEvent[] events
        {
            get { return _events.ToArray(); }
            set { _events = new List<AnimationEvent>(value ?? new AnimationEvent[0]); Sort(); }
        }

        public void AddEvent(AnimationEvent evt)
        {
            _events.Add(evt);
            Sort();
        }

        void Sort()
        {
            // stable, by time
            var sorted = new List<AnimationEvent>();
            foreach (AnimationEvent e in _events)
            {
                int i = sorted.Count;
                while (i > 0 && sorted[i - 1].time > e.time) i--;
                sorted.Insert(i, e);
            }
            _events = sorted;
        }

        internal List<AnimationEvent> EventList { get { return _events; } }
    }

    public sealed class AnimationState
    {
        public AnimationClip clip { get; internal set; }
        public string name { get; set; }
        public bool enabled { get; set; }
        public float weight { get; set; } = 1f;
        public float speed { get; set; } = 1f;
        public float time { get; set; }
        public WrapMode wrapMode { get; set; }
        public float length { get { return clip.length; } }
        internal bool _fresh;

        public float normalizedTime
        {
            get { return length > 0f ? time / length : 0f; }
            set { time = value * length; }
        }
    }

    public sealed class Animation : Behaviour, IEnumerable
    {
        readonly List<AnimationState> _states = new List<AnimationState>();
        AnimationClip _clip;

        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }

        public AnimationClip clip
        {
            get { return _clip; }
            set
            {
                _clip = value;
                if (value != null && State(value.name, false) == null) AddClip(value, value.name);
            }
        }

        public bool isPlaying { get { return _states.Exists(s => s.enabled); } }

        public AnimationState this[string name] { get { return State(name, true); } }

        internal override void OnAttach() { EngineCore.Animations.Add(this); }
        internal override void OnDetach() { EngineCore.Animations.Remove(this); }

        AnimationState State(string name, bool make)
        {
            foreach (AnimationState s in _states)
                if (s.name == name) return s;
            // A name with no state gives null, except on a placeholder object, where a blank clip
            // is added under that name and its state is returned, so the indexer, GetClip and Play
            // succeed there. Unity gives null instead, and its Play logs a warning and returns
            // false.
            if (!make || !gameObject._placeholder) return null;
            var blank = new AnimationClip { name = name };
            AddClip(blank, name);
            return _states[_states.Count - 1];
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            _states.RemoveAll(s => s.name == newName);
            _states.Add(new AnimationState { clip = clip, name = newName, wrapMode = clip.wrapMode });
        }

        public AnimationClip GetClip(string name) { return State(name, true)?.clip; }

        public int GetClipCount() { return _states.Count; }

        public bool Play() { return _clip != null && Play(_clip.name); }

        // Stops the other states; a state already playing goes on without rewinding.
        public bool Play(string animation)
        {
            AnimationState s = State(animation, true);
            if (s == null)
            {
                Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
                return false;
            }
            foreach (AnimationState o in _states)
                if (o != s) Rewind(o);
            if (!s.enabled)
            {
                s.enabled = true;
                s._fresh = true;
            }
            return true;
        }

        public void Stop()
        {
            foreach (AnimationState s in _states) Rewind(s);
        }

        public void Stop(string name)
        {
            AnimationState s = State(name, false);
            if (s != null) Rewind(s);
        }

        static void Rewind(AnimationState s)
        {
            s.enabled = false;
            s.time = 0f;
        }

        public bool IsPlaying(string name) { return State(name, false)?.enabled == true; }

        public IEnumerator GetEnumerator() { return _states.ToArray().GetEnumerator(); }

        internal void Tick(float dt)
        {
            if (_destroyed || !isActiveAndEnabled) return;
            foreach (AnimationState s in _states.ToArray())
            {
                if (!s.enabled) continue;
                // Weight is read nowhere: each enabled state advances and fires its events on its
                // own, with no blending, unlike Unity, which blends enabled states by weight.
                float len = s.length, from = s.time, to = from + dt * s.speed;
                WrapMode mode = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode;
                // PingPong is treated as Loop here, so time wraps to the start at the end. Unity
                // plays a PingPong clip forward and then backward instead.
                bool loop = (mode == WrapMode.Loop || mode == WrapMode.PingPong) && len > 0f;
                bool fresh = s._fresh, end = false;
                s._fresh = false;
                if (s.speed >= 0f)
                {
                    if (loop && to >= len)
                    {
                        if (!Fire(s, from, len, fresh)) continue;
                        to %= len;
                        if (!Fire(s, 0f, to, true)) continue;
                    }
                    else if (to >= len) { end = true; if (!Fire(s, from, float.MaxValue, fresh)) continue; }
                    else if (!Fire(s, from, to, fresh)) continue;
                }
                else
                {
                    if (to <= 0f) { end = !loop; if (!FireBack(s, float.MinValue, from, fresh)) continue; if (loop) to += len; }
                    else if (!FireBack(s, to, from, fresh)) continue;
                }
                if (!end) s.time = to;
                else if (mode == WrapMode.ClampForever) s.time = s.speed >= 0f ? len : 0f;
                else Rewind(s);
            }
        }

        // Events with lo < time <= hi (lo included when the state just started); false when the state or
        // this Animation stopped meanwhile.
        bool Fire(AnimationState s, float lo, float hi, bool inclusive)
        {
            foreach (AnimationEvent e in s.clip.EventList.ToArray())
                if ((e.time > lo || (inclusive && e.time == lo)) && e.time <= hi)
                {
                    Send(e);
                    if (_destroyed || !s.enabled) return false;
                }
            return true;
        }

        bool FireBack(AnimationState s, float lo, float hi, bool inclusive)
        {
            AnimationEvent[] list = s.clip.EventList.ToArray();
            for (int i = list.Length - 1; i >= 0; i--)
            {
                AnimationEvent e = list[i];
                if (e.time >= lo && (e.time < hi || (inclusive && e.time == hi)))
                {
                    Send(e);
                    if (_destroyed || !s.enabled) return false;
                }
            }
            return true;
        }

        // To each script with a method of that name, with the parameter its type asks for.
        void Send(AnimationEvent e)
        {
            bool found = false;
            foreach (Component c in gameObject._components.ToArray())
            {
                if (!(c is MonoBehaviour b) || b._destroyed) continue;
                var m = EngineCore.FindMethod(b.GetType(), e.functionName, typeof(AnimationEvent))
                     ?? EngineCore.FindMethod(b.GetType(), e.functionName, typeof(float))
                     ?? EngineCore.FindMethod(b.GetType(), e.functionName, typeof(int))
                     ?? EngineCore.FindMethod(b.GetType(), e.functionName, typeof(string))
                     ?? EngineCore.FindMethod(b.GetType(), e.functionName, typeof(Object));
                if (m == null) continue;
                found = true;
                var ps = m.GetParameters();
                System.Type pt = ps.Length == 1 ? ps[0].ParameterType : null;
                object arg = pt == null ? null
                    : pt == typeof(AnimationEvent) ? e
                    : pt == typeof(float) ? e.floatParameter
                    : pt == typeof(int) ? e.intParameter
                    : pt == typeof(string) ? e.stringParameter
                    : (object)e.objectReferenceParameter;
                EngineCore.Invoke(b, m, arg);
            }
            if (!found && e.messageOptions == SendMessageOptions.RequireReceiver)
                Debug.LogError("AnimationEvent '" + e.functionName + "' on object '" + name + "' has no receiver!");
        }
    }
}
