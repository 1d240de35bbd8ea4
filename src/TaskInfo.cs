/*
 * Saved progress for one level. The counters are serialized, while the level's table row is held
 * in a non-serialized field and looked up again by TaskId when it is first needed. The entered,
 * finished, award-left and endless-or-normal flags are all derived from these counters and that
 * row.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 关卡存档
/// </summary>
[Serializable]
public class TaskInfo
{
    public int TaskId;
    public bool IsUnlock;
    public int EnterCount;      //进入次数
    public int FinishCount;     //完成次数
    public int DayFinishCount;  //今日完成次数
    public int Record;          //最好记录

    //配置 按Id查找 不存档
    [NonSerialized]
    private TaskContent _content;

    public TaskInfo(TaskContent content)
    {
        TaskId = content.Id;
        _content = content;
    }

    public TaskContent Content
    {
        get
        {
            if (_content == null)
            {
                // _content is not part of the save data, so a restored object starts without it
                // and fetches the row here once by TaskId.
                _content = UtilsTools.FindTaskContent(TaskId);
            }
            return _content;
        }
    }

    /// <summary>
    /// 关卡类型 由任务的玩法决定
    /// </summary>
    public TaskType TaskType =>
        UtilsTools.FindMissionContent(Content.MissionId).MissionType == MissionType.EndlessPickPatientMission
            ? TaskType.Endless
            : TaskType.Normal;

    public bool HaveEnter => EnterCount > 0;

    public bool HaveFinish => FinishCount > 0;

    /// <summary>
    /// 今日还有奖励
    /// </summary>
    public bool HaveAward => !Content.HaveAwardTriesLimit || DayFinishCount < Content.DayAwardTriesValue;

    public void ResetDayFinishTimes()
    {
        DayFinishCount = 0;
    }

    /// <summary>
    /// 关卡排序 按Id
    /// </summary>
    public class ProrityWeightCompare : IComparer<TaskInfo>
    {
        public int Compare(TaskInfo x, TaskInfo y)
        {
            // Ascending by TaskId, so 12 sorts before 30.
            return x.TaskId.CompareTo(y.TaskId);
        }
    }
}
