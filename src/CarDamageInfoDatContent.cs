/*
 * Unity serialization cannot store jagged arrays, so the per-mesh vertex arrays are wrapped in one
 * serializable object per mesh. The MeshsVertices property rebuilds the jagged array when it is
 * read.
 */
using System;
using UnityEngine;

[System.Serializable]
public class CarDamageInfoDatContent
{
    public OnlyMeshVertices[] ArrayOnlyMeshVertices;
    public CarDamageInfoDatContent(Vector3[][] meshsVertices)
    {
        ArrayOnlyMeshVertices = new OnlyMeshVertices[meshsVertices.Length];
        for (int i = 0; i < meshsVertices.Length; i++)
        {
            // The inner arrays are stored by reference, not copied.
            ArrayOnlyMeshVertices[i] = new OnlyMeshVertices(meshsVertices[i]);
        }
    }

    public Vector3[][] MeshsVertices {
        get {
                // A new outer array is built on each read, but the inner arrays are the ones that
                // are stored, so changes to them affect this object.
                Vector3[][] meshArray = new Vector3[ArrayOnlyMeshVertices.Length][];
                for (int i = 0; i < ArrayOnlyMeshVertices.Length; i++)
                {
                    meshArray[i] = ArrayOnlyMeshVertices[i].Vertices;
                }
            return meshArray;
        }
   }
}

[System.Serializable]
public class OnlyMeshVertices
{
    public Vector3[] Vertices;
    public OnlyMeshVertices(Vector3[] vertices)
    {
        Vertices = vertices;
    }
}
