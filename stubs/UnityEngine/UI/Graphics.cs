// Stand-in of Unity's UI graphics (Graphic, Image, RawImage, Text, BaseMeshEffect, VertexHelper, UIVertex,
// CanvasScaler) and of UnityEngine.Canvas and CanvasGroup: plain state, nothing is drawn.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine {
    public sealed class Canvas : Behaviour { }

    public sealed class CanvasGroup : Behaviour {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }
}

namespace UnityEngine.UI {
    public abstract class Graphic : UIBehaviour {
        // The tint of the colour-tint transition (Unity keeps it on the CanvasRenderer).
        private Color _fadeColor = Color.white;

        public virtual Color color { get; set; } = Color.white;
        public RectTransform rectTransform { get { return transform as RectTransform; } }

        // Nothing is drawn, so the tint is reached at once.
        public void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha) {
            _fadeColor = new Color(targetColor.r, targetColor.g, targetColor.b, useAlpha ? targetColor.a : _fadeColor.a);
        }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic {
        private float _fillAmount = 1f;
        public Sprite sprite { get; set; }
        public float fillAmount { get { return _fillAmount; } set { _fillAmount = Mathf.Clamp01(value); } }
    }

    public class RawImage : MaskableGraphic {
        public Texture texture { get; set; }
    }

    public class Text : MaskableGraphic {
        private string _text = "";
        public virtual string text { get { return _text; } set { _text = value ?? ""; } }
    }

    public class CanvasScaler : UIBehaviour {
        public Vector2 referenceResolution { get; set; } = new Vector2(800, 600);
    }

    public struct UIVertex {
        public Vector3 position;
        public Color32 color;
    }

    // A mesh as a vertex list and a triangle index list.
    public class VertexHelper {
        private readonly List<UIVertex> _verts = new List<UIVertex>();
        private readonly List<int> _indices = new List<int>();

        public void Clear() { _verts.Clear(); _indices.Clear(); }

        // Three vertices per triangle.
        public void GetUIVertexStream(List<UIVertex> stream) {
            stream.Clear();
            foreach (var i in _indices) stream.Add(_verts[i]);
        }

        public void AddUIVertexTriangleStream(List<UIVertex> verts) {
            foreach (var v in verts) { _indices.Add(_verts.Count); _verts.Add(v); }
        }
    }

    public abstract class BaseMeshEffect : UIBehaviour {
        public abstract void ModifyMesh(VertexHelper vh);
    }
}
