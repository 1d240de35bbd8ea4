/*
 * Keeps the inspector list of ground materials and finds the entry that matches a given physic
 * material.
 */
using UnityEngine;

// ReSharper disable All

namespace EVP
{
    /// <summary>
    /// 地面类型管理器.
    /// </summary>
    public class GroundMaterialManager : MonoBehaviour
    {
        /// <summary>
        /// 所有的地面材料
        /// </summary>
        public GroundMaterial[] groundMaterials = new GroundMaterial[0];

        /// <summary>
        /// 获取地面材料
        /// </summary>
        public GroundMaterial GetGroundMaterial(PhysicMaterial physicMaterial)
        {
            // A linear search that returns the first match, so with duplicate physic materials the
            // earlier entry wins. An empty array or no match returns null, which callers must
            // handle.
            for (int i = 0, c = groundMaterials.Length; i < c; i++)
            {
                if (groundMaterials[i].physicMaterial == physicMaterial)
                {
                    return groundMaterials[i];
                }
            }
            return null;
        }
    }
}
