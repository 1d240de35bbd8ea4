/*
 * Paints a UI graphic with a vertical colour gradient. ModifyMesh takes the mesh as a triangle
 * list, ModifyVertices tints every vertex by its height between the lowest and highest vertex, and
 * the list is written back. Each vertex keeps its own colour multiplied by the blend.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("UI/Effects/Gradient")]
public class Gradient : BaseMeshEffect {
    [SerializeField]
    private Color32 topColor = Color.white;

    [SerializeField]
    private Color32 bottomColor = Color.black;

    public override void ModifyMesh(VertexHelper vh) {
        if (!IsActive()) {
            return;
        }

        var vertexList = new List<UIVertex>();
        vh.GetUIVertexStream(vertexList);
        ModifyVertices(vertexList);
        // GetUIVertexStream returns three vertices per triangle, so the mesh is rebuilt from the
        // triangle stream rather than edited in place.
        vh.Clear();
        vh.AddUIVertexTriangleStream(vertexList);
    }

    public void ModifyVertices(List<UIVertex> vertexList) {
        if (!IsActive()) {
            return;
        }

        // The first pass finds the real vertical extent of the geometry, so the gradient stretches
        // across whatever shape was generated.
        float bottomY = float.MaxValue;
        float topY = float.MinValue;
        for (int i = 0; i < vertexList.Count; i++) {
            UIVertex vertex = vertexList[i];
            var y = vertex.position.y;
            if (y > topY) {
                topY = y;
            }
            if (y < bottomY) {
                bottomY = y;
            }
        }

        float height = topY - bottomY;
        for (int i = 0; i < vertexList.Count; i++) {
            UIVertex vertex = vertexList[i];
            // t is (y - bottomY) / height: with a bottom of 0 and a top of 100, a vertex at y 25
            // takes the colour a quarter of the way from bottomColor to topColor; with no height
            // (all vertices level) t is 0 rather than 0 / 0.
            var color = (Color)vertex.color * Color32.Lerp(bottomColor, topColor, height > 0 ? (vertex.position.y - bottomY) / height : 0);
            vertex.color = new Color32((byte)(color.r * 255), (byte)(color.g * 255), (byte)(color.b * 255), (byte)(color.a * 255));
            vertexList[i] = vertex;
        }
    }
}
