/*
 * Keeps AI traffic vehicles moving along road splines around the player's vehicle, as a singleton
 * that survives scene loads. A traffic-flow fraction, read from player prefs or set temporarily,
 * is interpolated into a cap on navigator count and into the interval between refill passes.
 * ActiveTraffic starts a coroutine that deploys one vehicle per second up to the cap. While
 * traffic is open, Update periodically recycles far vehicles and redeploys onto every idle
 * navigator. Each deployment picks a spline near the player, falling back to a far one, takes or
 * creates a navigator and gives it a random vehicle, while SubscribeSpline/UnSubscribeSpline keep
 * each spline's GameObject active only while a navigator is bound to it.
 */
using System.Collections.Generic;
using UnityEngine;

using CitySimulation;
using System;
using FluffyUnderware.Curvy;

/// <summary>
/// 交通中心
/// </summary>
public class RoadCenter:BaseSinglton<RoadCenter>
{
    #region 公开属性
    //实例化交通车辆属性
    public const int MIN_TRAFFIC_NAVIGATOR = 2;//导航最小生成数
    /// <summary>
    /// With MIN_TRAFFIC_NAVIGATOR this bounds GetTrafficFlow: Mathf.Lerp clamps the flow to 0..1,
    /// so flow 0 gives a cap of 2 navigators and flow 1 gives 35.
    /// </summary>
    public const int MAX_TRAFFIC_NAVIGATOR = 35;//导航最大生成数
    /// <summary>
    /// Seconds between refill passes, compared in Update against time accumulated from
    /// Time.deltaTime; flow 0 gives 10 and flow 1 gives 25.
    /// </summary>
    public const int MIN_AUTO_TRAFFIC_VEHICLE_DELAY = 10;//自动生成最小延时
    public const int MAX_AUTO_TRAFFIC_VEHICLE_DELAY = 25;//自动生成最大延时
    //交通优化
    public const int RANGE_MIN = 70;
    /// <summary>
    /// World distances from the player's vehicle to a road area centre: areas strictly between 70
    /// and 120 are the near candidates, areas strictly beyond 120 are the far ones, and areas at 70
    /// or less, or exactly 120, are never chosen.
    /// </summary>
    public const int RANGE_MAX = 120;
    /// <summary>
    /// Seconds of wall-clock time, measured with DateTime, that must pass before the pool release
    /// runs again; it is only checked when a vehicle is deployed.
    /// </summary>
    public const int RELEASE_TRAFFIC_VEHICLE_CHECK_TIME = 120;//回收交通物体的检查最小间隔时间
    /// <summary>
    /// Minimum distance IsSafeToLand requires between a navigator's position and any other active
    /// navigator's vehicle.
    /// </summary>
    public const int TRAFFIC_VEHICLE_LAND_SAFE_DIS = 6;//生成交通车辆时，安全距离
    #endregion
    /// <summary>
    /// 开启交通状态
    ///  控制 
    /// </summary>
    bool _isOpenTraffic = false;
    /// <summary>
    /// Navigator cap derived from the flow; TryGetNavigator only creates navigators below it and
    /// RefreshTraffic trims the list down to it.
    /// </summary>
    [SerializeField]
    private int _curTrafficFlowCount = 0;//当前交通车辆数量
    /// <summary>
    /// Refill interval in seconds used by Update, recomputed together with the cap.
    /// </summary>
    [SerializeField]
    private float _autoDeployTrafiicDelay = 0;//当前交通生成延时
    /// <summary>
    /// Handles let a running deploy or redeploy coroutine be stopped before a new one starts; each
    /// coroutine sets its handle back to null when it finishes.
    /// </summary>
    Coroutine _deployNavigatorCoroutine;
    Coroutine _redeployNavigatorCoroutine;
    /// <summary>
    /// 道路曲线列表
    /// </summary>
    public List<CurvySpline> RoadList
    {
        get
        {
            // Read from the city config on every access, so the count and indexing in
            // RandomRoadSphine use the current list.
            return PlayerData.Instance.CityConfig.RoadSphineList;
        }
    }
    /// <summary>
    /// 全部的导航列表
    /// </summary>
    List<VehicleNavigator> _listNavigators = new List<VehicleNavigator>();
    /// <summary>
    /// 最近一次回收的交通工具的时间
    /// </summary>
    DateTime LaseReleaseTrafficVehicleTime = DateTime.Now;
    /// <summary>
    /// 曲线和交通导航搭配的字典表
    /// </summary>
    Dictionary<CurvySpline, BindNavigatorWithSplineData> _dicNavigatorBindSpline = new Dictionary<CurvySpline, BindNavigatorWithSplineData>();
    /// <summary>
    /// 获取交通车辆类型
    /// </summary>
    int _trafficVehicleTypeCount = -1;
    /// <summary>
    /// 获取交通车辆类型总数
    /// </summary>
    private int VehicleTrafficTypeCount
    {
        get
        {
            // -1 marks the count as not yet computed; the enum's name count is cached on first
            // use.
            if (_trafficVehicleTypeCount == -1)
            {
                TrafficVehicleType type = TrafficVehicleType.Car0;
                // GetRandomTrafficVehicleAi casts a random int in 0..count-1 straight to
                // TrafficVehicleType, so it maps onto members by numeric value.
                _trafficVehicleTypeCount = Enum.GetNames(type.GetType()).Length;
            }
            return _trafficVehicleTypeCount;
        }
    }
    /// <summary>
    /// 获取可用的导航数量
    /// </summary>
    private int UnUsedNavigatorCount
    {
        get
        {
            // Counts navigators whose IsBeUsed is false; Update uses it as the number of vehicles
            // to redeploy.
            int count =0;
            for (int i = 0; i < _listNavigators.Count; i++)
            {
                if (!_listNavigators[i].IsBeUsed)
                {
                    count += 1;
                }
            }
            return count;
        }
    }


    #region 初始化
    // 初始化
    public override void Init()
    {
        base.Init();
        // Keeps the traffic centre and its pooled navigators alive across scene loads.
        DontDestroyOnLoad(this.transform.gameObject);
     
        // A change of the traffic-flow setting re-reads the prefs and rebuilds traffic through
        // RefreshTraffic.
        BaseDialog<SettingDialog>.Instance.OnTrafficFlowSettingChangeEvent += RefreshTrafficWhenSettingChange;

        // The flow must be set before the two getters below, since both interpolate from it; e.g.
        // 0.5 gives (int)Lerp(2,35,0.5) = 18 navigators and a 17.5 s interval.
        _curTrafficFlow = PlayerPrefsTools.TrafficFlow;
        _curTrafficFlowCount = GetTrafficFlow();
        _autoDeployTrafiicDelay = GetTrafficAutoDeployDelay();
    }

    // 构建
    public override void Build()
    {
        base.Build();

    }
    #endregion
    #region 自动生成交通导航
    /// <summary>
    /// 当前延时时间
    /// </summary>
    float _curAutoDelayTime = 0;

    private void Update()
    {
        if (_isOpenTraffic)
        {
            // With a 17.5 s interval the pass runs on the first frame where the accumulated time
            // exceeds 17.5.
            _curAutoDelayTime += Time.deltaTime;
            if (_curAutoDelayTime > _autoDeployTrafiicDelay)
            {
                // Recycling runs before UnUsedNavigatorCount is read, so any navigator it makes
                // unused is included in this redeploy pass.
                RecycleFarTrafficVehicle();
                StartCoroutineRedeployNavigator(UnUsedNavigatorCount);
                // The timer restarts from zero rather than keeping the overshoot, so passes drift
                // slightly later than the interval.
                _curAutoDelayTime = 0;
            }
        }
    }
    #endregion
    /// <summary>
    /// 随机道路曲线
    /// </summary>
    CurvySpline RandomRoadSphine()
    {

        // An empty road list is logged and yields null instead of an out-of-range index.
        if (RoadList.Count == 0)
        {
            Debug.LogError("道路曲线为0，无法随机到曲线");
            return null;
        }
        // Integer Random.Range excludes the upper bound, giving a valid index 0..Count-1.
        int index = UnityEngine.Random.Range(0, RoadList.Count);
        return RoadList[index];
    }
    /// <summary>
    /// 交通车辆生成
    /// </summary>
    public void DeployTrafficVehicle()
    {
        //选择曲线
        #region 选择曲线
        CurvySpline spline = GetProperRoadSpline();//尝试可视范围内随机曲线 
        // A near spline is tried first so the player can see the vehicle move; if neither near nor
        // far yields a spline, nothing is deployed and no navigator is claimed.
        if (spline == null)
        {
            //尝试获取屏幕外随机曲线
            spline = GetFarRoadSpline();
            if (spline == null)
            {
                return;
            }
        }
       
        #endregion

        VehicleNavigator curVehicleNavigator;
        // The spline is settled before a navigator is taken, so a failed spline lookup never
        // creates or claims a navigator.
        if (!TryGetNavigator(out curVehicleNavigator))
        {
            Debug.Log("不存在有效导航组件");
            return;
        }
        // Spawns a random vehicle type, parked and inactive-physics, for the navigator to drive
        // along the chosen spline.
        VehicleAi ai = GetRandomTrafficVehicleAi();
        curVehicleNavigator.StartNavigator(ai, spline);
        //回收
        TryReleaseTrafficVehicle();
    }
    /// <summary>
    /// 自动生成交通物体
    /// </summary>
    void AutoDeployTrafficVehicle()
    {
        if (!_isOpenTraffic)
        {
            return;
        }
        DeployTrafficVehicle();
    }
    /// <summary>
    /// 添加到绑定列表
    /// </summary>
    /// <param name="navigator"></param>
    /// <param name="spline"></param>
    void AddToBindList(VehicleNavigator navigator, CurvySpline spline)
    {

        // Binding data is created lazily the first time any navigator subscribes to a spline.
        if (!_dicNavigatorBindSpline.ContainsKey(spline))
        {
            BindNavigatorWithSplineData data = new BindNavigatorWithSplineData(spline);
            _dicNavigatorBindSpline.Add(spline, data);
        }
        // AddNavigator ignores a navigator already bound, and the spline is activated on every
        // subscribe.
        _dicNavigatorBindSpline[spline].AddNavigator(navigator);
        _dicNavigatorBindSpline[spline].ActiveSpline();

    }
    /// <summary>
    /// 移除绑定
    /// </summary>
    /// <param name="navigator"></param>
    /// <param name="spline"></param>
    void RemoveFromBindList(VehicleNavigator navigator, CurvySpline spline)
    {
        // Unsubscribing from a spline nothing ever subscribed to does nothing.
        if (!_dicNavigatorBindSpline.ContainsKey(spline))
        {
            return;
        }
        _dicNavigatorBindSpline[spline].RemoveNavigator(navigator);
        // The spline is hidden only once its last navigator has left it.
        if (!_dicNavigatorBindSpline[spline].CheckSplineIsUsed)
        {
            _dicNavigatorBindSpline[spline].UnActiveSpline();
        }
    }
    /// <summary>
    /// 添加订阅
    /// </summary>
    /// <param name="bindSpline"></param>
    public void SubscribeSpline(VehicleNavigator navigator, CurvySpline bindSpline)
    {
        AddToBindList(navigator, bindSpline);
    }
    /// <summary>
    /// 取消订阅
    /// </summary>
    /// <param name="unBindSpline"></param>
    public void UnSubscribeSpline(VehicleNavigator navigator, CurvySpline unBindSpline)
    {
        RemoveFromBindList(navigator, unBindSpline);
    }
    /// <summary>
    /// 获取当前可玩区域的合适道路曲线，在巡逻车的规定范围内（太远了无法看到运行过程啊）
    /// </summary>
    /// <returns></returns>
    public CurvySpline GetProperRoadSpline()
    {
        CurvySpline spline = null;
        // Distances are measured from the current player vehicle held by VehicleManager.
        Vector3 PlayerCarPos = BaseSinglton<VehicleManager>.Instance.CurVehicleData.transform.position;
        List<RoadAreaData> listAreaData = PlayerData.Instance.CityConfig.ListRoadAreaData;
        List<RoadAreaData> roadAreaDatas = new List<RoadAreaData>();
        float dis;
        for (int i = 0; i < listAreaData.Count; i++)
        {
            dis = Vector3.Distance(listAreaData[i].AreaCenter, PlayerCarPos);
            // Strict bounds: an area centre at 100 qualifies, one at exactly 70 or 120 does not.
            if (dis > RANGE_MIN && dis < RANGE_MAX)
            {
                roadAreaDatas.Add(listAreaData[i]);
            }
        }
        if (roadAreaDatas.Count>0)
        {
            // Only one random area is tried; if its TryGetRandomSpline leaves the spline null,
            // null is returned and DeployTrafficVehicle falls back to a far spline.
            roadAreaDatas[UnityEngine.Random.Range(0, roadAreaDatas.Count)].TryGetRandomSpline(out spline);
        }

        return spline;

    }
    /// <summary>
    /// 获取超出视野的一个随机曲线
    /// </summary>
    /// <returns></returns>
    CurvySpline GetFarRoadSpline()
    {
        CurvySpline spline = null;

        Vector3 PlayerCarPos = BaseSinglton<VehicleManager>.Instance.CurVehicleData.transform.position;
        List<RoadAreaData> listAreaData = PlayerData.Instance.CityConfig.ListRoadAreaData;
        List<RoadAreaData> roadAreaDatas = new List<RoadAreaData>();

        float dis;
        for (int i = 0; i < listAreaData.Count; i++)
        {
            dis = Vector3.Distance(listAreaData[i].AreaCenter, PlayerCarPos);
            // Only beyond RANGE_MAX, so the near ring and areas inside RANGE_MIN are excluded.
            if (dis > RANGE_MAX)
            {
                roadAreaDatas.Add(listAreaData[i]);
            }
        }
        if (roadAreaDatas.Count > 0)
        {
            // As with near areas, a single random area is tried and its spline may still be null.
            roadAreaDatas[UnityEngine.Random.Range(0, roadAreaDatas.Count)].TryGetRandomSpline(out spline);
        }

        return spline;
    }
    /// <summary>
    /// 尝试获取交通导航
    /// </summary>
    /// <param name="navigator"></param>
    /// <returns></returns>
    public bool TryGetNavigator(out VehicleNavigator navigator)
    {
        navigator = null;
        // Idle navigators are reused in list order before any new one is created.
        for (int i = 0; i < _listNavigators.Count; i++)
        {
            if (!_listNavigators[i].IsBeUsed)
            {
                navigator = _listNavigators[i];
                return true;
            }
        }
        // The list grows only here and only while below the cap; e.g. with a cap of 18 and 18
        // navigators all busy, the call fails.
        if (_listNavigators.Count < _curTrafficFlowCount)//当前目标计数<最大计数
        {
            VehicleNavigatorObj curObj = VehicleNavigatorObj.New();
            curObj.Obj.SetActive(true);
            _listNavigators.Add(curObj.VehicleNavigator);
            navigator = curObj.VehicleNavigator;
            return true;
        }
        // All navigators busy and the cap reached; DeployTrafficVehicle then logs and deploys
        // nothing.
        return false;
    }
    /// <summary>
    /// 普通交通车辆
    /// </summary>
    /// <returns></returns>
    VehicleAi GetRandomTrafficVehicleAi()
    {
        // No enum members means no vehicle can be created, and null is returned.
        if (VehicleTrafficTypeCount == 0)
        {
            Debug.Log("交通车辆类型为0");
            return null;
        }
        // Integer range excludes the upper bound, so every enum index 0..count-1 can be chosen.
        int randomType = UnityEngine.Random.Range(0, VehicleTrafficTypeCount);
        TrafficVehicleObj CurTrafficVehicle = TrafficVehicleObj.New((TrafficVehicleType)randomType);
        // The vehicle is placed at the far spawn point with its rigidbody closed before being
        // activated.
        CurTrafficVehicle.Obj.transform.position = _createVehiclePos;
        CurTrafficVehicle.AI.CloseRigidbody();
        CurTrafficVehicle.Obj.SetActive(true);
        return CurTrafficVehicle.AI;
    }
    /// <summary>
    /// 尝试回收交通工具
    /// </summary>
    void TryReleaseTrafficVehicle()
    {

        double useTime = 0;
        // Duration() makes the span positive even if the clock moved backwards.
        TimeSpan timeSpan = DateTime.Now.Subtract(LaseReleaseTrafficVehicleTime).Duration();
        useTime = timeSpan.TotalSeconds;

        // E.g. last release at 0 s and a deployment at 121 s runs the pool release and restarts
        // the 120 s window from now.
        if (useTime > RELEASE_TRAFFIC_VEHICLE_CHECK_TIME)
        {
            BaseSinglton<TrafficPartPoolMangaer>.Instance.ReleaseTrafficVehiclePool();
            LaseReleaseTrafficVehicleTime = DateTime.Now;
        }
    }
    /// <summary>
    /// 回收所有交通工具
    /// </summary>
    public void StopAllTrafficvehcle()
    {
        // Clearing the flag halts Update's refill passes and makes AutoDeployTrafficVehicle return
        // early.
        _isOpenTraffic = false;
        if (_deployNavigatorCoroutine != null)
        {
            StopCoroutine(_deployNavigatorCoroutine);
        }
        if (_redeployNavigatorCoroutine!=null)
        {
            StopCoroutine(_redeployNavigatorCoroutine);
        }
        // Every navigator and its vehicle is recycled, but navigators stay in the list for reuse
        // when traffic is reactivated.
        for (int i = 0; i < _listNavigators.Count; i++)
        {
            _listNavigators[i].RecyleVehicleNavigatorAndVehicle();
        }
    }
    /// <summary>
    /// 激活交通
    /// </summary>
    public void ActiveTraffic()
    {
        _isOpenTraffic = true;
        // Schedules one deployment per navigator slot up to the cap, one per second.
        StartCoroutineDeployNavigator(_curTrafficFlowCount);
    }
    /// <summary>
    /// 启动协程生成导航
    /// </summary>
    /// <param name="count"></param>
    void StartCoroutineDeployNavigator(int count)
    {
        // Restarting cancels an unfinished run so two deploy loops never overlap.
        if (_deployNavigatorCoroutine != null)
        {
            StopCoroutine(_deployNavigatorCoroutine);
        }
        _deployNavigatorCoroutine = StartCoroutine(IeDeployNavigator(count));
    }

    /// <summary>
    /// 生成导航
    /// </summary>
    /// <param name="count"></param>
    /// <returns></returns>
    System.Collections.IEnumerator IeDeployNavigator(int count)
    {
        for (int i = 0; i < count; i++)
        {
            // Each iteration may deploy nothing when no spline or navigator is available; the loop
            // still waits and continues.
            BaseSinglton<RoadCenter>.Instance.DeployTrafficVehicle();
            yield return new WaitForSeconds(1);
        }
        // Cleared on normal completion so stop logic does not target a finished coroutine.
        _deployNavigatorCoroutine = null;
    }

    /// <summary>
    /// 启动协程生成导航
    /// </summary>
    /// <param name="count"></param>
    void StartCoroutineRedeployNavigator(int count)
    {
        // Cancels an unfinished redeploy pass before starting the next.
        if (_redeployNavigatorCoroutine != null)
        {
            StopCoroutine(_redeployNavigatorCoroutine);
        }
        _redeployNavigatorCoroutine = StartCoroutine(IeRedeployNavigator(count));
    }

    /// <summary>
    /// 生成导航
    /// </summary>
    /// <param name="count"></param>
    /// <returns></returns>
    System.Collections.IEnumerator IeRedeployNavigator(int count)
    {
        for (int i = 0; i < count; i++)
        {
            // Deploys onto idle navigators found at the start of the pass, one per second.
            BaseSinglton<RoadCenter>.Instance.DeployTrafficVehicle();
            yield return new WaitForSeconds(1);
        }
        // Cleared when the pass completes.
        _redeployNavigatorCoroutine = null;
    }
    /// <summary>
    /// 生成交通物体时，判断当前位置是否安全，提前遍历判断（安全则生成，不安全则返回）
    /// </summary>
    /// <returns></returns>
    public bool IsSafeToLand(VehicleNavigator navigator)
    {
        float dis;
        for (int i = 0; i < _listNavigators.Count; i++)
        {
            // A navigator is not compared with itself.
            if (_listNavigators[i] == navigator)
            {
                continue;
            }
            // Only busy navigators that currently hold a vehicle can block; e.g. one whose vehicle
            // is 5 units from this navigator makes landing unsafe, at 6 or more it does not.
            if (_listNavigators[i].IsBeUsed &&_listNavigators[i].VehicleAi!=null)
            {
                dis = Vector3.Distance(navigator.transform.position, _listNavigators[i].VehicleAi.transform.position);
                if (dis < TRAFFIC_VEHICLE_LAND_SAFE_DIS)
                {
                    return false;
                }
            }      
        }
        return true;
    }
    /// <summary>
    /// 回收远处已经运动完毕的交通车辆
    /// </summary>
    public void RecycleFarTrafficVehicle()
    {
        for (int i = 0; i < _listNavigators.Count; i++)
        {
            // Idle navigators are skipped; each busy one decides for itself whether it is far
            // enough to recycle.
            if (_listNavigators[i].IsBeUsed)
            {
                _listNavigators[i].CheckFarAndTryRecycle();
            }
        }
    }
    #region 交通流量控制
    /// <summary>
    /// 当前交通流量进度
    /// </summary>
    float _curTrafficFlow = 0;
    /// <summary>
    /// 获取交通流量
    /// </summary>
    /// <returns></returns>
    int GetTrafficFlow()
    {
        // Truncates toward zero: flow 0.5 gives 18.5, stored as 18.
        return (int)Mathf.Lerp(MIN_TRAFFIC_NAVIGATOR, MAX_TRAFFIC_NAVIGATOR, _curTrafficFlow);
    }
    /// <summary>
    /// 获取自动延时
    /// </summary>
    /// <returns></returns>
    float GetTrafficAutoDeployDelay()
    {


        // Flow 0 gives 10 s between refill passes, flow 1 gives 25 s.
        return Mathf.Lerp(MIN_AUTO_TRAFFIC_VEHICLE_DELAY, MAX_AUTO_TRAFFIC_VEHICLE_DELAY, _curTrafficFlow);
    }
    /// <summary>
    /// 当设置中心的交通流量发生改变时，将会同步监听刷新交通
    /// </summary>
    public void RefreshTrafficWhenSettingChange()
    {
        // Re-reads the saved setting so the new value takes effect immediately.
        _curTrafficFlow = PlayerPrefsTools.TrafficFlow;
        RefreshTraffic();
    }
    /// <summary>
    /// 临时性改变交通流量
    /// </summary>
    /// <param name="curTrafficFlow"></param>
    public void TempChangeTrafficFlow(float curTrafficFlow)
    {
        // Not written to prefs; RefreshToDataTrafficFlow restores the saved value.
        _curTrafficFlow = curTrafficFlow;
        RefreshTraffic();

    }
    /// <summary>
    /// 刷新流量到玩家配置
    /// </summary>
    public void RefreshToDataTrafficFlow()
    {
        TempChangeTrafficFlow(PlayerPrefsTools.TrafficFlow);
    }
    /// <summary>
    /// 刷新交通
    /// </summary>
    private void RefreshTraffic()
    {
        _curTrafficFlowCount = GetTrafficFlow();
        _autoDeployTrafiicDelay = GetTrafficAutoDeployDelay();
        // Captured before StopAllTrafficvehcle clears _isOpenTraffic, so traffic only restarts if
        // it was running.
        bool isOpenTraffic = _isOpenTraffic;
        StopAllTrafficvehcle();
        //当流量变小，释放导航组件
        if (_curTrafficFlowCount < _listNavigators.Count)
        {
            // Excess navigators are pooled from the end of the list; e.g. 20 navigators and a new
            // cap of 10 removes the last 10.
            int count =_listNavigators.Count - _curTrafficFlowCount;
            for (int i = 0; (i < count ) && _listNavigators.Count>0; i++)
            {
                _listNavigators[_listNavigators.Count - 1].RecyleToPool();
                _listNavigators.RemoveAt(_listNavigators.Count - 1);
            }

        }
        //当开启时重新刷新
        if (isOpenTraffic)
        {
            // Restarts deployment from scratch with the new cap and interval.
            ActiveTraffic();
        }
    }
    #endregion
    #region 工具
    /// <summary>
    /// 交通车辆生成位置
    /// </summary>
    private static Vector3 _createVehiclePos = new Vector3(1000, 1000, 1000);
    #endregion
}

#region 辅助算法类
/// <summary>
/// 绑定导航和曲线的数据
/// </summary>
public class BindNavigatorWithSplineData
{
    /// <summary>
    /// 绑定的曲线
    /// </summary>
    public CurvySpline Spline;
    /// <summary>
    /// 曲线绑定的导航列表
    /// </summary>
    public List<VehicleNavigator> ListNavigator;

    /// <summary>
    /// Starts with no navigators bound to the spline.
    /// </summary>
    public BindNavigatorWithSplineData(CurvySpline sphine)
    {
        Spline = sphine;
        ListNavigator = new List<VehicleNavigator>();
    }
    /// <summary>
    /// 添加导航
    /// </summary>
    /// <param name="navigator"></param>
    public void AddNavigator(VehicleNavigator navigator)
    {
        // A navigator is listed once per spline, so repeated subscribes do not need matching
        // unsubscribes.
        if (ListNavigator.Contains(navigator))
        {
            return;
        }
        ListNavigator.Add(navigator);
    }

    /// <summary>
    /// 移除导航
    /// </summary>
    /// <param name="navigator"></param>
    public void RemoveNavigator(VehicleNavigator navigator)
    {
        // Removing a navigator that is not listed leaves the list unchanged.
        ListNavigator.Remove(navigator);
    }
    /// <summary>
    /// 是否在使用
    /// </summary>
    public bool CheckSplineIsUsed
    {
        get
        {
            // True while at least one navigator is bound; RemoveFromBindList hides the spline once
            // this is false.
            return ListNavigator.Count > 0;
        }
    }
    /// <summary>
    /// 关闭显示
    /// </summary>
    public void UnActiveSpline()
    {
        Spline.gameObject.SetActive(false);
    }
    /// <summary>
    /// 激活显示
    /// </summary>
    public void ActiveSpline()
    {
        Spline.gameObject.SetActive(true);
    }
}
#endregion
