/*
 * Smooths AI driving commands into the EVP VehicleController. The public methods only set target
 * steer, brake and throttle values, except for clearing the opposite pedal at once, and Update
 * moves the controller inputs toward those targets each frame.
 */
using UnityEngine;
using EVP;

public class VehicleAiInput : MonoBehaviour
{

    const float STEER_LERP_SPEED = 10f;
    [SerializeField]
    private float _aimSteerAxis = 0;

    const float BRAKE_LERP_SPEED = 1f;
    [SerializeField]
    private float _aimBrakeAxis = 0;

    const float THROTTLE_LERP_SPEED = 0.1f;
    [SerializeField]
    private float _aimThrottleInput = 0;
    public VehicleController VehicleController;
    void Update()
    {
        // The Lerp factor is deltaTime times the rate. At 60 fps, steering closes 1/6 of the gap
        // per frame, brake 1/60, and throttle about 1/600.
        VehicleController.steerInput = Mathf.Lerp(VehicleController.steerInput, _aimSteerAxis, Time.deltaTime * STEER_LERP_SPEED);
        VehicleController.brakeInput = Mathf.Lerp(VehicleController.brakeInput, _aimBrakeAxis, Time.deltaTime * BRAKE_LERP_SPEED);
        VehicleController.throttleInput = Mathf.Lerp(VehicleController.throttleInput, _aimThrottleInput, Time.deltaTime * THROTTLE_LERP_SPEED);

    }


    public void MoveForward(float axis = 1)
    {
        // The brake is cut at once while the throttle still ramps up.
        VehicleController.brakeInput = 0;

        _aimThrottleInput = axis;
        _aimBrakeAxis = 0;

    }

    public void MoveBack(float axis = 1)
    {
        VehicleController.brakeInput = 0;

        _aimThrottleInput = -axis;
        _aimBrakeAxis = 0;

    }

    public void Brake(float axis = 1)
    {
        // The throttle is cut at once while the brake ramps up.
        VehicleController.throttleInput = 0;

       
        _aimBrakeAxis = axis;
        _aimThrottleInput = 0;


    }

    public void TurnLeft(float angle)
    {
        // The angle becomes a fraction of maxSteerAngle clamped to 0..1. With a max of 35, an
        // angle of 40 gives 1; negative angles give 0.
        float axis = Mathf.Clamp(angle / VehicleController.maxSteerAngle, 0f, 1);
        _aimSteerAxis = -axis;
    }

    public void TurnRight(float angle)
    {

        float axis = Mathf.Clamp(angle / VehicleController.maxSteerAngle, 0f, 1);
        _aimSteerAxis = axis;
    }

    public void ResetTurn()
    {
        _aimSteerAxis = 0;
    }
}
