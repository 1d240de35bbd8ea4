// Stand-in for Unity's rendering types: materials, shaders, renderers, meshes, projectors, particle
// systems, gizmos and render settings keep state only; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps each render type's settings as plain fields or, for materials, a property table keyed
    /// by name, so a value read back is only one that was set or a blank default.
    /// </summary>
    public class Shader : Object
    {
        protected Shader() { }
        /// <summary>
        /// Any name gives a new shader, even a name no shader has, unlike Unity's Find, which
        /// returns null when none is found.
        /// </summary>
        public static Shader Find(string name) { var s = new Shader(); s.name = name; return s; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> _props = new Dictionary<string, object>();
        public Shader shader { get; set; }

        protected Material() { }
        public Material(Shader shader) { this.shader = shader; }

        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

        public void SetTexture(string name, Texture value) { _props[name] = value; }
        public Texture GetTexture(string name) { return _props.TryGetValue(name, out object v) ? v as Texture : null; }
        public void SetColor(string name, Color value) { _props[name] = value; }
        public Color GetColor(string name) { return _props.TryGetValue(name, out object v) && v is Color c ? c : Color.white; }
        public void SetFloat(string name, float value) { _props[name] = value; }
    }

    public class Mesh : Object
    {
        public Mesh() { }
        Vector3[] _vertices = new Vector3[0];
        // Copies in and out, as Unity's mesh arrays.
        public Vector3[] vertices { get { return (Vector3[])_vertices.Clone(); } set { _vertices = (Vector3[])value.Clone(); } }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
        // Unity makes an empty mesh when none is set.
        public Mesh mesh { get { return sharedMesh ?? (sharedMesh = new Mesh()); } set { sharedMesh = value; } }
    }

    // A renderer starts with one blank material: the missing art's renderer has at least one.
    public class Renderer : Component
    {
        public bool enabled = true;
        Material[] _materials;
        public Material[] materials { get { return _materials ?? (_materials = new[] { new Material((Shader)null) }); } set { _materials = value; } }
        public Material material { get { return materials.Length > 0 ? materials[0] : null; } set { materials = new[] { value }; } }
        public Material sharedMaterial { get { return material; } set { material = value; } }
    }

    public class MeshRenderer : Renderer { }

    // The missing art's projector has a material: a blank one until one is set.
    public class Projector : Behaviour
    {
        public float orthographicSize = 10f;
        public float aspectRatio = 1f;
        Material _material;
        public Material material { get { return _material ?? (_material = new Material((Shader)null)); } set { _material = value; } }
    }

    public class ParticleSystem : Component
    {
        bool _playing;
        bool _colorEnabled;
        MinMaxGradient _color;

        public bool isPlaying { get { return _playing; } }
        public void Play() { _playing = true; }
        public void Stop() { _playing = false; }

        public ColorOverLifetimeModule colorOverLifetime { get { return new ColorOverLifetimeModule(this); } }

        public struct MinMaxGradient
        {
            public Gradient gradient;
            public Color color;
            public MinMaxGradient(Gradient gradient) { this.gradient = gradient; color = Color.white; }
            public MinMaxGradient(Color color) { gradient = null; this.color = color; }
            public static implicit operator MinMaxGradient(Gradient gradient) { return new MinMaxGradient(gradient); }
            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
        }

        // A view on the system's state, as Unity's modules are.
        public struct ColorOverLifetimeModule
        {
            readonly ParticleSystem _ps;
            internal ColorOverLifetimeModule(ParticleSystem ps) { _ps = ps; }
            public bool enabled { get { return _ps._colorEnabled; } set { _ps._colorEnabled = value; } }
            public MinMaxGradient color
            {
                // Reading after a Color was set swaps it for a new Gradient, so the set color is
                // lost; Unity's getter gives back the value that was set.
                get { if (_ps._color.gradient == null) _ps._color = new Gradient(); return _ps._color; }
                set { _ps._color = value; }
            }
        }
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawIcon(Vector3 center, string name, bool allowScaling = true) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawSphere(Vector3 center, float radius) { }
    }

    public static class RenderSettings
    {
        public static bool fog;
    }
}
