/*
 * Plain data for one mark point: an intensity, an index, a position, normal, tangent, and the posl
 * and posr positions, all starting at zero.
 */
using UnityEngine;

namespace EVP
{
    public class MarkPoint
    {
        public float intensity;
        
        public int lastIndex;
        
        public Vector3 pos = Vector3.zero;
        
        public Vector3 normal = Vector3.zero;
        public Vector4 tangent = Vector4.zero;
        public Vector3 posl = Vector3.zero;
        public Vector3 posr = Vector3.zero;
        public MarkPoint() { }
    }
}
