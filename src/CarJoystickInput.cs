/*
 * Reads gamepad axes and buttons on every physics step and writes steer, throttle, brake and
 * handbrake values to the vehicle controller. The single trigger axis LRT is split by sign:
 * positive values become brake and negative values become throttle. The gearbox selector then sets
 * the throttle sign: P zeroes it and R negates it. The up and down gear buttons step the selector
 * through the order R, P, D. FixedUpdate does nothing until both Target and GearBox are set.
 */
using UnityEngine;

public class CarJoystickInput : MonoBehaviour 
{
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
	/// 初始化
	/// </summary>
	void OnEnable()
	{
		// GearBox is only looked up when Target was empty. If Target is assigned in the inspector,
		// GearBox must be assigned there too, or FixedUpdate returns early on every step.
		if (Target == null)
		{
			Target = GetComponent<EVP.VehicleController>();
			GearBox = Target.GetComponent<GearBox>();
		}
	}

	void FixedUpdate()
	{
		if (Target == null || GearBox == null)
		{
			return;
		}

		// 判断摇杆输入
		SteerAxis  = Mathf.Clamp(Input.GetAxis(InputAxes.Horizontal) , -1f , 1f);

		float trigger = Mathf.Clamp(Input.GetAxis(InputAxes.LRT) , -1f , 1f);

		HandBakeAxis = Input.GetButton(InputAxes.HandBake) ? 1f : 0f;// 判断手刹输入

		// The trigger splits by sign. For example, -0.6 gives throttle 0.6 and brake 0, while 0.4
		// gives brake 0.4 and throttle 0. Only one of the two is non-zero at a time.
		if(trigger > 0f){
			BakeAxis = trigger ;
			ThrottleAxis = 0f;
		}else{
			ThrottleAxis = -trigger;
			BakeAxis = 0f;
		}

		#region 车辆控制赋值

		float steer = SteerAxis;      // 摇杆转向赋值

		float baked = BakeAxis;       // 对开输入尺度，0-1，通过滑动trigger得到量值

		float handbaked = HandBakeAxis;  // 手刹输入尺度，0-1

		float throttle = ThrottleAxis;    // 油门输入尺度，0-1

		// 根据换挡器状态决定加油门还是倒车
		switch (TransmissionGearSelector)
		{
		// P forces throttle to 0 whatever the trigger reads. R turns the positive axis into a
		// negative input for reversing. Brake and handbrake pass through unchanged in every gear.
		case TransmissionGearSelector.P:
			throttle = 0f;
			break;
		case TransmissionGearSelector.D:
			throttle = ThrottleAxis;
			break;
		case TransmissionGearSelector.R:
			throttle = -ThrottleAxis;
			break;

		}

		Target.steerInput = steer;

		Target.throttleInput = throttle;

		Target.brakeInput = baked;

		Target.handbrakeInput = handbaked;

		#endregion

		#region 换挡器状态切换

		// Upshift moves R to P and P to D. D is the top of the order, so pressing again there
		// changes nothing.
		if (Input.GetButtonDown(InputAxes.UpGear))
		{
			switch (TransmissionGearSelector)
			{
			case TransmissionGearSelector.P:
				GearBox.ChangeGearSelector(TransmissionGearSelector.D);
				break;
			case TransmissionGearSelector.D:
				break;
			case TransmissionGearSelector.R:
				GearBox.ChangeGearSelector(TransmissionGearSelector.P);
				break;
			}

		}

		// Downshift mirrors the upshift: D goes to P, P goes to R, and R is the bottom, where
		// nothing changes.
		if (Input.GetButtonDown(InputAxes.DownGear))
		{
			switch (TransmissionGearSelector)
			{
			case TransmissionGearSelector.P:
				GearBox.ChangeGearSelector(TransmissionGearSelector.R);
				break;
			case TransmissionGearSelector.D:
				GearBox.ChangeGearSelector(TransmissionGearSelector.P);
				break;
			case TransmissionGearSelector.R:
				break;
			}

		}

		#endregion

	}
}
