/*
 * Drives a vehicle from touch controls. UI code calls OpenThrottle/CloseThrottle and
 * OpenBake/CloseBake and writes SteerAxis, and FixedUpdate turns these into controller inputs.
 * While a control is held, throttle and brake ramp up linearly rather than jumping to full, and
 * braking also applies half its value as handbrake. The gear selector shapes the result: P forces
 * zero throttle with full handbrake, and D or R add a small creep throttle when nothing is held
 * and the car is slow. Bindvehicle, or direct field assignment, must supply Target and GearBox
 * first.
 */
using UnityEngine;

public class CarPhoneInput : MonoBehaviour
{
    /// <summary>
    /// Seconds for a ramp to go from 0 to 1. With a 0.02 s fixed step, each step adds 0.04, so full
    /// input is reached after 25 steps.
    /// </summary>
    const float BAKE_LINE_TIME = 0.5f;
    const float THROTTLE_LINE_TIME = 0.5f;

    /// <summary>
    /// Creep throttle used in D or R when neither throttle nor brake is held.
    /// </summary>
    const float IDING_AXIS = 0.2f;

    /// <summary>
    /// Creep only applies while Target.speed is below this value in D. The R branch compares speed
    /// against its negative instead.
    /// </summary>
    const float IDLING_SPEED = 2.8f;

    const float AFFECT_HAND_BRAKE_COFF = 0.5f;

    /// <summary>
	/// 车辆控制器
	/// </summary>
	public EVP.VehicleController Target;

    /// <summary>
    /// 转向轴变化量
    /// </summary>
    [Range(-1f, 1f)]
    public float SteerAxis;

    /// <summary>
    /// 油门轴变化量
    /// </summary>
    [Range(0f, 1f)]
    public float ThrottleAxis;

    /// <summary>
    /// 对开轴变化量
    /// </summary>
    [Range(0f, 1f)]
    public float BakeAxis;

    /// <summary>
    /// 手刹轴变化量
    /// </summary>
    [Range(0f, 1f)]
    public float HandBakeAxis;

    /// <summary>
    /// 缓存的变速箱
    /// </summary>
    public GearBox GearBox;

    /// <summary>
    /// 换挡器状态
    /// </summary>
    public TransmissionGearSelector TransmissionGearSelector { get { return GearBox.TransmissionGearSelector; } }

    /// <summary>
    /// 正在给油
    /// </summary>
    public bool IsThrottleOn;
    /// <summary>
    /// 正在刹车
    /// </summary>
    public bool IsBakeOn;


    public float VehicleSpeed { get { return Target.speed; } }

    void FixedUpdate()
    {
        if (Target == null || GearBox == null)
        {
            return;
        }

        if (IsThrottleOn)
        {
            // The axis grows from 0 by fixedDeltaTime/THROTTLE_LINE_TIME per step and stops at 1.
            // Releasing does not ramp down; the else branch zeroes the axis at once.
            ThrottleAxis = Mathf.Clamp(ThrottleAxis + Time.fixedDeltaTime/ THROTTLE_LINE_TIME, -1f, 1f);
        }
        else
        {
            ThrottleAxis = 0f;
        }

        if (IsBakeOn)
        {
            BakeAxis = Mathf.Clamp01(BakeAxis + Time.fixedDeltaTime/ BAKE_LINE_TIME);
            // The handbrake follows the brake ramp at half strength, so a full brake gives a
            // handbrake of 0.5.
            HandBakeAxis = BakeAxis * AFFECT_HAND_BRAKE_COFF;
        }
        else
        {
            BakeAxis = 0f;
            HandBakeAxis = 0f;
        }

        #region 车辆控制赋值

        float steer = SteerAxis;      // 摇杆转向赋值

        float baked = BakeAxis;       // 对开输入尺度，0-1，通过滑动trigger得到量值

        float handbaked = HandBakeAxis;  // 手刹输入尺度，0-1

        float throttle = ThrottleAxis;    // 油门输入尺度，0-1

        // 根据换挡器状态决定加油门还是倒车
        switch (TransmissionGearSelector)
        {
            case TransmissionGearSelector.P:
                throttle = 0f;
                // P sets the handbrake to 1 even when no brake is held, so the parked car is held
                // in place.
                handbaked = 1f;
                break;
            case TransmissionGearSelector.D:
                throttle = ThrottleAxis;
                // 闲车样式
                if (ThrottleAxis <= 0f && BakeAxis <= 0f && Target.speed < IDLING_SPEED)
                {
                    throttle = (IDING_AXIS);
                }
                break;
            case TransmissionGearSelector.R:
                throttle = -ThrottleAxis;
                // 闲车样式
                if (ThrottleAxis <= 0f && BakeAxis <= 0f && Target.speed > -IDLING_SPEED)
                {
                    // This mirrors D: throttle becomes -0.2 while speed stays above -2.8.
                    throttle = (-IDING_AXIS);
                }
                break;
        }

        Target.steerInput = steer;

        Target.throttleInput = throttle;

        Target.brakeInput = baked;

        Target.handbrakeInput = handbaked;

        #endregion

    }

    /// <summary>
    /// 打开刹车
    /// </summary>
    public void OpenBake()
    {
        IsBakeOn = true;
    }

    /// <summary>
    /// 关闭刹车
    /// </summary>
    public void CloseBake()
    {
        IsBakeOn = false;

        // The axes are cleared here as well as in FixedUpdate, so the release takes effect even
        // while the component is disabled.
        BakeAxis = 0f;
        HandBakeAxis = 0f;
    }

    /// <summary>
    /// 打开油门
    /// </summary>
    public void OpenThrottle()
    {
        IsThrottleOn = true;
    }

    /// <summary>
    /// 关闭油门
    /// </summary>
    public void CloseThrottle()
    {
        IsThrottleOn = false;

        ThrottleAxis = 0f;
    }

    /// <summary>
    /// 切换换挡器
    /// </summary>
    /// <param name="gearSelector"></param>
    public void ChangeGearSelector(TransmissionGearSelector gearSelector)
    {
        GearBox.ChangeGearSelector(gearSelector);
    }

    /// <summary>
    /// 绑定车辆控制器
    /// </summary>
    public void Bindvehicle(EVP.VehicleController vehicleController, GearBox gearBox)
    {
        Target = vehicleController;

        GearBox = gearBox;

    }

    /// <summary>
    /// When the component is disabled, FixedUpdate stops running, and this class writes nothing
    /// more to Target until it is enabled again.
    /// </summary>
    public void SetEnable(bool isEnable)
    {
        enabled = isEnable;
    }
}
