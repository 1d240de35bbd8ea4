/*
 * Drives one pooled traffic vehicle as a state machine. The VehicleAiState value selects one of
 * five lazily built state objects, and Update forwards each frame to that state's UpdateLogic
 * while the AI is active. StartAutoDrive places the vehicle on a VehicleNavigator, makes it
 * dynamic and enters Move. CloseAi goes to None, makes the body kinematic and calls the recycle
 * handler. ChangeState is the path between states. The class also raises events that states and
 * other components subscribe to, casts three forward rays whose hit is parsed into
 * FrontSenorObstacleData, and derives a speed limit from obstacle distance.
 */
using EVP;
using UnityEngine;

public class VehicleAi : MonoBehaviour
{
//碰撞安全距离系数
private const int FRONT_RAY_COFF = 4;
    private const float SAFE_DIS_COFF = 4f;
    /// <summary>
    /// Vertical lift applied when the vehicle is placed at the navigator's position.
    /// </summary>
    private const float CREATE_HEIGHT = 0.1f;

    #region 组件
    /// <summary>
    /// Called at the end of CloseAi, if set.
    /// </summary>
    public VehicleAi.RecycleToPoolHandle RecyleHandle;
    private VehicleAiStateBase _noneState;
    private VehicleAiStateMove _moveState;
    private VehicleAiStateWait _waitState;
    private VehicleAiStateBroken _brokenState;
    private VehicleAiStateAwaryFromNavigator _awaryFromNavigatorState;

    public VehicleNavigator Avigator;
    public EVP.VehicleController Controller;
    public VehicleAiInput VehicleAiInput;
    public FrontBumperTrigger FrontBumperTrigger;
    public RearBumperTrigger RearBumperTrigger;
    public  TrafficLightDetector TrafficLightDetector;
    public Transform FrontSenor,FrontLeftSenor,FrontRightSenor,SteerPos;
    /// <summary>
    /// Serialized so the current state can be seen and set in the Inspector.
    /// </summary>
    [SerializeField]
    private VehicleAiState _aiState = VehicleAiState.None;
    #endregion

    #region 状态数据

    public float MaxSpeedFroward = 14f;
    public float MaxSpeedReverse = -3f;
    public float MaxSpeedTurning = 3f;

    #endregion

    #region 事件
    //作为监听器的被监听者
    public event TrafficLightEventHandle RedLightWaitEvent;
    public event TrafficLightEventHandle GreenLightMoveEvent;
    //前方车辆碰撞检测事件，是否碰击响应 
    public event BeenImpactEventHandle BeenImpactEvent;
    public event ImpactEventHandle ImpactCrashEvent;
    public event RoadSplineEventHandle RoadSplineIsNotInitializedEvent;
    public event RoadSplineEventHandle RoadSplineCompleteIntialiEvent;

    /// <summary>
    /// C# events can only be raised inside their declaring class, so these helpers let other
    /// components raise them; the null check skips events with no subscribers.
    /// </summary>
    public void InvokeRedLightWaitEvent()
    {
        if (RedLightWaitEvent != null)
            RedLightWaitEvent();
    }

    public void InvokeGreenLightMoveEvent()
    {
        if (GreenLightMoveEvent != null)
            GreenLightMoveEvent();
    }

    public void InvokeBeenImpactEvent(string tag)
    {
        if(BeenImpactEvent!=null)
            BeenImpactEvent(tag);
    }

    public void InvokeImpactCrashEvent()
    {
        if (ImpactCrashEvent != null)
            ImpactCrashEvent();
    }

    public void InvokeRoadSplineIsNotInitializedEvent()
    {
        if (RoadSplineIsNotInitializedEvent != null)
            RoadSplineIsNotInitializedEvent();
    }
    public void InvokeRoadSplineCompleteIntialiEvent()
    {
        if (RoadSplineCompleteIntialiEvent != null)
            RoadSplineCompleteIntialiEvent();
    }

    #endregion

    #region 状态
    /// <summary>
    /// Each state object is created on first access and then reused, so its fields survive between
    /// visits unless its OnStateEnter resets them.
    /// </summary>
    public VehicleAiStateBase NoneState
    {
        get
        {
            if (_noneState == null)
                _noneState = new VehicleAiStateBase(this);
            return _noneState;
        }
    }
    private VehicleAiStateMove MoveState
    {
        get
        {
            if (_moveState == null)
                _moveState = new VehicleAiStateMove(this);
            return _moveState;
        }
    }

    public VehicleAiStateWait WaitState
    {
        get {
            if (_waitState == null)
                _waitState = new VehicleAiStateWait(this);
            return _waitState;
        }
    }

    public VehicleAiStateBroken BrokenState
    {
        get {
            if (_brokenState == null)
                _brokenState = new VehicleAiStateBroken(this);
            return _brokenState;
        }
    }

    public VehicleAiStateAwaryFromNavigator AwaryFromNavigatorState
    {
        get {
            if (_awaryFromNavigatorState == null)
                _awaryFromNavigatorState = new VehicleAiStateAwaryFromNavigator(this);
            return _awaryFromNavigatorState;
        }
    }
    #endregion

    private FrontSenorObstacleData _frontSenorObstacleData;
    /// <summary>
    /// One instance is reused for every hit, so it always holds the latest hit found by
    /// HaveFrontSenorObstacle.
    /// </summary>
    public FrontSenorObstacleData FrontSenorObstacleData
    {
        get {
            if (_frontSenorObstacleData == null)
                _frontSenorObstacleData = new FrontSenorObstacleData(this);
            return _frontSenorObstacleData;
        }
    }

    #region 属性
    public float VehicleSpeed
    {
        // Callers treat positive as forward and negative as reversing.
        get { return Controller.speed; }
    }

    public VehicleAiState AiState
    {
        get { return _aiState; }
    }

    public IVehicleAiState CurVehicleAiState
    {
        get {
            switch (_aiState)
            {
                    case VehicleAiState.None:
                    return NoneState; 
                    case VehicleAiState.Move:
                    return MoveState;
                    case VehicleAiState.Broken:
                    return BrokenState;
                    case VehicleAiState.AwaryFromNavigation:
                    return AwaryFromNavigatorState;
                    case VehicleAiState.Waiting:
                    return WaitState;
            }
            // Any enum value not listed above falls back to the None state.
            return NoneState;
        }
    }
    //红绿灯禁区
    public bool IsInTrafficLightProofArea
    {
        get { return TrafficLightDetector.IsInTrafficLightProofArea; }
    }

    private bool _isActiveAi = false;
    //是否可以自动驾驶
    public bool IsActiveAi
    {
        get { return _isActiveAi; }
        set
        {
            _isActiveAi = value;
        }
    }

    #endregion

    #region 逻辑
    private void Update()
    {
        // An inactive AI does no state work; the None state also does nothing per frame.
        if (_isActiveAi == false) return;
        switch (_aiState)
        {
            case VehicleAiState.Move:
                MoveState.UpdateLogic();
                break;
            case VehicleAiState.Broken:
                BrokenState.UpdateLogic();
                break;
            case VehicleAiState.Waiting:
                WaitState.UpdateLogic();
                break;
            case VehicleAiState.None:
                break;
            case VehicleAiState.AwaryFromNavigation:
                AwaryFromNavigatorState.UpdateLogic();
                break;
        }
    }
    #endregion

    #region 接口
    //关闭碰撞，用于自动驾驶
    public void CloseRigidbody()
    {
        // A kinematic rigidbody is not moved by forces or collisions.
        Controller.cachedRigidbody.isKinematic = true;
    }
    //开启碰撞
    public void ActiveRigidbody()
    {
        Controller.cachedRigidbody.isKinematic = false;
    }
    //启动自动驾驶
    public void StartAutoDrive(VehicleNavigator navigator)
    {
        // The pose is set and the vehicle stopped before entering Move, and the active flag is set
        // last, so Update only starts running Move once setup is complete.
        Avigator = navigator;
        transform.rotation = Avigator.transform.rotation;
        transform.position = Avigator.transform.position +new Vector3(0,CREATE_HEIGHT,0);
        ActiveRigidbody();
        Controller.StopVehicle();
        ChangeState(VehicleAiState.Move);
        _isActiveAi = true;
    }
    //关闭自动驾驶，用于回收
    public void CloseAi()
    {
        // Switching to None first runs the current state's OnStateExit, which can unsubscribe
        // events and close triggers, before the navigator is cleared.
        ChangeState(VehicleAiState.None);
        CloseRigidbody();
        _isActiveAi = false;
        Avigator = null;
        if (RecyleHandle != null)
            RecyleHandle();
    }
    //状态切换
    public void ChangeState(VehicleAiState aiState)
    {
        // Asking for the current state does nothing, so enter and exit are not rerun.
        if (aiState == _aiState) return;
        // CurVehicleAiState reads _aiState, so exit must run before the assignment and enter after
        // it.
        CurVehicleAiState.OnStateExit();
        _aiState = aiState;
        CurVehicleAiState.OnStateEnter();
    }

    /// <summary>
    /// 3向射线
    /// </summary>
    /// <returns></returns>
    public bool HaveFrontSenorObstacle()
    {
        // A stopped or reversing vehicle reports no obstacle, and a zero-length ray is never cast.
        if (VehicleSpeed <= 0)
            return false;
        RaycastHit hit;
        // Center, left and right rays are tried in that order; the first hit wins and only that
        // hit is stored.
        Ray ray = new Ray(FrontSenor.position,FrontSenor.forward);
        // Reach scales with speed: at speed 10 the ray is 40 units long. The inverted mask skips
        // colliders on the five listed layers.
        if (Physics.Raycast(ray, out hit, VehicleSpeed * FRONT_RAY_COFF, ~((1 << LayersName.LayerTrafficDetection) | (1 << LayersName.LayerTrafficSenor)
            |(1<<LayersName.LayerTraffic)|(1<<LayersName.LayerProp)
            | (1<<LayersName.LayerMission))))
        {
            FrontSenorObstacleData.AnalyticHitData(hit, FrontSenor);
            
            return true;
        }

        ray.origin = FrontLeftSenor.position;
        ray.direction = FrontLeftSenor.forward;
        if (Physics.Raycast(ray, out hit, VehicleSpeed * FRONT_RAY_COFF, ~((1 << LayersName.LayerTrafficDetection) | (1 << LayersName.LayerTrafficSenor)
            | (1 << LayersName.LayerTraffic) | (1 << LayersName.LayerProp)
            | (1 << LayersName.LayerMission))))
        {
            FrontSenorObstacleData.AnalyticHitData(hit, FrontLeftSenor);
            
            return true;
        }

        ray.origin = FrontRightSenor.position;
        ray.direction = FrontRightSenor.forward;
        if (Physics.Raycast(ray, out hit, VehicleSpeed * FRONT_RAY_COFF, ~((1 << LayersName.LayerTrafficDetection) | (1 << LayersName.LayerTrafficSenor)
            | (1 << LayersName.LayerTraffic) | (1 << LayersName.LayerProp)
            | (1 << LayersName.LayerMission))))
        {
            FrontSenorObstacleData.AnalyticHitData(hit, FrontRightSenor);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Example with rateLimit 2 and curSpeed 10: the threshold is (10-2)*4 = 32. For dis 40, 40
    /// &gt; 32, so it returns 40/4+2 = 12. For dis 20 it returns 2. curSpeed only chooses the
    /// branch, and for positive dis the result is never below rateLimit.
    /// </summary>
    public float GetFeasibleSpeed(float dis, float curSpeed, float rateLimit)
    {
        //刹车公式v=a*t
        //最大加速度/加速度*速度< 距离
        if (dis > (curSpeed - rateLimit) * FRONT_RAY_COFF)
        {
            return dis / FRONT_RAY_COFF + rateLimit;
        }
        else
        {
            return rateLimit;
        }
    }
    #endregion

    #region 快捷方式
    /// <summary>
    /// Editor menu command that fills the references; the sensors are found by exact names among
    /// direct children.
    /// </summary>
    [ContextMenu("初始化组件")]
    private void InitSet()
    {
        Controller = transform.GetComponent<EVP.VehicleController>();
        VehicleAiInput = transform.GetComponent<VehicleAiInput>();
        FrontBumperTrigger = transform.GetComponentInChildren<FrontBumperTrigger>();
        RearBumperTrigger = transform.GetComponentInChildren<RearBumperTrigger>();
        TrafficLightDetector = transform.GetComponentInChildren<TrafficLightDetector>();
        FrontSenor = transform.Find("FrontSenor");
        FrontLeftSenor = transform.Find("FrontLeftSenor");
        FrontRightSenor = transform.Find("FrontRightSenor");
        SteerPos = transform.Find("SteerPos");
    }
    #endregion

    public bool IsFarFromPlayer()
    {
        // Straight-line distance to the current player vehicle; the vehicle counts as far only
        // when the distance strictly exceeds RoadCenter.RANGE_MAX.
        float dis = Vector3.Distance(transform.position,
            BaseSinglton<CitySimulation.VehicleManager>.Instance.CurVehicleData.transform.position);
        if (dis > RoadCenter.RANGE_MAX)
            return true;
        return false;
    }

    public delegate void BeenImpactEventHandle(string tag);
    public delegate void ImpactEventHandle();
    public delegate void RecycleToPoolHandle();
    public delegate void RoadSplineEventHandle();
    public delegate void TrafficLightEventHandle();
}
