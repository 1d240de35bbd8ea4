/*
 * Tracks colliders inside a sphere trigger at the rear of the vehicle, using the same rules as the
 * front trigger. It ignores the "TrafficLightRateLimitCollider" tag, skips duplicates, forwards
 * the enter and exit events and exposes HaveObstruct. While open, a self-check about every 10
 * seconds removes entries that are destroyed, disabled or under an inactive parent. OpenTrigger
 * leaves the list as it is, while CloseTrigger empties it.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 后防撞方框
/// </summary>
public class RearBumperTrigger : MonoBehaviour
{
    /// <summary>
    /// Seconds of open time between self-checks. The timer keeps its value across close and reopen.
    /// </summary>
    private const int AUTO_CHECK_OBSTRUCT_DELAY = 10;
    //碰撞球
    public SphereCollider SphereColliders;

    public event TriggerEventHandle EnterTriggerEvent;
    public event TriggerEventHandle ExitTriggerEvent;

    //是否开启自动检测
    private bool _isOpenAtuoCheck = false;
    //自检时间
    private float _nextCheckTime = 0f;

    /// <summary>
    /// 存在障碍
    /// </summary>
    public bool HaveObstruct
    {
        get
        {
            // True while at least one collider is listed, including stale ones not yet pruned.
            return ObstructColldierList.Count > 0 ? true : false;
        }
    }
    //行列车障碍物碰撞器列表
    public List<Collider> ObstructColldierList = new List<Collider>();

    #region 开启关闭自动检测
    /// <summary>
    /// The list is not cleared here. It is emptied by CloseTrigger instead.
    /// </summary>
    public void OpenTrigger()
    {
        SphereColliders.enabled = true;
        _isOpenAtuoCheck = true;
    }

    public void CloseTrigger()
    {
        SphereColliders.enabled = false;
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

        // Time counts only while open, because Update returns earlier when closed.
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
        // Colliders with this tag never reach the list or the events.
        if (other.CompareTag("TrafficLightRateLimitCollider"))
        {
            return;
        }

        // Duplicates are skipped, so a single exit removes the collider.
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
        // Iterating backwards keeps RemoveAt from skipping the next entry.
        for (int i = ObstructColldierList.Count - 1; i >= 0; i--)
        {
            //为空移除
            if (ObstructColldierList[i] == null)
            {
                // Unity's == null also matches destroyed colliders.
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
            // Each ancestor's own activeSelf is tested up to the root, and the walk stops at the
            // first inactive one.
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
}
