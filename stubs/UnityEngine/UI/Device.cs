// Stand-in of the phone's touch screen, keys, tilt sensor and display, for the host: finds UI objects by
// hierarchy path (Name#N for the N-th of same-named siblings), puts fingers down on them and sends them
// pointer and drag events as Unity's input module does, and prints the visible panels as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine {
    public static class Device {
        // An active object: its path, whether it is seen (every CanvasGroup on it and above has alpha > 0),
        // hit by taps (seen and every group blocks raycasts) and the visible panel it is drawn in.
        private class Node { public GameObject Go; public string Path, Shown; public bool Seen, Hit; public Node Panel; }
        private class Press { public GameObject Target, Handler, Dragged; public Node Node; public int Finger; public PointerEventData Data; }

        // Frames a drag or a pinch takes.
        private const int Steps = 5;

        private static readonly List<Press> _held = new List<Press>();

        public static void Tap(string path) {
            var p = Down(path);
            if (p != null) Up(p);
        }

        // A reset engine has no fingers down.
        internal static void Reset() { _held.Clear(); }

        public static void Hold(string path) {
            var p = Down(path);
            if (p != null) _held.Add(p);
        }

        public static void Release(string path) {
            var p = Held(path);
            if (p == null) return;
            _held.Remove(p);
            Up(p);
        }

        // Moves the finger that holds path by dx, dy pixels over a few frames (the host runs the last).
        public static void Drag(string path, float dx, float dy) {
            var p = Held(path);
            for (int i = 0; p != null && i < Steps; i++) {
                if (i > 0) EngineCore.Frame();
                Move(p, new Vector2(dx, dy) / Steps);
            }
        }

        // Two fingers down on path, spread to factor times their distance over a few frames, then lifted.
        public static void Pinch(string path, float factor) {
            const float r = 100f;
            var a = Down(path, new Vector2(-r, 0));
            if (a == null) return;
            _held.Add(a);
            var b = Down(path, new Vector2(r, 0));
            _held.Remove(a);
            for (int i = 0; i < Steps; i++) {
                EngineCore.Frame();
                Move(a, new Vector2(-r * (factor - 1) / Steps, 0));
                Move(b, new Vector2(r * (factor - 1) / Steps, 0));
            }
            EngineCore.Frame();
            Up(a);
            Up(b);
        }

        // Tilts the device: Input.acceleration in g.
        public static void Tilt(Vector3 acceleration) { Input.acceleration = acceleration; }

        // Types into an InputField: the text is set, then editing ends.
        public static void Type(string path, string text) {
            var field = Widget<InputField>(path);
            if (field == null) return;
            field.text = text;
            field.onEndEdit.Invoke(field.text);
        }

        public static void Slide(string path, float value) {
            var s = Widget<Selectable>(path, x => x is Slider || x is Scrollbar);
            if (s is Slider slider) slider.value = value;
            else if (s is Scrollbar bar) bar.value = value;
        }

        public static void Key(string name, float seconds = 0f) {
            KeyCode key;
            if (Enum.TryParse(name, true, out key) && Enum.IsDefined(typeof(KeyCode), key)) Input.PressKey(key, seconds);
            else Console.WriteLine("no such key: " + name);
        }

        // Every visible panel: a CanvasGroup object or a direct child of a Canvas, with its texts and the
        // paths of what can be tapped in it.
        public static string Screen() {
            var nodes = Nodes();
            var content = nodes.Where(n => n.Seen && n.Panel != null).ToLookup(n => n.Panel);
            var sb = new StringBuilder();
            foreach (var panel in nodes.Where(n => n.Panel == n)) {
                sb.Append('[').Append(panel.Shown).Append("]\n");
                var shown = new HashSet<Node>();
                foreach (var n in content[panel]) {
                    if (shown.Contains(n)) continue;
                    var state = Tappable(n);
                    if (state == null) {
                        var texts = Texts(n);
                        if (texts.Length > 0) sb.Append(' ').Append(texts).Append('\n');
                        continue;
                    }
                    // What can be tapped is shown with the texts under it.
                    sb.Append("  > ").Append(n.Shown).Append(state);
                    foreach (var c in content[panel].Where(c => c.Go.transform.IsChildOf(n.Go.transform) && shown.Add(c)))
                        sb.Append(Texts(c));
                    sb.Append('\n');
                }
            }
            return sb.ToString();
        }

        private static string Texts(Node n) {
            var sb = new StringBuilder();
            foreach (var t in n.Go.GetComponents<Text>())
                if (t.enabled && t.text.Length > 0) sb.Append(" \"").Append(t.text.Replace("\n", " ")).Append('"');
            // A filled image (a bar) is drawn to its fill.
            foreach (var i in n.Go.GetComponents<Image>())
                if (i.enabled && i.fillAmount < 1f) sb.Append(" [").Append(n.Go.name).Append(' ').Append(Mathf.FloorToInt(i.fillAmount * 100)).Append("%]");
            // A raw image is drawn at its scale and offset.
            foreach (var r in n.Go.GetComponents<RawImage>().Where(r => r.enabled && r.texture != null))
                sb.Append(string.Format(CultureInfo.InvariantCulture, " [{0} x{1:0.##} at ({2:0}, {3:0})]", n.Go.name, r.rectTransform.localScale.x, r.rectTransform.anchoredPosition.x, r.rectTransform.anchoredPosition.y));
            return sb.ToString();
        }

        private static Press Held(string path) {
            var p = _held.FirstOrDefault(h => Matches(h.Node, path.Trim('/')));
            if (p == null) Console.WriteLine("not held: " + path);
            return p;
        }

        // A finger goes down on the object (offset from its position), then the pointer down.
        private static Press Down(string path, Vector2 offset = default(Vector2)) {
            if (EventSystem.InputOff) { Console.WriteLine("input is off"); return null; }
            var n = Find(path, null);
            if (n == null) return null;
            var es = EventSystem.current;
            var pos = (Vector2)n.Go.transform.position + offset;
            int finger = 0;
            while (_held.Any(h => h.Finger == finger)) finger++;
            var p = new Press { Target = n.Go, Node = n, Finger = finger, Data = new PointerEventData(es) { position = pos } };
            Input.SetTouch(finger, pos, TouchPhase.Began);
            Input.mousePosition = pos;
            // A press outside the selected object deselects it.
            var selected = es != null ? es.currentSelectedGameObject : null;
            if (selected != null && !n.Go.transform.IsChildOf(selected.transform)) es.SetSelectedGameObject(null);
            p.Handler = HandlerOf<IPointerDownHandler>(n.Go);
            Send<IPointerDownHandler>(p.Handler, h => h.OnPointerDown(p.Data));
            if (p.Handler == null) p.Handler = HandlerOf<IPointerClickHandler>(n.Go);
            return p;
        }

        // The finger moves: the first move begins a drag on the pressed object's drag handler, each
        // move sends it the drag with its delta.
        private static void Move(Press p, Vector2 delta) {
            p.Data.position += delta;
            p.Data.delta = delta;
            Input.SetTouch(p.Finger, p.Data.position, TouchPhase.Moved);
            Input.mousePosition = p.Data.position;
            if (p.Dragged == null && p.Target != null) {
                p.Dragged = HandlerOf<IDragHandler>(p.Target);
                Send<IBeginDragHandler>(p.Dragged, h => h.OnBeginDrag(p.Data));
            }
            Send<IDragHandler>(p.Dragged, h => h.OnDrag(p.Data));
        }

        // The finger lifts: pointer up goes to the object that took the press, the drag ends, and a click
        // follows when nothing was dragged and it is also the click handler of the pressed object.
        private static void Up(Press p) {
            Input.SetTouch(p.Finger, p.Data.position, TouchPhase.Ended);
            Send<IPointerUpHandler>(p.Handler, h => h.OnPointerUp(p.Data));
            Send<IEndDragHandler>(p.Dragged, h => h.OnEndDrag(p.Data));
            if (p.Dragged == null && p.Handler != null && p.Target != null && p.Handler == HandlerOf<IPointerClickHandler>(p.Target))
                Send<IPointerClickHandler>(p.Handler, h => h.OnPointerClick(p.Data));
        }

        private static T Widget<T>(string path, Func<T, bool> fits = null) where T : Selectable {
            if (EventSystem.InputOff) { Console.WriteLine("input is off"); return null; }
            Func<GameObject, T> get = go => go.GetComponents<T>().FirstOrDefault(x => x.isActiveAndEnabled && (fits == null || fits(x)));
            var n = Find(path, go => get(go) != null);
            if (n == null) return null;
            var w = get(n.Go);
            if (w.IsInteractable()) return w;
            Console.WriteLine("not interactable: " + path);
            return null;
        }

        // The active object whose path ends with path, preferring one that taps reach and is interactable.
        private static Node Find(string path, Func<GameObject, bool> fits) {
            path = path.Trim('/');
            Node best = null;
            int bestScore = -1;
            foreach (var n in Nodes()) {
                if (!Matches(n, path) || (fits != null && !fits(n.Go))) continue;
                int score = (n.Hit ? 2 : 0) + (n.Go.GetComponents<Selectable>().All(s => s.IsInteractable()) ? 1 : 0);
                if (score > bestScore) { best = n; bestScore = score; }
            }
            if (best == null) Console.WriteLine("no such object: " + path);
            else if (!best.Hit) { Console.WriteLine("not visible: " + path); best = null; }
            return best;
        }

        // By its plain path or by the one with #N.
        private static bool Matches(Node n, string path) {
            foreach (var full in new[] { n.Path, n.Shown })
                if (full == path || full.EndsWith("/" + path, StringComparison.Ordinal)) return true;
            return false;
        }

        private static List<Node> Nodes() {
            var list = new List<Node>();
            foreach (var root in EngineHost.RootObjects()) Walk(root.transform, null, "", true, true, null, list);
            return list;
        }

        // rank is "#N" when active siblings share the name.
        private static void Walk(Transform t, Node parent, string rank, bool seen, bool hit, Node panel, List<Node> list) {
            var go = t.gameObject;
            if (!go.activeSelf) return;
            var groups = go.GetComponents<CanvasGroup>().Where(g => g.enabled).ToList();
            foreach (var g in groups) { seen &= g.alpha > 0; hit &= g.blocksRaycasts; }
            var n = new Node { Go = go, Path = parent == null ? go.name : parent.Path + "/" + go.name, Seen = seen, Hit = seen && hit };
            n.Shown = parent == null ? go.name : parent.Shown + "/" + go.name + rank;
            bool isPanel = seen && (groups.Count > 0 || (t.parent != null && t.parent.GetComponents<Canvas>().Any(c => c.enabled)));
            n.Panel = isPanel ? n : panel;
            list.Add(n);
            var kids = Enumerable.Range(0, t.childCount).Select(t.GetChild).Where(c => c.gameObject.activeSelf).ToList();
            foreach (var c in kids) {
                var same = kids.Where(k => k.name == c.name).ToList();
                Walk(c, n, same.Count > 1 ? "#" + (same.IndexOf(c) + 1) : "", seen, hit, n.Panel, list);
            }
        }

        // "" for a button or other tappable object, its state for a toggle, slider or input field,
        // null when it cannot be tapped.
        private static string Tappable(Node n) {
            if (!n.Hit) return null;
            var s = n.Go.GetComponents<Selectable>().FirstOrDefault(x => x.isActiveAndEnabled);
            if (s == null) return Handlers<IPointerDownHandler>(n.Go).Any() || Handlers<IPointerClickHandler>(n.Go).Any() ? "" : null;
            if (!s.IsInteractable()) return null;
            if (s is Toggle toggle) return toggle.isOn ? " (on)" : " (off)";
            if (s is Slider slider) return " = " + slider.value.ToString("0.##", CultureInfo.InvariantCulture);
            if (s is Scrollbar bar) return " = " + bar.value.ToString("0.##", CultureInfo.InvariantCulture);
            if (s is InputField field) return " = \"" + field.text + "\"";
            return "";
        }

        private static IEnumerable<T> Handlers<T>(GameObject go) where T : class {
            return go.GetComponents<MonoBehaviour>().Where(c => c.isActiveAndEnabled).OfType<T>();
        }

        // The nearest object from go up to its root with an enabled handler of type T.
        private static GameObject HandlerOf<T>(GameObject go) where T : class {
            for (var t = go.transform; t != null; t = t.parent)
                if (Handlers<T>(t.gameObject).Any()) return t.gameObject;
            return null;
        }

        private static void Send<T>(GameObject go, Action<T> call) where T : class {
            if (go != null) foreach (var h in Handlers<T>(go).ToList()) call(h);
        }
    }
}
