/*
 * A serializable record that ties a physic material to the grip, drag, surface type and tire mark
 * and particle renderers for that ground. GroundMaterialManager finds entries by their physic
 * material.
 */
using UnityEngine;
using System;

namespace EVP
{
    /// <summary>
    /// 地面材料类(储存每个地面材料的信息)
    /// </summary>
    [Serializable]
    public class GroundMaterial
    {
        /// <summary>
        /// 物理材质
        /// </summary>
        public PhysicMaterial physicMaterial;
        
        /// <summary>
        /// 轮胎痕迹渲染器
        /// </summary>
        public TireMarksRenderer marksRenderer;
        
        /// <summary>
        /// 轮胎离子渲染器
        /// </summary>
        public TireParticleEmitter particleEmitter;
        
        /// <summary>
        /// 地面类型
        /// </summary>
        public SurfaceType surfaceType;

        /// <summary>
        /// 地面摩擦力
        /// </summary>
        public float grip = 1;
        
        /// <summary>
        /// 地面阻力
        /// </summary>
        public float drag = 0.1f;

        /// <summary>
        /// The two kinds of ground, chosen per entry in the inspector through surfaceType.
        /// </summary>
        public enum SurfaceType
        {
            Hard,

            Soft
        }
    }
}
