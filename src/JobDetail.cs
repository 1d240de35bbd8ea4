/// <summary>
/// 任务包含的一项工作
/// </summary>
public class JobDetail
{
    public JobType JobType;
    public int JobId;
}
