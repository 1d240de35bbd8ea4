/// <summary>
/// 小地图图标类型 (与地图图标配置表第3列一致)
/// </summary>
public enum MapIconType
{
    Vehicle = 0,    //玩家车辆
    Hospital = 1,   //医院
    Patient = 2,    //病人
    Shipment = 3,   //物流站
    Money = 4,      //金币
    Repair = 5,     //维修
    Time = 6,       //加时
}
