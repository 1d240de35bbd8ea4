// Stand-in for Unity's scene loading (UnityEngine.SceneManagement) and AsyncOperation. The host registers
// each build index with a build action that makes the scene's objects. A load happens at the end of the
// frame; an async load's progress stops at 0.9 while allowSceneActivation is false. Loading a scene destroys
// every root object not marked DontDestroyOnLoad.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal int _scene;
        internal UnityEngine.SceneManagement.LoadSceneMode _mode;
        internal bool _now;

        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        readonly int _index;
        internal Scene(int index) { _index = index; }

        public int buildIndex { get { return _index; } }
        public string name { get { return _index == -1 ? "DontDestroyOnLoad" : SceneManager.NameOf(_index); } }
        public bool IsValid() { return _index == -1 || SceneManager.NameOf(_index) != null; }
    }

    public static class SceneManager
    {
        static readonly Dictionary<int, KeyValuePair<string, Action>> _scenes = new Dictionary<int, KeyValuePair<string, Action>>();
        static readonly List<AsyncOperation> _loads = new List<AsyncOperation>();

        public static int sceneCountInBuildSettings { get { return _scenes.Count; } }

        public static Scene GetActiveScene() { return new Scene(EngineCore.ActiveScene); }

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) { Queue(sceneBuildIndex, mode, true); }
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { Queue(IndexOf(sceneName), mode, true); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) { return Queue(sceneBuildIndex, mode, false); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { return Queue(IndexOf(sceneName), mode, false); }

        static AsyncOperation Queue(int index, LoadSceneMode mode, bool now)
        {
            if (!_scenes.ContainsKey(index))
            {
                Debug.LogError("Scene with build index " + index + " couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            var op = new AsyncOperation { _scene = index, _mode = mode, _now = now, progress = now ? 0.9f : 0f };
            _loads.Add(op);
            return op;
        }

        internal static string NameOf(int index)
        {
            KeyValuePair<string, Action> s;
            return _scenes.TryGetValue(index, out s) ? s.Key : null;
        }

        static int IndexOf(string name)
        {
            foreach (var kv in _scenes)
                if (kv.Value.Key == name) return kv.Key;
            return -1;
        }

        internal static void Register(int index, string name, Action build)
        {
            _scenes[index] = new KeyValuePair<string, Action>(name, build);
        }

        // End of a frame: async loads advance (0.3 a frame, up to 0.9); the first one allowed is activated.
        internal static void Tick()
        {
            AsyncOperation ready = null;
            foreach (AsyncOperation op in _loads)
            {
                if (!op._now) op.progress = Math.Min(0.9f, op.progress + 0.3f);
                if (ready == null && op.progress >= 0.9f && op.allowSceneActivation) ready = op;
            }
            if (ready == null) return;
            _loads.Remove(ready);
            LoadNow(ready._scene, ready._mode);
            ready.progress = 1f;
            ready.isDone = true;
        }

        internal static void LoadNow(int index, LoadSceneMode mode)
        {
            if (!_scenes.ContainsKey(index))
            {
                Debug.LogError("Scene with build index " + index + " has not been registered");
                return;
            }
            if (mode == LoadSceneMode.Single)
                foreach (GameObject root in EngineCore.Roots.ToArray())
                    if (!root._dontDestroy) EngineCore.DestroyNow(root);
            // The loaded scene becomes the active one even in Additive mode, whereas Unity leaves
            // the active scene unchanged on an additive load.
            EngineCore.ActiveScene = index;
            EngineCore.Suspend++;
            try { _scenes[index].Value?.Invoke(); }
            finally { EngineCore.Suspend--; }
            foreach (GameObject root in EngineCore.Roots.ToArray()) EngineCore.Activate(root);
        }

        internal static void Reset()
        {
            _scenes.Clear();
            _loads.Clear();
        }
    }
}
