/// <summary>
/// 任务玩法类型 (与任务配置表一致)
/// </summary>
public enum MissionType
{
    None = 0,
    NormalPickPatientMission = 1,   //限时接送病人
    EndlessPickPatientMission = 2,  //无尽接送病人
}
