// Stand-in of Unity's UI widgets: Selectable (colour transitions, interactable, selection), Button, Toggle,
// ToggleGroup, Slider, Scrollbar, InputField, ScrollRect. Plain state; the UnityEvents fire as in Unity.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
    /// <summary>
    /// Imitates Unity's UI widgets as plain state: values clamp and raise their UnityEvents only
    /// when they change, and Selectable tints its target graphic from its selection state.
    /// </summary>
    [Serializable]
    public struct ColorBlock {
        public Color normalColor, highlightedColor, pressedColor, selectedColor, disabledColor;
        public float colorMultiplier, fadeDuration;

        public static ColorBlock defaultColorBlock {
            get {
                return new ColorBlock {
                    normalColor = new Color32(255, 255, 255, 255), highlightedColor = new Color32(245, 245, 245, 255),
                    pressedColor = new Color32(200, 200, 200, 255), selectedColor = new Color32(245, 245, 245, 255),
                    disabledColor = new Color32(200, 200, 200, 128), colorMultiplier = 1f, fadeDuration = 0.1f
                };
            }
        }
    }

    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler {
        public enum Transition { None, ColorTint, SpriteSwap, Animation }
        protected enum SelectionState { Normal, Highlighted, Pressed, Selected, Disabled }

        private bool _interactable = true;
        private ColorBlock _colors = ColorBlock.defaultColorBlock;
        private bool _pointerDown;

        public Transition transition { get; set; } = Transition.ColorTint;
        public Graphic targetGraphic { get; set; }
        public Image image { get { return targetGraphic as Image; } }

        public ColorBlock colors {
            get { return _colors; }
            set { _colors = value; DoStateTransition(currentSelectionState, false); }
        }

        public bool interactable {
            get { return _interactable; }
            set {
                if (_interactable == value) return;
                _interactable = value;
                var es = EventSystem.current;
                if (!value && es != null && es.currentSelectedGameObject == gameObject) es.SetSelectedGameObject(null);
                DoStateTransition(currentSelectionState, false);
            }
        }

        // Off while this or any CanvasGroup above it is not interactable.
        public virtual bool IsInteractable() {
            if (!_interactable) return false;
            for (var t = transform; t != null; t = t.parent)
                foreach (var g in t.GetComponents<CanvasGroup>())
                    if (g.enabled && !g.interactable) return false;
            return true;
        }

        /// <summary>
        /// Never Highlighted in this stub, which has no pointer enter or exit handling, unlike
        /// Unity, where hovering highlights.
        /// </summary>
        protected SelectionState currentSelectionState {
            get {
                if (!IsInteractable()) return SelectionState.Disabled;
                if (_pointerDown) return SelectionState.Pressed;
                var es = EventSystem.current;
                if (es != null && es.currentSelectedGameObject == gameObject) return SelectionState.Selected;
                return SelectionState.Normal;
            }
        }

        protected override void Awake() {
            // Like GetComponent<Graphic>(), without adding one to a placeholder.
            if (targetGraphic == null) targetGraphic = GetComponents<Graphic>().FirstOrDefault();
        }

        protected override void OnEnable() {
            _pointerDown = false;
            DoStateTransition(currentSelectionState, true);
        }

        protected override void OnDisable() {
            _pointerDown = false;
            if (transition == Transition.ColorTint && targetGraphic != null)
                targetGraphic.CrossFadeColor(Color.white, 0f, true, true);
        }

        internal void UpdateState(bool instant) {
            if (IsActive()) DoStateTransition(currentSelectionState, instant);
        }

        protected virtual void DoStateTransition(SelectionState state, bool instant) {
            // SpriteSwap and Animation do nothing in this stub, unlike Unity, which swaps the
            // sprite or sets an animator trigger.
            if (!gameObject.activeInHierarchy || transition != Transition.ColorTint || targetGraphic == null) return;
            Color color;
            switch (state) {
                case SelectionState.Highlighted: color = _colors.highlightedColor; break;
                case SelectionState.Pressed: color = _colors.pressedColor; break;
                case SelectionState.Selected: color = _colors.selectedColor; break;
                case SelectionState.Disabled: color = _colors.disabledColor; break;
                default: color = _colors.normalColor; break;
            }
            targetGraphic.CrossFadeColor(color * _colors.colorMultiplier, instant ? 0f : _colors.fadeDuration, true, true);
        }

        public virtual void OnPointerDown(PointerEventData eventData) {
            if (IsInteractable() && EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject);
            _pointerDown = true;
            UpdateState(false);
        }

        public virtual void OnPointerUp(PointerEventData eventData) {
            _pointerDown = false;
            UpdateState(false);
        }
    }

    public class Button : Selectable, IPointerClickHandler {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        public virtual void OnPointerClick(PointerEventData eventData) {
            if (IsActive() && IsInteractable()) onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }

        private bool _isOn;
        private ToggleGroup _group;

        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

        public ToggleGroup group {
            get { return _group; }
            set {
                if (_group != null) _group._toggles.Remove(this);
                _group = value;
                if (value == null) return;
                value._toggles.Add(this);
                if (_isOn && IsActive()) value.NotifyToggleOn(this);
            }
        }

        // Turning one on turns the others of its group off; a group that does not allow all off
        // keeps its last one on.
        public bool isOn {
            get { return _isOn; }
            set {
                if (_isOn == value) return;
                _isOn = value;
                if (_group != null && _group.isActiveAndEnabled && IsActive()) {
                    if (_isOn || (!_group.AnyTogglesOn() && !_group.allowSwitchOff)) {
                        _isOn = true;
                        _group.NotifyToggleOn(this);
                    }
                }
                onValueChanged.Invoke(_isOn);
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData) {
            if (IsActive() && IsInteractable()) isOn = !isOn;
        }
    }

    public class ToggleGroup : UIBehaviour {
        internal readonly List<Toggle> _toggles = new List<Toggle>();

        public bool allowSwitchOff { get; set; }

        public bool AnyTogglesOn() { return _toggles.Any(t => t.isOn); }

        internal void NotifyToggleOn(Toggle toggle) {
            foreach (var t in _toggles.ToArray())
                if (t != toggle) t.isOn = false;
        }
    }

    public class Slider : Selectable {
        [Serializable] public class SliderEvent : UnityEvent<float> { }

        private float _minValue, _maxValue = 1f, _value;

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        public float minValue { get { return _minValue; } set { _minValue = value; this.value = _value; } }
        public float maxValue { get { return _maxValue; } set { _maxValue = value; this.value = _value; } }

        public virtual float value {
            get { return _value; }
            set {
                var v = Mathf.Clamp(value, _minValue, _maxValue);
                if (_value == v) return;
                _value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class Scrollbar : Selectable {
        [Serializable] public class ScrollEvent : UnityEvent<float> { }

        private float _value;

        public ScrollEvent onValueChanged { get; set; } = new ScrollEvent();

        public float value {
            get { return _value; }
            set {
                var v = Mathf.Clamp01(value);
                if (_value == v) return;
                _value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class InputField : Selectable {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }

        private string _text = "";

        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        // Raised by the Device when typing ends.
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();

        public string text {
            get { return _text; }
            set {
                value = value ?? "";
                if (_text == value) return;
                _text = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    /// <summary>
    /// Holds only content; unlike Unity's ScrollRect it handles no drag or scroll events, so a
    /// Device drag over it scrolls nothing.
    /// </summary>
    public class ScrollRect : UIBehaviour {
        public RectTransform content { get; set; }
    }
}
