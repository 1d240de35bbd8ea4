/// <summary>
/// 交通车辆类型 (对应预制体 Traffic/VehcileTraffic_N)
/// </summary>
public enum TrafficVehicleType
{
    Car0, Car1, Car2, Car3, Car4, Car5, Car6, Car7, Car8, Car9, Car10, Car11, Car12,
}
