// Stand-in for Unity's PlayerPrefs (in memory, saved to PlayerPrefs.txt under persistentDataPath),
// Application, Debug (the console), Input (touches, keys, axes and tilt only as the host gives them), Screen and
// their enums.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> _prefs = new Dictionary<string, object>();

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        public static int GetInt(string key, int defaultValue = 0) { object v; return _prefs.TryGetValue(key, out v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { object v; return _prefs.TryGetValue(key, out v) && v is float f ? f : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { object v; return _prefs.TryGetValue(key, out v) && v is string s ? s : defaultValue; }
        public static void SetInt(string key, int value) { _prefs[key] = value; }
        public static void SetFloat(string key, float value) { _prefs[key] = value; }
        public static void SetString(string key, string value) { _prefs[key] = value ?? ""; }
        public static bool HasKey(string key) { return _prefs.ContainsKey(key); }
        public static void DeleteKey(string key) { _prefs.Remove(key); }
        public static void DeleteAll() { _prefs.Clear(); }

        // One line a key: type (i, f, s), key and value, tab-separated and escaped.
        public static void Save()
        {
            var sb = new StringBuilder();
            foreach (var kv in _prefs)
            {
                string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                string value = kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(value)).Append('\n');
            }
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, sb.ToString());
        }

        internal static void Load()
        {
            _prefs.Clear();
            if (!File.Exists(FilePath)) return;
            foreach (string line in File.ReadAllLines(FilePath))
            {
                string[] p = line.Split('\t');
                if (p.Length != 3) continue;
                string key = Unescape(p[1]), value = Unescape(p[2]);
                if (p[0] == "i") _prefs[key] = int.Parse(value, CultureInfo.InvariantCulture);
                else if (p[0] == "f") _prefs[key] = float.Parse(value, CultureInfo.InvariantCulture);
                else _prefs[key] = value;
            }
        }

        internal static void Clear() { _prefs.Clear(); }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    char n = s[++i];
                    c = n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n;
                }
                sb.Append(c);
            }
            return sb.ToString();
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, LinuxEditor = 16
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public static class Application
    {
        public static string persistentDataPath { get; internal set; } = Path.Combine(Path.GetTempPath(), "unity-standin");
        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
        public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }
        /// <summary>
        /// The version is always 1.0 here, whereas Unity returns the version set in the player
        /// settings.
        /// </summary>
        public static string version { get { return "1.0"; } }
        public static bool isPlaying { get { return true; } }
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// Always reports a local area network, while Unity reports the device's actual
        /// reachability.
        /// </summary>
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

        public static RuntimePlatform platform
        {
            // Only the three desktop player values can come back here, never an editor, iPhone or
            // Android value as in Unity.
            get { return OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer; }
        }

        // From the machine's UI culture: Chinese or English.
        public static SystemLanguage systemLanguage { get; internal set; } =
            CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "zh" ? SystemLanguage.ChineseSimplified : SystemLanguage.English;

        /// <summary>
        /// Only logs a line and the program keeps running, unlike Unity, where the player quits.
        /// </summary>
        public static void Quit() { Debug.Log("Application.Quit()"); }
    }

    public static class Debug
    {
        static string Text(object message) { return message == null ? "Null" : message.ToString(); }

        public static void Log(object message) { Console.WriteLine(Text(message)); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + Text(message)); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + Text(message)); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception exception) { Console.Error.WriteLine("Exception: " + exception); }
        public static void LogException(Exception exception, Object context) { LogException(exception); }
        /// <summary>
        /// Both draw methods do nothing here, whereas Unity draws the line or ray in the Scene
        /// view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0f, bool depthTest = true) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default(Color), float duration = 0f, bool depthTest = true) { }
        public static void Assert(bool condition) { if (!condition) LogError("Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) LogError(message); }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
    }

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static HashSet<KeyCode> _pending = new HashSet<KeyCode>(), _down = new HashSet<KeyCode>(), _last = new HashSet<KeyCode>();
        static readonly Dictionary<KeyCode, float> _until = new Dictionary<KeyCode, float>();
        static Touch[] _touches = new Touch[0];
        static readonly HashSet<int> _fresh = new HashSet<int>();

        // Unity's default axes Horizontal and Vertical, and the game's own LRT (throttle on up/W, brake on
        // down/S), each as negative and positive keys; their GetAxis moves 3 a second toward the keys' value.
        static readonly Dictionary<string, KeyCode[][]> _axisKeys = new Dictionary<string, KeyCode[][]>
        {
            { "Horizontal", new[] { new[] { KeyCode.LeftArrow, KeyCode.A }, new[] { KeyCode.RightArrow, KeyCode.D } } },
            { "Vertical", new[] { new[] { KeyCode.DownArrow, KeyCode.S }, new[] { KeyCode.UpArrow, KeyCode.W } } },
            { "LRT", new[] { new[] { KeyCode.UpArrow, KeyCode.W }, new[] { KeyCode.DownArrow, KeyCode.S } } },
        };
        static readonly Dictionary<string, float> _axes = new Dictionary<string, float>();
        // The game's buttons: hand brake on space, gear up on E, gear down on Q.
        static readonly Dictionary<string, KeyCode> _buttonKeys = new Dictionary<string, KeyCode>
        {
            { "HandBake", KeyCode.Space }, { "UpGear", KeyCode.E }, { "DownGear", KeyCode.Q },
        };

        // A key the host presses is down for the next frame, or held for the given seconds, then up.
        internal static void PressKey(KeyCode key, float seconds = 0f)
        {
            _pending.Add(key);
            if (seconds > 0f) _until[key] = Time.unscaledTime + seconds;
        }

        // A finger the host puts down, moves or lifts; the next frame sees it so, later frames as
        // stationary until the host moves it again, and a lifted one is gone.
        internal static void SetTouch(int fingerId, Vector2 position, TouchPhase phase)
        {
            var list = new List<Touch>(_touches);
            int i = list.FindIndex(t => t.fingerId == fingerId);
            var touch = new Touch { fingerId = fingerId, position = position, phase = phase, tapCount = 1, deltaTime = Time.deltaTime };
            if (i >= 0 && phase != TouchPhase.Began) touch.deltaPosition = position - list[i].position + (_fresh.Contains(fingerId) ? list[i].deltaPosition : Vector2.zero);
            if (i >= 0) list[i] = touch;
            else list.Add(touch);
            _touches = list.ToArray();
            _fresh.Add(fingerId);
        }

        internal static void BeginFrame()
        {
            _last = _down;
            _down = _pending;
            _pending = new HashSet<KeyCode>();
            foreach (var kv in new List<KeyValuePair<KeyCode, float>>(_until))
                if (Time.unscaledTime <= kv.Value + 1e-4f) _down.Add(kv.Key);
                else _until.Remove(kv.Key);
            foreach (string axis in _axisKeys.Keys)
            {
                float raw = GetAxisRaw(axis), v;
                _axes.TryGetValue(axis, out v);
                _axes[axis] = Mathf.MoveTowards(raw * v < 0f ? 0f : v, raw, 3f * Time.unscaledDeltaTime);
            }
            var kept = new List<Touch>();
            foreach (Touch t in _touches)
                if (_fresh.Contains(t.fingerId)) kept.Add(t);
                else if (t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled)
                    kept.Add(new Touch { fingerId = t.fingerId, position = t.position, phase = TouchPhase.Stationary, tapCount = t.tapCount, deltaTime = Time.deltaTime });
            _touches = kept.ToArray();
            _fresh.Clear();
        }

        internal static void Reset()
        {
            _pending.Clear();
            _down.Clear();
            _last.Clear();
            _until.Clear();
            _axes.Clear();
            _touches = new Touch[0];
            _fresh.Clear();
            mousePosition = Vector3.zero;
            acceleration = Vector3.zero;
        }

        static KeyCode Code(string name)
        {
            KeyCode k;
            // A name that matches no KeyCode member once spaces are removed becomes KeyCode.None,
            // so the string overloads of GetKey return false where Unity would throw for an
            // unknown key name.
            return Enum.TryParse(name.Replace(" ", ""), true, out k) ? k : KeyCode.None;
        }

        static KeyCode[][] Axis(string name)
        {
            KeyCode[][] keys;
            if (!_axisKeys.TryGetValue(name, out keys)) throw new ArgumentException("Input Axis " + name + " is not setup.");
            return keys;
        }

        static KeyCode Button(string name)
        {
            KeyCode key;
            if (!_buttonKeys.TryGetValue(name, out key)) throw new ArgumentException("Input Button " + name + " is not setup.");
            return key;
        }

        public static bool GetKey(KeyCode key) { return _down.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return _down.Contains(key) && !_last.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return _last.Contains(key) && !_down.Contains(key); }
        public static bool GetKey(string name) { return GetKey(Code(name)); }
        public static bool GetKeyDown(string name) { return GetKeyDown(Code(name)); }
        public static bool GetKeyUp(string name) { return GetKeyUp(Code(name)); }
        public static float GetAxis(string axisName) { Axis(axisName); float v; return _axes.TryGetValue(axisName, out v) ? v : 0f; }
        public static float GetAxisRaw(string axisName)
        {
            KeyCode[][] keys = Axis(axisName);
            return (Array.Exists(keys[1], GetKey) ? 1f : 0f) - (Array.Exists(keys[0], GetKey) ? 1f : 0f);
        }
        public static bool GetButton(string buttonName) { return GetKey(Button(buttonName)); }
        public static bool GetButtonDown(string buttonName) { return GetKeyDown(Button(buttonName)); }
        public static bool GetButtonUp(string buttonName) { return GetKeyUp(Button(buttonName)); }
        /// <summary>
        /// The three mouse-button queries always return false here, whatever the host does, unlike
        /// Unity, which reports the real buttons.
        /// </summary>
        public static bool GetMouseButton(int button) { return false; }
        public static bool GetMouseButtonDown(int button) { return false; }
        public static bool GetMouseButtonUp(int button) { return false; }

        public static Vector3 mousePosition { get; internal set; }
        public static Vector3 acceleration { get; internal set; }
        public static Touch[] touches
        {
            get { return (Touch[])_touches.Clone(); }
            internal set { _touches = value ?? new Touch[0]; foreach (Touch t in _touches) _fresh.Add(t.fingerId); }
        }
        public static int touchCount { get { return _touches.Length; } }
        public static Touch GetTouch(int index) { return _touches[index]; }
    }

    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }

    public static class Screen
    {
        /// <summary>
        /// The screen size stays 1280 by 720 unless the host sets it, whereas Unity reports the
        /// real window or display size.
        /// </summary>
        public static int width { get; internal set; } = 1280;
        public static int height { get; internal set; } = 720;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static int sleepTimeout { get; set; } = -2;
    }
}
