/*
 * Keeps the task aims created for the current task: each aim is built from a literal or
 * language-table description, recorded in a list and handed to TaskAimDialog to show.
 * ClearAllTaskAim empties the list and the dialog's items together.
 */
using System.Collections.Generic;

/// <summary>
/// 任务目标管理: 创建目标并交给TaskAimDialog显示
/// </summary>
public class TaskAimManager : BaseSinglton<TaskAimManager>
{
    private List<TaskAim> _listTaskAim = new List<TaskAim>();

    public TaskAim CreateTaskAim(int tipsLangId)
    {
        return CreateTaskAim(LanguageManager.Instance.GetValue(tipsLangId));
    }

    public TaskAim CreateTaskAim(string des)
    {
        TaskAim taskAim = new TaskAim(des);
        _listTaskAim.Add(taskAim);
        BaseDialog<TaskAimDialog>.Instance.PaddingTaskAim(taskAim);
        return taskAim;
    }

    public bool HaveTaskAim(TaskAim taskAim)
    {
        // Reference lookup, so it is false for any aim created before the last ClearAllTaskAim.
        return _listTaskAim.Contains(taskAim);
    }

    public void ClearAllTaskAim()
    {
        _listTaskAim.Clear();
        BaseDialog<TaskAimDialog>.Instance.ClearAllTaskAimItem();
    }
}
