// Stand-in of Unity's UnityEngine.Events: UnityAction and UnityEvent with runtime listeners only.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events {
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase : ICloneable {
        private List<Delegate> _calls = new List<Delegate>();

        protected void AddCall(Delegate call) { if (call != null) _calls.Add(call); }
        protected void RemoveCall(Delegate call) { _calls.Remove(call); }
        // Listeners may add or remove listeners while the event runs: call a copy.
        protected Delegate[] Calls() { return _calls.ToArray(); }
        public void RemoveAllListeners() { _calls.Clear(); }

        // A copy made by Instantiate starts without the runtime listeners, as in Unity.
        object ICloneable.Clone() {
            var copy = (UnityEventBase)MemberwiseClone();
            copy._calls = new List<Delegate>();
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase {
        public void AddListener(UnityAction call) { AddCall(call); }
        public void RemoveListener(UnityAction call) { RemoveCall(call); }
        public void Invoke() { foreach (UnityAction call in Calls()) call(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase {
        public void AddListener(UnityAction<T0> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in Calls()) call(arg0); }
    }
}
