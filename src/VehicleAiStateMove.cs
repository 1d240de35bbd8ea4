/*
 * Drives a traffic car along its navigator. On each logic update it steers toward the navigator
 * point and sets a target speed from the lowest of a cornering limit, a stop-before-curve-end
 * limit, an obstacle-following limit and a give-way at crossings, then brakes or throttles toward
 * that speed. Entering the state subscribes to the red-light, impact and crash events, which
 * switch to Waiting, AwaryFromNavigation or Broken. Exiting unsubscribes and closes the crossing
 * trigger if this state opened it.
 */
using UnityEngine;

public class VehicleAiStateMove : VehicleAiStateBase
{
    //转弯减速到最低速的角度
    private const float TURN_SLOW_ANGLE = 30f;
    //与前方障碍物保持的距离
    private const float SAFE_DIS = 3f;
    //曲线终点前的停车距离
    private const float STOP_DIS = 3f;
    //超过目标速度多少开始刹车
    private const float BRAKE_SPEED_OFFSET = 1f;

    //路口防撞方框是否开启
    private bool _isOpenCrossTrigger = false;

    public VehicleAiStateMove(VehicleAi vehicleAi) : base(vehicleAi)
    {
        Ai = vehicleAi;
        _belongAiState = VehicleAiState.Move;
    }

    #region 切换状态生命周期

    public override void OnStateEnter()
    {
        base.OnStateEnter();
        _isOpenCrossTrigger = false;
        Ai.RedLightWaitEvent += OnRedLightWaitEvent;
        Ai.BeenImpactEvent += OnBeenImpactEvent;
        Ai.ImpactCrashEvent += OnImpactCrashEvent;
    }

    public override void OnStateExit()
    {
        base.OnStateExit();
        Ai.RedLightWaitEvent -= OnRedLightWaitEvent;
        Ai.BeenImpactEvent -= OnBeenImpactEvent;
        Ai.ImpactCrashEvent -= OnImpactCrashEvent;
        // Leaving mid-crossing would otherwise leave the trigger open for the next state.
        if (_isOpenCrossTrigger)
        {
            Ai.FrontBumperTrigger.CloseTrigger();
            _isOpenCrossTrigger = false;
        }
    }

    #endregion

    public override void UpdateLogic()
    {
        base.UpdateLogic();
        VehicleNavigator navigator = Ai.Avigator;
        Vector3 forward = Ai.transform.forward;
        forward.y = 0f;
        Vector3 toNavigator = navigator.transform.position - Ai.SteerPos.position;
        toNavigator.y = 0f;

        //导航不在前方（已到终点），停车
        if (Vector3.Dot(forward, toNavigator) <= 0f)
        {
            // A dot of zero or less means the navigator is level with the car or behind it, at 90°
            // or more; the wheels straighten and the car brakes fully.
            Ai.VehicleAiInput.ResetTurn();
            Ai.VehicleAiInput.Brake(1f);
            return;
        }

        //转向导航
        float steerAngle = Vector3.SignedAngle(forward, toNavigator, Vector3.up);
        // SignedAngle about up is positive when the navigator lies clockwise of forward seen from
        // above, which is to the right.
        if (steerAngle > 0f)
        {
            Ai.VehicleAiInput.TurnRight(steerAngle);
        }
        else if (steerAngle < 0f)
        {
            Ai.VehicleAiInput.TurnLeft(-steerAngle);
        }
        else
        {
            Ai.VehicleAiInput.ResetTurn();
        }

        //弯道减速：看车头到导航的角度和导航前方的弯道
        float turnAngle = Mathf.Max(Mathf.Abs(steerAngle), Vector3.Angle(Ai.transform.forward, navigator.transform.forward));
        // Mathf.Lerp clamps t to 0 to 1: 0° gives MaxSpeedFroward, 15° gives the midpoint and 30°
        // or more gives MaxSpeedTurning.
        float aimSpeed = Mathf.Lerp(Ai.MaxSpeedFroward, Ai.MaxSpeedTurning, turnAngle / TURN_SLOW_ANGLE);

        //接近曲线终点时减速，停在终点前
        float endDis = navigator.RemainDistance + toNavigator.magnitude;
        // Example: 10 left on the curve plus 4 to the navigator gives 14, so the car plans to stop
        // within 11 at end speed 0.
        aimSpeed = Mathf.Min(aimSpeed, Ai.GetFeasibleSpeed(endDis - STOP_DIS, Ai.VehicleSpeed, 0f));

        //前方障碍物减速
        if (Ai.HaveFrontSenorObstacle())
        {
            FrontSenorObstacleData data = Ai.FrontSenorObstacleData;
            // The stopping room is the gap less SAFE_DIS, and the end speed is what the obstacle
            // allows, so a car ahead on the same heading is followed at its speed.
            aimSpeed = Mathf.Min(aimSpeed, Ai.GetFeasibleSpeed(data.DistanceToObstacle - SAFE_DIS, Ai.VehicleSpeed, GetObstacleRateLimit(data)));
        }

        //交叉路口：防撞方框指向行驶方向，有障碍则让行
        if (Ai.FrontBumperTrigger.IsInCorssArea)
        {
            // The flag opens the trigger only once per crossing and records that it is open for
            // the close below and in OnStateExit.
            if (!_isOpenCrossTrigger)
            {
                Ai.FrontBumperTrigger.OpenTrigger();
                _isOpenCrossTrigger = true;
            }
            // Turns the trigger to match the steering angle, so it covers the path the car is
            // turning into.
            Ai.FrontBumperTrigger.SyncTireDir(steerAngle);
            if (Ai.FrontBumperTrigger.HaveObstruct)
            {
                // Any obstruction in the trigger overrides every other limit and brings the car to
                // a stop.
                aimSpeed = 0f;
            }
        }
        else if (_isOpenCrossTrigger)
        {
            Ai.FrontBumperTrigger.CloseTrigger();
            _isOpenCrossTrigger = false;
        }

        //油门和刹车
        float offSpeed = Ai.VehicleSpeed - aimSpeed;
        if (offSpeed > BRAKE_SPEED_OFFSET || aimSpeed <= 0f)
        {
            // Brakes when more than 1 over the target, or whenever the target is 0. The strength
            // is offSpeed / MaxSpeedTurning clamped to 0.2 to 1, so 3 over with MaxSpeedTurning 6
            // gives 0.5. A stopped car with a target of 0 keeps the 0.2 floor.
            Ai.VehicleAiInput.Brake(Mathf.Clamp(offSpeed / Ai.MaxSpeedTurning, 0.2f, 1f));
        }
        else
        {
            // Throttle equals the shortfall clamped to 0 to 1: full throttle from 1 under the
            // target, and 0 (coasting) when 0 to 1 over it.
            Ai.VehicleAiInput.MoveForward(Mathf.Clamp01(-offSpeed));
        }
    }

    /// <summary>
    /// 障碍物允许的速度
    /// </summary>
    private float GetObstacleRateLimit(FrontSenorObstacleData data)
    {
        switch (data.CurObstacleType)
        {
            case FrontSenorObstacleData.ObstacleType.TrafficVehicle:
                //同向行驶时跟车，对向则停车
                if (data.ObstacleVehicleAi != null && data.AngleOff < 90f)
                {
                    // Follows only when the headings differ by under 90°. A car coming the other
                    // way, or one without an AI, means a stop.
                    return Mathf.Max(0f, data.ObstacleVehicleAi.VehicleSpeed);
                }
                return 0f;
            case FrontSenorObstacleData.ObstacleType.PlayerVehicle:
                if (data.ObstacleController != null && data.AngleOff < 90f)
                {
                    return Mathf.Max(0f, data.ObstacleController.speed);
                }
                return 0f;
            case FrontSenorObstacleData.ObstacleType.TrafficLight:
                //红灯限速区：驶入策略区域后停车，之前减速通过
                return Ai.IsInTrafficLightProofArea ? 0f : Ai.MaxSpeedTurning;
        }
        // Obstacle types not listed above fall through to 0, a full stop.
        return 0f;
    }

    #region 事件
    void OnRedLightWaitEvent()
    {
        Ai.ChangeState(VehicleAiState.Waiting);
    }

    void OnBeenImpactEvent(string tag)
    {
        Ai.ChangeState(VehicleAiState.AwaryFromNavigation);
    }

    void OnImpactCrashEvent()
    {
        Ai.ChangeState(VehicleAiState.Broken);
    }
    #endregion
}
