/// <summary>
/// 驾驶状态
/// </summary>
public enum DriveState
{
    Free,       //自由驾驶
    Mission,    //任务中
}
