/*
 * Measures a vehicle's 0-to-100 km/h time and braking distance in fixed steps: pressing X resets
 * the vehicle to the origin and, after a delay, starts a run that holds full throttle until the
 * speed threshold, then brakes until nearly stopped and logs both results.
 */
using UnityEngine;

public class TestVehicle0TO100 : MonoBehaviour
{
    /// <summary>
    /// Stages run in order: acceleration, then braking.
    /// </summary>
    enum Stage
    {
        Speedf0To100,//0到100
        Brake,//停止
    }

    public bool IsInTest;
    public EVP.VehicleManager Manager;
    public float TIme0To100;
    public float BrakeDis;
    private Vector3 BrakePos;

    private Stage _curStage;
    private bool _isResetKeyDown;//按键只在渲染帧里有效，留给下一个物理帧

    // Use this for initialization
    void Start()
    {
        Manager = transform.GetComponent<EVP.VehicleManager>();
    }

    void Update()
    {
        _isResetKeyDown |= Input.GetKeyDown(KeyCode.X);
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        if (IsInTest)
        {
            switch (_curStage)
            {
                case Stage.Speedf0To100:
                    Manager.CurrentVehicle.throttleInput = 1;
                    Manager.CurrentVehicle.brakeInput = 0;
                    TIme0To100 += Time.fixedDeltaTime;
                    // 27.8 matches 100 km/h expressed in metres per second (100 / 3.6 ≈ 27.78).
                    if (Manager.CurrentVehicle.speed > 27.8f)//速度为100时
                    {
                        // The position at the threshold is where the braking distance is measured
                        // from.
                        BrakePos = Manager.CurrentVehicle.transform.position;
                        _curStage = Stage.Brake;
                    }
                    break;
                case Stage.Brake:
                    Manager.CurrentVehicle.throttleInput = 0;
                    Manager.CurrentVehicle.brakeInput = 1;
                    Manager.CurrentVehicle.handbrakeInput = 0.5f;
                    // Below 0.1 counts as stopped; the test then ends and no further inputs are
                    // set.
                    if (Manager.CurrentVehicle.speed < 0.1f)
                    {
                        BrakeDis = Vector3.Distance(Manager.CurrentVehicle.transform.position, BrakePos);
                        IsInTest = false;
                        Debug.Log("百公里加速：" + TIme0To100 + "     刹车成绩：" + BrakeDis);
                    }
                    break;
                default:
                    break;
            }
        }


        // The key latched in Update is consumed here, so each press resets only once.
        if (_isResetKeyDown && Manager.CurrentVehicle != null)
        {
            _isResetKeyDown = false;
            Manager.CurrentVehicle.transform.position = Vector3.zero;
            Manager.CurrentVehicle.transform.localEulerAngles = Vector3.zero;
            Manager.CurrentVehicle.StopVehicle();
            // Timer and stage are reset and the run starts only after the delay of 1 passed to
            // AddDelayInvoke.
            TimerManager.Instance.AddDelayInvoke(1, delegate ()
            {
                TIme0To100 = 0;
                _curStage = Stage.Speedf0To100;
                IsInTest = true;
            });
        }
    }
}
