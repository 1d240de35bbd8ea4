/*
 * Moves a marker along a road spline ahead of one traffic vehicle, and the vehicle steers toward
 * it. StartNavigator binds the vehicle and spline, registers with the RoadCenter singleton, places
 * the marker at TF 0 and starts a coroutine. That coroutine waits until RoadCenter allows landing,
 * then hands this navigator to the vehicle's auto drive. Each frame, Update steps the marker
 * forward until it is LEAD_DIS from the vehicle; it wraps on a closed spline and stops at the end
 * of an open one. Recycling stops the coroutine, closes the vehicle AI, unsubscribes from the
 * spline and clears the flags.
 */
using System.Collections;
using FluffyUnderware.Curvy;
using UnityEngine;

/// <summary>
/// 交通导航：沿道路曲线跑在交通车辆前方，车辆Ai朝它行驶
/// </summary>
public class VehicleNavigator : MonoBehaviour
{
    //领先车辆的距离
    private const float LEAD_DIS = 8f;
    //每次沿曲线前进的步长（米）
    private const float MOVE_STEP = 0.5f;
    //每帧最多前进的步数
    private const int MAX_STEP_PER_FRAME = 100;
    //等待安全降落的检查间隔
    private const float LAND_CHECK_DELAY = 0.5f;

    public delegate void RecycleToPoolHandle();
    /// <summary>
    /// Called by RecyleToPool after the navigator and vehicle are released.
    /// </summary>
    public RecycleToPoolHandle RecyleHandle;

    private VehicleAi _vehicleAi;
    private bool _isBeUsed = false;
    private bool _isArrived = false;
    private CurvySpline _spline;
    private float _splineLength;
    /// <summary>
    /// Position as a 0 to 1 fraction of the spline. Only SetTF writes it.
    /// </summary>
    private float _tf;
    private Coroutine _landCoroutine;

    /// <summary>
    /// 绑定的车辆
    /// </summary>
    public VehicleAi VehicleAi
    {
        get { return _vehicleAi; }
    }

    /// <summary>
    /// 是否在使用
    /// </summary>
    public bool IsBeUsed
    {
        get { return _isBeUsed; }
    }

    /// <summary>
    /// 导航到曲线终点的剩余距离，闭合曲线没有终点
    /// </summary>
    public float RemainDistance
    {
        get
        {
            if (_spline == null || _spline.Closed)
            {
                return float.MaxValue;
            }
            // Treats TF as proportional to distance: with length 200 and TF 0.75 this gives 50.
            return (1f - _tf) * _splineLength;
        }
    }

    /// <summary>
    /// 绑定到物体上
    /// </summary>
    public static VehicleNavigator BuildBind(GameObject obj)
    {
        // Reuses an existing component, so one object never carries two navigators.
        VehicleNavigator navigator = obj.GetComponent<VehicleNavigator>();
        if (navigator == null)
        {
            navigator = obj.AddComponent<VehicleNavigator>();
        }
        return navigator;
    }

    /// <summary>
    /// 开始导航：放到曲线起点，安全后车辆降落并开始自动驾驶
    /// </summary>
    public void StartNavigator(VehicleAi ai, CurvySpline spline)
    {
        _vehicleAi = ai;
        _spline = spline;
        _isBeUsed = true;
        _isArrived = false;
        // RecyleVehicleNavigatorAndVehicle holds the matching unsubscribe.
        BaseSinglton<RoadCenter>.Instance.SubscribeSpline(this, _spline);
        // Cached once, because Update divides by it on every step.
        _splineLength = _spline.Length;
        SetTF(0f);
        // Stops a landing wait left from an earlier use, so only one coroutine can reach
        // StartAutoDrive.
        if (_landCoroutine != null)
        {
            StopCoroutine(_landCoroutine);
        }
        _landCoroutine = StartCoroutine(IeLandVehicle());
    }

    IEnumerator IeLandVehicle()
    {
        // Polls with no time limit, so the vehicle keeps waiting until RoadCenter allows it or the
        // navigator is recycled.
        while (!BaseSinglton<RoadCenter>.Instance.IsSafeToLand(this))
        {
            yield return new WaitForSeconds(LAND_CHECK_DELAY);
        }
        // Cleared before StartAutoDrive, so a later recycle does not stop a finished coroutine.
        _landCoroutine = null;
        _vehicleAi.StartAutoDrive(this);
    }

    private void Update()
    {
        // The marker stays at TF 0 until the vehicle's Avigator is this navigator.
        if (!_isBeUsed || _isArrived || _vehicleAi == null || _vehicleAi.Avigator != this)
        {
            return;
        }
        //保持在车辆前方
        for (int i = 0; i < MAX_STEP_PER_FRAME && !_isArrived; i++)
        {
            // Uses straight-line distance. MAX_STEP_PER_FRAME caps the catch-up at 100 steps of
            // 0.5, which is 50 metres per frame.
            if (Vector3.Distance(transform.position, _vehicleAi.transform.position) >= LEAD_DIS)
            {
                break;
            }
            // One step as a TF fraction: on a 250 m spline, 0.5 / 250 = 0.002. A zero-length
            // spline jumps straight to TF 1.
            float tf = _tf + (_splineLength > 0 ? MOVE_STEP / _splineLength : 1f);
            if (tf >= 1f)
            {
                // A closed spline wraps, so 1.001 becomes 0.001. An open spline clamps to 1 and
                // sets _isArrived, which ends all later updates.
                if (_spline.Closed)
                {
                    tf -= 1f;
                }
                else
                {
                    tf = 1f;
                    _isArrived = true;
                }
            }
            SetTF(tf);
        }
    }

    private void SetTF(float tf)
    {
        _tf = tf;
        transform.position = _spline.Interpolate(_tf);
        Vector3 tangent = _spline.GetTangent(_tf);
        // A zero tangent gives no heading, so the previous rotation is kept.
        if (tangent != Vector3.zero)
        {
            transform.rotation = Quaternion.LookRotation(tangent);
        }
    }

    /// <summary>
    /// 获取路线上离指定位置最近的点
    /// </summary>
    public Vector3 GetNearPos(Vector3 pos)
    {
        if (_spline == null)
        {
            // With no spline bound, it falls back to the marker's own position.
            return transform.position;
        }
        return _spline.Interpolate(_spline.GetNearestPointTF(pos));
    }

    /// <summary>
    /// 回收导航和车辆
    /// </summary>
    public void RecyleVehicleNavigatorAndVehicle()
    {
        if (_landCoroutine != null)
        {
            StopCoroutine(_landCoroutine);
            _landCoroutine = null;
        }
        if (_vehicleAi != null)
        {
            // The field is cleared before CloseAi, so anything that calls back into this navigator
            // while closing sees no bound vehicle.
            VehicleAi ai = _vehicleAi;
            _vehicleAi = null;
            ai.CloseAi();
        }
        if (_spline != null)
        {
            BaseSinglton<RoadCenter>.Instance.UnSubscribeSpline(this, _spline);
            _spline = null;
        }
        _isArrived = false;
        _isBeUsed = false;
    }

    /// <summary>
    /// 车辆离玩家太远时回收
    /// </summary>
    public void CheckFarAndTryRecycle()
    {
        // Skips idle navigators and those whose vehicle was already released.
        if (!_isBeUsed || _vehicleAi == null)
        {
            return;
        }
        if (_vehicleAi.IsFarFromPlayer())
        {
            RecyleVehicleNavigatorAndVehicle();
        }
    }

    /// <summary>
    /// 回收到对象池
    /// </summary>
    public void RecyleToPool()
    {
        // Releases first, so the pool callback receives an unbound navigator.
        RecyleVehicleNavigatorAndVehicle();
        if (RecyleHandle != null)
        {
            RecyleHandle();
        }
    }
}
