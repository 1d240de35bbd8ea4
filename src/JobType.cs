/// <summary>
/// 工作类型 (与配置表一致)
/// </summary>
public enum JobType
{
    DeliverSystem = 1,      //普通接送病人
    EndlessPickPatient = 2, //无尽接送病人
}
