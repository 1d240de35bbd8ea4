// Stand-in for Unity's Camera: state only, nothing is drawn. The screen points come from a plain
// pinhole (or orthographic) projection over Screen.width x Screen.height.
namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;   // vertical, degrees
        public bool orthographic;
        public float orthographicSize = 5f;
        public RenderTexture targetTexture { get; set; }
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public int cullingMask = -1;
        public float depth;

        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>()) if (c.enabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        /// <summary>
        /// Always Screen.width over Screen.height here, with height taken as at least 1, and it
        /// cannot be assigned, unlike Unity, where aspect has a setter.
        /// </summary>
        public float aspect { get { return (float)Screen.width / Mathf.Max(Screen.height, 1); } }

        /// <summary>
        /// Empty here: nothing is drawn into targetTexture or the screen, unlike Unity, which
        /// renders the camera's view.
        /// </summary>
        public void Render() { }

        // Half the view's height and width at depth 1 (perspective) or in world units (orthographic).
        void HalfView(out float hw, out float hh)
        {
            hh = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            hw = hh * aspect;
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = transform.InverseTransformPoint(position);
            HalfView(out float hw, out float hh);
            float d = orthographic || p.z == 0f ? 1f : p.z;
            return new Vector3(0.5f + p.x / (d * hw) * 0.5f, 0.5f + p.y / (d * hh) * 0.5f, p.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            HalfView(out float hw, out float hh);
            float d = orthographic ? 1f : position.z;
            return transform.TransformPoint(new Vector3((position.x - 0.5f) * 2f * hw * d, (position.y - 0.5f) * 2f * hh * d, position.z));
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));
        }
    }
}
