// Stand-in for Unity's MonoBehaviour, coroutines and yield instructions, Invoke, and ScriptableObject.
// The lifecycle messages (Awake, OnEnable, Start, Update, ...) are called by name from EngineCore.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool _awoken, _started, _enableCalled;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!_go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            EngineCore.Coroutines.Add(co);
            co.Step();
            return co;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine._owner == this) routine.Stop();
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine co in EngineCore.Coroutines.ToArray())
                if (co._owner == this && co._root == routine) co.Stop();
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine co in EngineCore.Coroutines.ToArray())
                if (co._owner == this) co.Stop();
        }

        public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1f); }

        /// <summary>
        /// This stub stores any repeatRate as given, including zero or below, while Unity's
        /// InvokeRepeating throws when the rate is not positive; Invoke passes -1 here to ask for a
        /// single call.
        /// </summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            EngineCore.Invokes.Add(new EngineCore.InvokeEntry { Owner = this, Name = methodName, Due = Time.time + time, Rate = repeatRate });
        }

        public void CancelInvoke() { EngineCore.Invokes.RemoveAll(e => e.Owner == this); }
        public void CancelInvoke(string methodName) { EngineCore.Invokes.RemoveAll(e => e.Owner == this && e.Name == methodName); }
        public bool IsInvoking() { return EngineCore.Invokes.Exists(e => e.Owner == this); }
        public bool IsInvoking(string methodName) { return EngineCore.Invokes.Exists(e => e.Owner == this && e.Name == methodName); }

        public static void print(object message) { Debug.Log(message); }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        /// <summary>
        /// This stub only constructs the instance with Activator, so no Awake or OnEnable message
        /// reaches it, unlike Unity's CreateInstance, which calls both on the new object.
        /// </summary>
        public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type, true); }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float _seconds;
        public WaitForSeconds(float seconds) { _seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    // Runs as a nested enumerator: waits while keepWaiting is true.
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float _until = -1f;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }

        public override bool keepWaiting
        {
            get
            {
                if (_until < 0f) _until = Time.realtimeSinceStartup + waitTime;
                if (Time.realtimeSinceStartup < _until) return true;
                _until = -1f;
                return false;
            }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> _predicate;
        public WaitUntil(Func<bool> predicate) { _predicate = predicate; }
        public override bool keepWaiting { get { return !_predicate(); } }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> _predicate;
        public WaitWhile(Func<bool> predicate) { _predicate = predicate; }
        public override bool keepWaiting { get { return _predicate(); } }
    }

    // A running coroutine: a stack of enumerators (nested IEnumerators run inside) and what it waits for.
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour _owner;
        internal readonly IEnumerator _root;
        readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        internal object _wait;
        internal int _frame;     // frame of the last yield
        internal long _stamp;    // order of the last yield, so a phase only resumes earlier yields
        internal double _until;  // end of a WaitForSeconds
        internal bool _done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            _owner = owner;
            _root = routine;
            _stack.Push(routine);
        }

        // Runs to the next yield that waits, or to the end.
        internal void Step()
        {
            while (!_done && _stack.Count > 0)
            {
                IEnumerator e = _stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                    Stop();
                    return;
                }
                if (_done) return;
                if (!more) { _stack.Pop(); continue; }
                object y = e.Current;
                if (y is IEnumerator nested) { _stack.Push(nested); continue; }
                _wait = y;
                _frame = Time.frameCount;
                _stamp = ++EngineCore.Stamp;
                if (y is WaitForSeconds w) _until = EngineCore.TimeNow + w._seconds;
                return;
            }
            Stop();
        }

        internal void Stop()
        {
            if (_done) return;
            _done = true;
            EngineCore.Coroutines.Remove(this);
            // Coroutines waiting for this one go on at once.
            foreach (Coroutine co in EngineCore.Coroutines.ToArray())
                if (co._wait == this && !co._done && !co._owner._destroyed && co._owner._go.activeInHierarchy) co.Step();
        }
    }
}
