/// <summary>
/// 交通车辆AI状态
/// </summary>
public enum VehicleAiState
{
    None,
    Move,                   //跟随导航行驶
    Waiting,                //等红灯
    Broken,                 //撞坏
    AwaryFromNavigation,    //被撞离导航
}
