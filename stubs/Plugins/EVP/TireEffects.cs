// Stand-in of the EVP vehicle physics package's tire mark and tire particle components (not their
// source). The game only names them as field types in GroundMaterial; nothing is drawn.
using UnityEngine;

namespace EVP
{
    public class TireMarksRenderer : MonoBehaviour
    {
    }

    public class TireParticleEmitter : MonoBehaviour
    {
    }
}
