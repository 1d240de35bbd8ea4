// Stand-in of the EVP vehicle physics package's VehicleDamage (not its source): holds the body
// meshes whose vertices the game saves and loads as damage, and QuickRepair puts back the shape
// they had when the component woke.
using UnityEngine;

namespace EVP
{
    public class VehicleDamage : MonoBehaviour
    {
        public MeshFilter[] meshes = new MeshFilter[0];

        private Vector3[][] _originalVertices;

        private void Awake()
        {
            _originalVertices = new Vector3[meshes.Length][];
            for (int i = 0; i < meshes.Length; i++)
            {
                _originalVertices[i] = meshes[i].mesh.vertices;
            }
        }

        // 立即修复：恢复所有网格的原始顶点
        public void QuickRepair()
        {
            if (_originalVertices == null)
            {
                return;
            }
            for (int i = 0; i < meshes.Length && i < _originalVertices.Length; i++)
            {
                meshes[i].mesh.vertices = _originalVertices[i];
            }
        }
    }
}
