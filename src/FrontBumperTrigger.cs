/*
 * Keeps a list of colliders inside a box trigger at the front of the vehicle, skipping those
 * tagged "TrafficLightRateLimitCollider". HaveObstruct reports that list, and the enter and exit
 * events are passed on to subscribers. OpenTrigger and CloseTrigger switch the box and a periodic
 * self-check. The self-check prunes entries that left without an exit callback because they were
 * destroyed, disabled or put under an inactive parent. The trigger can also be turned to follow
 * the steering angle or to face a navigation point. InitSet fills references and records the box's
 * baseline size and centre.
 */
using UnityEngine;
using EVP;
using System.Collections.Generic;

/// <summary>
/// 前防撞方框
/// </summary>
public class FrontBumperTrigger : MonoBehaviour
{
    /// <summary>
    /// Seconds of open time between self-checks. The timer is not reset by CloseTrigger, so elapsed
    /// time carries over into the next open period.
    /// </summary>
    private const int AUTO_CHECK_OBSTRUCT_DELAY = 10;
    //碰撞框大小系数
    private const float COLLIDER_SIZE_BY_SPEED_COFF = 2f;

    //碰撞方框
    public BoxCollider BoxCollider;
    //自检时间
    private float _nextCheckTime = 0f;

    //开启自动检测
    private bool _isOpenAtuoCheck = false;

    #region 初始状态
    //碰撞方框中心
    public float OriginalCenterOffset;
    //碰撞方框大小
    public float OriginalColliderSize;
    #endregion

    #region 外部引用
    public VehicleAi Ai;
    #endregion

    #region 配置参数
    //最大转向角度
    public float MaxSteerAngle = 35f;
    //指标碰撞框大小
    [Range(5, 10)]
    public float MaxColliderSize = 10f;
    #endregion

    #region 数据状态
    //障碍物列表
    public List<Collider> ObstructColldierList = new List<Collider>();

    /// <summary>
    /// Both events fire after the obstacle list has already been updated, and they receive the
    /// collider concerned.
    /// </summary>
    public event TriggerEventHandle EnterTriggerEvent;
    public event TriggerEventHandle ExitTriggerEvent;
    #endregion

    #region 返回状态
    /// <summary>
    /// 存在障碍
    /// </summary>
    public bool HaveObstruct
    {
        get
        {
            // True while at least one collider is listed, including stale ones not yet pruned by
            // AutoCheck.
            return ObstructColldierList.Count > 0 ? true : false;
        }
    }

    /// <summary>
    /// 是否在交叉路口
    /// </summary>
    public bool IsInCorssArea
    {
        get
        {
            // The ray has no length limit and only its first hit counts, so a collider between the
            // object and the crossing surface hides the crossing.
            Ray trafficLightRay = new Ray(transform.position, -Vector3.up);
            RaycastHit hitInfo;
            if (Physics.Raycast(trafficLightRay, out hitInfo))
            {
                if (hitInfo.transform.CompareTag("CrossArea"))
                {
                    return true;
                }
            }
            return false;
        }
    }
    #endregion

    #region 开启关闭自动检测
    public void OpenTrigger()
    {
        // The list is cleared before the box is enabled, so entries left from an earlier open
        // period do not count as obstacles.
        ObstructColldierList.Clear();

        BoxCollider.enabled = true;
        _isOpenAtuoCheck = true;
    }

    public void CloseTrigger()
    {
        BoxCollider.enabled = false;
        _isOpenAtuoCheck = false;
        ObstructColldierList.Clear();
    }
    #endregion

    #region 周期自检
    private void Update()
    {
        if (!_isOpenAtuoCheck)
        {
            return;
        }

        // The timer advances only while the trigger is open, and Update returns before this point
        // when it is closed.
        _nextCheckTime += Time.deltaTime;

        //每隔一段时间自检
        if (_nextCheckTime > AUTO_CHECK_OBSTRUCT_DELAY)
        {
            AutoCheck();
            _nextCheckTime = 0f;
        }
    }
    #endregion

    #region 触发器事件
    private void OnTriggerEnter(Collider other)
    {
        // Colliders with this tag are neither listed nor reported through the events.
        if (other.CompareTag("TrafficLightRateLimitCollider"))
        {
            return;
        }

        // Duplicates are skipped, so a single exit removes the collider completely.
        TryAddObstruct(other);

        if (EnterTriggerEvent != null)
        {
            EnterTriggerEvent(other);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("TrafficLightRateLimitCollider"))
        {
            return;
        }

        RemoveObstruct(other);

        if (ExitTriggerEvent != null)
        {
            ExitTriggerEvent(other);
        }
    }
    #endregion

    #region 碰撞方框大小
    /// <summary>
    /// Keeps the box's back face fixed and moves only the front. Example: original size 4 with
    /// centre z 3, so the box spans 1 to 5. For size 10, offSize is 6 and the centre becomes 6, so
    /// the box spans 1 to 11. A size below the original pulls the front back.
    /// </summary>
    private void SetColliderSize(float size)
    {
        //偏移大小
        float offSize = size- OriginalColliderSize;

        //碰撞区域中心线加上偏移值
        BoxCollider.center = new Vector3(BoxCollider.center.x, BoxCollider.center.y, OriginalCenterOffset + offSize * 0.5f);

        //碰撞区域大小
        BoxCollider.size = new Vector3(BoxCollider.size.x, BoxCollider.size.y, size);
    }
    #endregion

    #region 增加障碍物
    private void TryAddObstruct(Collider other)
    {
        if (ObstructColldierList.Contains(other))
        {
            return;
        }
        ObstructColldierList.Add(other);
    }
    #endregion

    #region 移除障碍物
    private void RemoveObstruct(Collider other)
    {
        ObstructColldierList.Remove(other);
    }
    #endregion

    #region 自检障碍物
    //如果GameObject失活了并没有触发OnTriggerExit方法
    //与一些方法冲突，所以需要额外检查
    private void AutoCheck()
    {
        // Iterating backwards lets RemoveAt drop entries without skipping the one that slides into
        // the freed index.
        for (int i = ObstructColldierList.Count - 1; i >= 0; i--)
        {
            //为空移除
            if (ObstructColldierList[i] == null)
            {
                // Unity's overloaded == also treats destroyed colliders as null, so they are
                // removed here.
                ObstructColldierList.RemoveAt(i);
                continue;
            }

            //碰撞关闭
            if (!ObstructColldierList[i].enabled)
            {
                ObstructColldierList.RemoveAt(i);
                continue;
            }

            //物体关闭
            if (!ObstructColldierList[i].gameObject.activeSelf)
            {
                ObstructColldierList.RemoveAt(i);
                continue;
            }

            //父级关闭
            if (CheckParentIsUnActive(ObstructColldierList[i].transform))
            {
                ObstructColldierList.RemoveAt(i);
                continue;
            }
        }
    }

    /// <summary>
    /// 检查父级不活跃
    /// </summary>
    /// <returns></returns>
    private bool CheckParentIsUnActive(Transform child)
    {
        //需要找父级是否是打开状态，父级逐层递归
        if (child.parent != null)
        {
            // activeSelf looks at each ancestor on its own, so the walk goes up to the root and
            // stops at the first inactive ancestor.
            if (!child.parent.gameObject.activeSelf)
            {
                return true;
            }
            else
            {
                return CheckParentIsUnActive(child.parent);
            }
        }

        return false;
    }
    #endregion

    #region 同步方向
    /// <summary>
    /// 同步车头旋转方向
    /// </summary>
    /// <param name="offAngle"></param>
    public void SyncTireDir(float offAngle)
    {
        //offAngle左45=》-45右45=>45
        if (offAngle < -MaxSteerAngle)
        {
            // Clamp to the steering limit, e.g. with a limit of 35, -50 becomes -35 and 50 becomes
            // 35.
            offAngle = -MaxSteerAngle;
        }

        if (offAngle > MaxSteerAngle)
        {
            offAngle = MaxSteerAngle;
        }

            // Only the local yaw is set, and local pitch and roll are reset to zero.
            transform.localEulerAngles = new Vector3(0f, offAngle, 0f);
    }

    /// <summary>
    /// 指向最近的导航点
    /// </summary>
    /// <param name="dirToNavigator"></param>
    public void SyncNavigatorDir(Vector3 dirToNavigator)
    {
        // Sets the world rotation, replacing whatever SyncTireDir set.
        transform.rotation = Quaternion.LookRotation(dirToNavigator);
    }
    #endregion

    #region 初始化组件
    [ContextMenu("初始化组件")]
    private void InitSet()
    {
        BoxCollider = transform.GetComponent<BoxCollider>();
        // The steering limit comes from the parent's VehicleController when there is one.
        // Otherwise the inspector value stays.
        VehicleController controller = transform.parent.GetComponent<VehicleController>();
        if(controller!=null)
        {
            Debug.Log("初始化VehicleController对应的最大轮胎旋转角度");
            MaxSteerAngle = controller.maxSteerAngle;
        }
        Ai = transform.parent.GetComponent<VehicleAi>();

        // SetColliderSize measures its offsets against these two baseline values, so record them
        // before any resizing.
        OriginalCenterOffset = BoxCollider.center.z;
        OriginalColliderSize = BoxCollider.size.z;
    }
    #endregion
}
