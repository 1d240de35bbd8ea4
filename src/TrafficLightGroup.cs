/*
 * A serializable set of signal heads that turn red or green together, with ThroughTime as the
 * group's green duration in seconds, limited to 10–60 in the inspector. Each method forwards the
 * same call to every light in the list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 红绿灯子系统（红绿灯组系统）
/// </summary>
[Serializable]
public class TrafficLightGroup
{
	//属性设置
    #region 属性设置
    [Header("配置设置")]
    [Range(10,60)]
    [Tooltip("通行时间（绿灯时间/s）")]
    public int ThroughTime;//通行时间

	#endregion
	// 成员变量
    #region 成员变量
    /// <summary>
    /// 红绿灯集合
    /// </summary>
    public List<TrafficLight> TrafficLights=new List<TrafficLight>();
	#endregion
	//构造
    #region 构造
    public TrafficLightGroup()
    {
        // Groups start with a 30-second green phase unless changed in the inspector.
        ThroughTime = 30;
    }
    #endregion
    //构建
    #region 构建
    /// <summary>
    /// 部署
    /// </summary>
    public void Deploy()
    {
        for (int i = 0; i < TrafficLights.Count; i++)
        {
            TrafficLights[i].Deploy();
        }
    }
    /// <summary>
    /// 切换到绿灯
    /// </summary>
    public void SwitchToGreenLight()
    {
        for (int i = 0; i < TrafficLights.Count; i++)
        {
            TrafficLights[i].SwitchToGreenLight();
        }
    }
    /// <summary>
    /// 切换到红灯
    /// </summary>
    public void SwitchToRedLight()
    {
        for (int i = 0; i < TrafficLights.Count; i++)
        {
            TrafficLights[i].SwitchToRedLight();
        }
    }
    #endregion
}
