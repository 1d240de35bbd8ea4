// Stand-in of Unity's UnityEngine.EventSystems: UIBehaviour, EventSystem (current, selection, enabled gates
// the Device's taps), event data and the pointer handler interfaces that UnityEngine.Device calls.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems {
    /// <summary>
    /// Imitates Unity's event system: EventSystem registers in Awake, and current is the first
    /// registered one that is active and enabled.
    /// </summary>
    public abstract class UIBehaviour : MonoBehaviour {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public class EventSystem : UIBehaviour {
        private static readonly List<EventSystem> _systems = new List<EventSystem>();

        // The first active and enabled one, null while all are off.
        public static EventSystem current {
            get { return _systems.FirstOrDefault(s => s != null && s.isActiveAndEnabled); }
        }

        // True while an EventSystem exists and every one is off: the Device then takes no taps.
        internal static bool InputOff {
            get { _systems.RemoveAll(s => s == null); return _systems.Count > 0 && current == null; }
        }

        public GameObject currentSelectedGameObject { get; private set; }

        protected override void Awake() { if (!_systems.Contains(this)) _systems.Add(this); }
        protected override void OnDestroy() { _systems.Remove(this); }

        /// <summary>
        /// Only re-tints the Selectables on the old and new objects; unlike Unity, no deselect or
        /// select events are sent to them.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected) {
            var old = currentSelectedGameObject;
            if (old == selected) return;
            currentSelectedGameObject = selected;
            Refresh(old);
            Refresh(selected);
        }

        private static void Refresh(GameObject go) {
            if (go == null) return;
            foreach (var s in go.GetComponents<UnityEngine.UI.Selectable>()) s.UpdateState(false);
        }
    }

    public class BaseEventData {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData {
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
}
