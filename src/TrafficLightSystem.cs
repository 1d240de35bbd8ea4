/*
 * Cycles green among an intersection's light groups. Start deploys every group red, then turns
 * group 0 green. Update accumulates time, and once it exceeds the active group's ThroughTime,
 * turns that group red and schedules, after SWITCH_OVER_DELAY through TimerManager, the next group
 * (wrapping) to go green while all others are set red. Editor menu actions build the groups from
 * child objects.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 基础红绿灯系统
/// （针对十字或交错路口的信号灯控制，通常路口针对不同方向具有多个组成部分的红绿灯系统）
/// </summary>
public class TrafficLightSystem : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// All-red gap between one group turning red and the next turning green.
    /// </summary>
    private const int SWITCH_OVER_DELAY = 2;//转换时间
    // 子红绿灯系统（数组）
    #region
    /// <summary>
    /// 红绿灯子系统控制器
    /// </summary>
    public TrafficLightGroup[] TrafficLightsGroups;
    #endregion
    /// <summary>
    /// 下一次间隔时间
    /// </summary>
    public float NextSwitchOverTime = 0;
    /// <summary>
    /// 当前激活的红绿灯索引
    /// </summary>
    public int CurActiveTrafficLightIndex = 0;
    /// <summary>
    /// 关闭或开启通过计时判断
    /// </summary>
    private bool _isOpenThroughTimeCheck = false;
    /// <summary>
    /// 当前通过时间
    /// </summary>
    private float _curThroughTime=0;
    //红绿灯管理
    #region
    /// <summary>
    /// 红绿灯数量（红绿灯总组件数量）
    /// </summary>
    public int TrafficLightCount
    {
        get
        {
            return TrafficLightsGroups.Length;
        }
    }
    // 构建
    void Start()
    {
        Init();
    }
    // 通过计时
    /// <summary>
    /// 当前通行时间
    /// </summary>
    private void Update()
    {
        if (_isOpenThroughTimeCheck)
        {
            _curThroughTime += Time.deltaTime;
            // SwitchCurTrafficLightToRed turns the check off, so the switch fires once per phase;
            // e.g. with ThroughTime 30 it fires on the first frame past 30 s.
            if (_curThroughTime > NextSwitchOverTime)
            {
               SwitchCurTrafficLightToRed();
                // The next green is delayed by SWITCH_OVER_DELAY, leaving every group red in
                // between.
                TimerManager.Instance.AddDelayInvoke(SWITCH_OVER_DELAY, SwitchOnNextLight);
            }
        }
    }
    // 切换下一个绿灯（引用）
    /// <summary>
    /// 切换下一个绿灯
    /// </summary>
    void SwitchOnNextLight()
    {
        int nextIndex = CurActiveTrafficLightIndex + 1;
        // Wraps around: with 3 groups, index 2 is followed by 0.
        nextIndex %= TrafficLightCount;
        SwitchTrafficLightToGreen(nextIndex);

    }
    // 切换红绿灯（子）
    /// <summary>
    /// 具体切换的逻辑
    /// </summary>
    /// <param name="index"></param>
    private void SwitchTrafficLightToGreen(int index)
    {
        // An out-of-range index changes nothing and leaves the timer as it was.
        if (index < TrafficLightCount)
        {
            TrafficLightsGroups[index].SwitchToGreenLight();
            // Each group's own ThroughTime sets how long this phase lasts.
            NextSwitchOverTime = TrafficLightsGroups[index].ThroughTime;
            ResetThroughCheckTime();
            CurActiveTrafficLightIndex = index;
            // Every other group is forced red so only one group is green at a time.
            for (int i = 0; i < TrafficLightsGroups.Length; i++)
            {
                if (i != index)
                {
                    TrafficLightsGroups[i].SwitchToRedLight();
                }
            }
            // Timing starts only after the new phase is fully set up.
            OpenThroughTimeCheck();
        }
    }
    // 切换红绿灯（当前）
    /// <summary>
    /// 将当前绿灯切换回红灯
    /// </summary>
    private void SwitchCurTrafficLightToRed()
    {
        TrafficLightsGroups[CurActiveTrafficLightIndex].SwitchToRedLight();
        CloseThroughTimeCheck();
    }
    // 启动当前红绿灯通过时间
    /// <summary>
    /// 启动定时器
    /// </summary>
    private void OpenThroughTimeCheck()
    {
        _isOpenThroughTimeCheck = true;
    }
    // 关闭当前红绿灯时间计算
    /// <summary>
    /// 关闭定时器
    /// </summary>
    private void CloseThroughTimeCheck()
    {
        _isOpenThroughTimeCheck = false;
    }
    //重置时间
    /// <summary>
    /// 重置时间
    /// </summary>
    private void ResetThroughCheckTime()
    {
        _curThroughTime = 0;
    }
    #endregion

    // 初始化
    #region
    ///<summary>
    ///初始化
    /// </summary>
    private void Init()
    {
        for (int i = 0; i < TrafficLightsGroups.Length; i++)
        {
            TrafficLightsGroups[i].Deploy();
        }
        // With no groups, nothing turns green and the timer never starts.
        if (TrafficLightCount>0)
        {
            SwitchTrafficLightToGreen(0);
        }
    }
    #endregion

    #region 工具
    [ContextMenu("初始化设置")]
    void InitSet()
    {
        // One group per direct child, each holding every TrafficLight beneath that child.
        TrafficLightsGroups = new TrafficLightGroup[this.transform.childCount];
        for (int i = 0; i < TrafficLightsGroups.Length; i++)
        {
            TrafficLightsGroups[i] = new TrafficLightGroup();
            TrafficLightsGroups[i].TrafficLights.AddRange(this.transform.GetChild(i).GetComponentsInChildren<TrafficLight>());
        }
    }

    [ContextMenu("创建十字路口红绿灯")]
    void InitSetCrossX()
    {
        // Four groups from children named TrafficGroup0 to TrafficGroup3; a missing name makes
        // Find return null and the call fail.
        TrafficLightsGroups = new TrafficLightGroup[4];
        for (int i = 0; i < TrafficLightsGroups.Length; i++)
        {
            TrafficLightsGroups[i] = new TrafficLightGroup();
            TrafficLightsGroups[i].TrafficLights.AddRange(this.transform.Find("TrafficGroup"+i).GetComponentsInChildren<TrafficLight>());
        }
    }
    [ContextMenu("创建T字路口红绿灯")]
    void InitSetCrossT()
    {
        // Three groups from children TrafficGroup0 to TrafficGroup2 for a T junction.
        TrafficLightsGroups = new TrafficLightGroup[3];
        for (int i = 0; i < TrafficLightsGroups.Length; i++)
        {
            TrafficLightsGroups[i] = new TrafficLightGroup();
            TrafficLightsGroups[i].TrafficLights.AddRange(this.transform.Find("TrafficGroup" + i).GetComponentsInChildren<TrafficLight>());
        }
    }

    #endregion
}
