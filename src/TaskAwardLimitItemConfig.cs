/*
 * Plain data for one limit arc: a start angle, a range in degrees and a highlight flag, read by
 * TaskAwardLimitItem.SetCom.
 */
using UnityEngine;

/// <summary>
/// 领取任务奖励限制的数据类型
/// </summary>
public class TaskAwardLimitItemConfig
{
    public float StartAngle;
    public float AngleRange;
    public bool IsTwinkle;

    public TaskAwardLimitItemConfig(float startAngle, float angleRange, bool isTwinkle)
    {
        StartAngle = startAngle;
        AngleRange = angleRange;
        IsTwinkle = isTwinkle;
    }
}
