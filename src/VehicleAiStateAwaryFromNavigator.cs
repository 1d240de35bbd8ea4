/*
 * Brings a vehicle that has left its navigator's path back to it by driving slowly forward or in
 * reverse with fixed steering. Each UpdateLogic first recycles the vehicle if it is far from the
 * player. It returns to Move once the navigator lies ahead and faces within 90 degrees. Otherwise
 * it chooses forward or reverse recovery from where the nearest path point lies, brakes on bumper
 * contact, steers by the sign of a cross product, and caps speed at 2. More than 30 seconds of
 * recovery driving, or a crash event while in this state, moves the vehicle to Broken.
 */
using CitySimulation;
using UnityEngine;

public class VehicleAiStateAwaryFromNavigator : VehicleAiStateBase
{
    #region 分为前进恢复，后退恢复两个阶段

    private enum RecoverMode
    {
        Front,
        Rear,
    }

    private enum RecoverStage
    {
        DoingRecover,
        WaitNavigatorReNew,
    }

    #endregion


    public VehicleAi VehicleAi;

    #region 数据缓存和最大值
    //最大恢复速度
    private const int MAX_RECOVERY_SPEED = 2;
    //导航器方向差距
    private const int BACK_NAVIGATOR_CHECK_ANGLE = 90;
    /// <summary>
    /// Within this distance of the path point, the recovery mode is left unchanged.
    /// </summary>
    private const float CHANGE_MOVE_STAGE_OFFSET = 2f;
    private const int TURN_STEER_ANGLE = 40;
    //最大恢复时间
    private const float MAX_RECOVERY_TIME = 30f;
    private VehicleAiStateAwaryFromNavigator.RecoverMode _curRecoverMode;
    //当前达到的时间
    private float _addUpRecoverTime;

    /// <summary>
    /// Latch: when the mode flips, that moment's path point is frozen in _offsetPathWayPos and used
    /// instead of a fresh nearest point until the vehicle comes within 2 units of it.
    /// </summary>
    private bool _isFarFromPathWay;
    private Vector3 _offsetPathWayPos;

    #endregion


    public VehicleAiStateAwaryFromNavigator(VehicleAi vehicleAi) :base(vehicleAi)
    {
        Ai = vehicleAi;
        _belongAiState = VehicleAiState.AwaryFromNavigation;
    }

    #region 切换状态生命周期
	
    /// <summary>
    /// The state object is reused, so mode, latch and timer are reset here. Both bumper triggers
    /// open and the crash handler is subscribed; OnStateExit undoes each step.
    /// </summary>
    public override void OnStateEnter()
    {
        base.OnStateEnter();
        _curRecoverMode = RecoverMode.Front;

        _isFarFromPathWay = false;
        Ai.FrontBumperTrigger.OpenTrigger();
        Ai.RearBumperTrigger.OpenTrigger();
        _addUpRecoverTime = 0f;
        Ai.ImpactCrashEvent += OnImpactCrashEvent;
    }


    public override void OnStateExit()
    {
        base.OnStateExit();
        Ai.FrontBumperTrigger.CloseTrigger();
        Ai.RearBumperTrigger.CloseTrigger();
        Ai.ImpactCrashEvent -= OnImpactCrashEvent;
    }

    #endregion


    public override void UpdateLogic()
    {
        base.UpdateLogic();
        if (Ai.IsFarFromPlayer())
        {
            Ai.Avigator.RecyleVehicleNavigatorAndVehicle();
            // After recycling, the vehicle drops to None, so nothing further runs this frame.
            Ai.ChangeState(VehicleAiState.None);
            return;
        }
        //计算导航器位置差异
        float dis = Vector3.Distance(Ai.transform.position, Ai.Avigator.transform.position);
        float angle = Vector3.Angle(Ai.transform.forward, Ai.Avigator.transform.forward);
        //与导航器方向差距小于90
        if (angle < BACK_NAVIGATOR_CHECK_ANGLE)
        {
            Vector3 forward = Ai.transform.TransformDirection(Vector3.forward);
            Vector3 goPos = Ai.Avigator.transform.position - Ai.transform.position;
            if (Vector3.Dot(forward, goPos) > 0)
            {
                Ai.ChangeState(VehicleAiState.Move);
                return;
            }
        }
        Vector3 nearPathPoint = Ai.Avigator.GetNearPos(Ai.transform.position);
        if (_isFarFromPathWay)
        {
            nearPathPoint = _offsetPathWayPos;
        }
        float pathDis = Vector3.Distance(nearPathPoint, Ai.transform.position);
        if (pathDis > CHANGE_MOVE_STAGE_OFFSET)
        {

            Vector3 forward = Ai.transform.TransformDirection(Vector3.forward);
            Vector3 goPos = nearPathPoint - Ai.transform.position;
            // A path point ahead means forward recovery; a point level with the car or behind it
            // means reverse.
            if (Vector3.Dot(forward, goPos) > 0)
            {
//在路书前侧
                //向路书右后方行驶，需要前进恢复
                if (_curRecoverMode != RecoverMode.Front)
                {
                        _isFarFromPathWay = true;
                        _offsetPathWayPos = nearPathPoint;
                    
                }
                SetRecoverMode(RecoverMode.Front);

            }
            else
            {
                //向路书的右前方行驶，需要倒车恢复
                if (_curRecoverMode != RecoverMode.Rear)
                {
                        _isFarFromPathWay = true;
                        _offsetPathWayPos = nearPathPoint;
                    
                }
                SetRecoverMode(RecoverMode.Rear);
            }
        }
        else
        {

            _isFarFromPathWay = false;
        }
        
        //和障碍物碰撞时，停车
        if (Ai.VehicleSpeed > 0)
        {
            if (Ai.FrontBumperTrigger.HaveObstruct)
            {
                Ai.VehicleAiInput.Brake(1f);
                return;
            }
        }
        else if (Ai.VehicleSpeed < 0)
        {
            if (Ai.RearBumperTrigger.HaveObstruct)
            {
                Ai.VehicleAiInput.Brake(1f);
                return;
            }
        }
        //计算叉乘
        float result = Vector3.Cross(Ai.transform.forward, Ai.Avigator.transform.forward).y;
        if (result > 0)
        {
            switch (_curRecoverMode)
            {
                    case RecoverMode.Front:
                    Ai.VehicleAiInput.TurnRight(TURN_STEER_ANGLE);
                    break;
                    case RecoverMode.Rear:
                    Ai.VehicleAiInput.TurnLeft(TURN_STEER_ANGLE);
                    break;
            }
        }
        else if (result < 0)
        {
            switch (_curRecoverMode)
            {
                case RecoverMode.Front:
                    Ai.VehicleAiInput.TurnLeft(TURN_STEER_ANGLE);
                    break;
                case RecoverMode.Rear:
                    Ai.VehicleAiInput.TurnRight(TURN_STEER_ANGLE);
                    break;
            }
        }
        else
        {
            Ai.VehicleAiInput.ResetTurn();
        }
        switch (_curRecoverMode)
        {
            case RecoverMode.Front:
                // Speed is held at 2 in the direction of travel. The timer only counts frames
                // spent driving, not frames spent braking.
                if (Ai.VehicleSpeed > MAX_RECOVERY_SPEED)
                {
                    Ai.VehicleAiInput.Brake(1f);
                }
                else
                {
                    Ai.VehicleAiInput.MoveForward(1f);
                    _addUpRecoverTime += Time.deltaTime;
                }
                break;
            case RecoverMode.Rear:
                 if (Ai.VehicleSpeed < -MAX_RECOVERY_SPEED)
                {
                    Ai.VehicleAiInput.Brake(1f);
                }
                else
                {
                    Ai.VehicleAiInput.MoveBack(1f);
                    _addUpRecoverTime += Time.deltaTime;
                }
                break;
        }
        // More than 30 seconds of recovery driving without meeting the Move condition gives up and
        // marks the vehicle Broken.
        if (_addUpRecoverTime > MAX_RECOVERY_TIME)
        {
            Ai.ChangeState(VehicleAiState.Broken);
        }
    }

    private void SetRecoverMode(VehicleAiStateAwaryFromNavigator.RecoverMode mode)
    {
        
        _curRecoverMode = mode;
    }

    void OnImpactCrashEvent()
    {
        Ai.ChangeState(VehicleAiState.Broken);
    }
}
