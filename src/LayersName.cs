/*
 * The project's physics and render layers (Unity's user layers start at 8).
 */

/// <summary>
/// 层级编号
/// </summary>
public static class LayersName
{
    public const int LayerDriveVehicle = 8;         //驾驶中的车辆
    public const int LayerExhibitionVehicle = 9;    //车库展示的车辆
    public const int LayerBuilding = 10;            //建筑
    public const int LayerTraffic = 11;             //交通（红绿灯、路面等）
    public const int LayerTrafficDetection = 12;    //交通检测区域
    public const int LayerTrafficSenor = 13;        //交通车的前方感应
    public const int LayerProp = 14;                //道具
    public const int LayerMission = 15;             //任务
}
