// Stand-in of the EVP vehicle physics package's VehicleManager (not its source): only the vehicle
// it currently drives.
using UnityEngine;

namespace EVP
{
    public class VehicleManager : MonoBehaviour
    {
        public VehicleController CurrentVehicle;
    }
}
