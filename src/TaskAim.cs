/// <summary>
/// 任务目标(TaskAimDialog中的一条目标提示)
/// </summary>
public class TaskAim
{
    public enum TaskAimState
    {
        Excute,//进行中
        Done,//完成
    }

    public delegate void OnStageChangeEventHandle(TaskAimState state);
    public event OnStageChangeEventHandle OnStageChangeEvent;

    public delegate void OnAimDoneEventHandle();
    public event OnAimDoneEventHandle OnAimDoneEvent;

    //目标描述
    public string TaskAnimDes;

    /// <summary>
    /// Set to Excute in the constructor; TaskAimDone is the only place that changes it, and only to
    /// Done.
    /// </summary>
    private TaskAimState _curAimState;
    public TaskAimState CurAimState
    {
        get { return _curAimState; }
    }

    public TaskAim(string des)
    {
        TaskAnimDes = des;
        _curAimState = TaskAimState.Excute;
    }

    /// <summary>
    /// 目标完成
    /// </summary>
    public void TaskAimDone()
    {
        // Repeated calls return here, so each event fires at most once per aim.
        if (_curAimState == TaskAimState.Done)
        {
            return;
        }
        _curAimState = TaskAimState.Done;
        // State change listeners run before done listeners.
        if (OnStageChangeEvent != null)
        {
            OnStageChangeEvent(_curAimState);
        }
        if (OnAimDoneEvent != null)
        {
            OnAimDoneEvent();
        }
    }
}
