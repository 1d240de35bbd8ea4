/*
 * Measures how far a vehicle travels at full throttle. Setting the state to OpenMove records the
 * start point. Moving then holds the throttle for CountDown seconds and stores the straight-line
 * distance and final speed.
 */
using UnityEngine;

public class TestCarproperty : MonoBehaviour
{
    public EVP.VehicleController VehicleController;

    public VehicleTestState CeVehicleTestState;

    public Vector3 StartPos;
    public Vector3 EndPos;
    public float Speed;
    public float Dis;
    public float CountDown = 10;

    // Use this for initialization
    void Start()
    {
        VehicleController = transform.GetComponent<EVP.VehicleController>();
        StartPos = transform.position;
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        switch (CeVehicleTestState)
        {
            case VehicleTestState.OpenMove:
                StartPos = transform.position;
                // The start position is taken here, not only in Start, so the run is measured from
                // wherever the car was when it was triggered.
                CeVehicleTestState = VehicleTestState.Moving;
                break;
            case VehicleTestState.Moving:
                // Throttle is set on every physics step because the controller may overwrite it
                // with other input.
                VehicleController.throttleInput = 1;

                // CountDown is never reset, so a second run finishes on its first step unless it
                // is set again. With the default of 10 and a 0.02 step, about 500 steps pass.
                CountDown -= Time.fixedDeltaTime;
                if (CountDown < 0)
                {
                    EndPos = transform.position;
                    // This is straight-line displacement, not path length.
                    Dis = Vector3.Distance(EndPos, StartPos);
                    Speed = VehicleController.speed;
                    CeVehicleTestState = VehicleTestState.Finish;
                }
                break;
        }
    }

    public enum VehicleTestState
    {
        Stop,
        OpenMove,
        Moving,
        Finish,
    }
}
