// Stand-in of the EVP vehicle physics package's VehicleCameraController (not its source): only the
// target the game sets.
using UnityEngine;

namespace EVP
{
    public class VehicleCameraController : MonoBehaviour
    {
        public Transform target;
    }
}
