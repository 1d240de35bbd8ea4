/*
 * Steers the car toward a set world yaw by adding to the controller's steer input on every physics
 * step.
 */
using EVP;
using UnityEngine;

public class FollowHeading : MonoBehaviour
{
    [Range(-180.0f, 180.0f)]
    public float heading;

    VehicleController m_vehicle;
    private void OnEnable()
    {
        m_vehicle = GetComponent<VehicleController>();
    }

    private void FixedUpdate()
    {
        float angle = Mathf.DeltaAngle(transform.eulerAngles.y, heading);
        // Example: yaw 60, heading 90 and maxSteerAngle 35 give 30/35, about 0.86. Any gap larger
        // than maxSteerAngle clamps to ±1.
        float input = Mathf.Clamp(angle / m_vehicle.maxSteerAngle, -1, 1);
        m_vehicle.steerInput += input;
    }
}
