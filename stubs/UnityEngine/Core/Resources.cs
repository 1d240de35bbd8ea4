// Stand-in for Unity's Resources and TextAsset. A TextAsset comes from a file under Resources/ beside the
// binaries (.txt, .csv, .json or .bytes); a prefab is a blank placeholder GameObject (see GameObject); any
// other asset is a blank object of the asked type. Each path gives the same object on every load.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] _bytes;

        public TextAsset() : this("") { }
        public TextAsset(string text) { _bytes = Encoding.UTF8.GetBytes(text); }
        internal TextAsset(byte[] bytes) { _bytes = bytes; }

        public byte[] bytes { get { return _bytes; } }

        public string text
        {
            get
            {
                int bom = _bytes.Length >= 3 && _bytes[0] == 0xEF && _bytes[1] == 0xBB && _bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(_bytes, bom, _bytes.Length - bom);
            }
        }

        public override string ToString() { return text; }
    }

    public static class Resources
    {
        static readonly string[] TextExtensions = { ".txt", ".csv", ".json", ".bytes" };
        static readonly Dictionary<string, Object> _cache = new Dictionary<string, Object>();

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance;
            string file = TextFile(path);
            if (type == typeof(Object) && file == null) type = typeof(GameObject);
            string key = type.FullName + ":" + path;
            Object o;
            if (_cache.TryGetValue(key, out o) && o) return o;
            if (type == typeof(TextAsset) || (file != null && type == typeof(Object)))
            {
                if (file == null) return null;
                o = new TextAsset(File.ReadAllBytes(file));
            }
            else if (type == typeof(GameObject))
            {
                var go = new GameObject(Path.GetFileName(path), true, true, null) { _placeholder = true };
                if (EngineHost.Prefabs.TryGetValue(path, out Action<GameObject> fill)) fill(go);
                o = go;
            }
            else if (typeof(Component).IsAssignableFrom(type)) return ((GameObject)Load(path, typeof(GameObject))).GetComponent(type);
            else if (typeof(Object).IsAssignableFrom(type) && !type.IsAbstract) o = (Object)Activator.CreateInstance(type, true);
            else return null;
            o.name = Path.GetFileName(path);
            _cache[key] = o;
            return o;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var list = new List<T>();
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            // Only text assets are collected, and any other T gives an empty array, while Unity's
            // LoadAll returns assets of any type.
            if (typeof(T).IsAssignableFrom(typeof(TextAsset)) && Directory.Exists(dir))
            {
                string[] files = Directory.GetFiles(dir);
                Array.Sort(files, StringComparer.Ordinal);
                foreach (string f in files)
                    if (Array.IndexOf(TextExtensions, Path.GetExtension(f)) >= 0)
                        list.Add(Load(path.TrimEnd('/') + "/" + Path.GetFileNameWithoutExtension(f), typeof(TextAsset)) as T);
            }
            return list.ToArray();
        }

        static string TextFile(string path)
        {
            foreach (string ext in TextExtensions)
            {
                string f = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                if (File.Exists(f)) return f;
            }
            return null;
        }

        internal static void Reset() { _cache.Clear(); }
    }
}
