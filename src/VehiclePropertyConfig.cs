/*
 * The driving tuning of one vehicle at its Power and Control upgrade levels, read from its vehicle
 * table row. VehicleController.SetVehicleProperty applies it to the car model;
 * SetVehicleBreakDownProperty applies it with the break-down penalty on top.
 */

/// <summary>
/// 车辆属性配置
/// </summary>
public class VehiclePropertyConfig
{
    /// <summary>
    /// 动力系数：加速度与最高车速的倍数，1为出厂
    /// </summary>
    public float PowerCoef;
    /// <summary>
    /// 操控系数：转向角、抓地力与刹车的倍数，1为出厂
    /// </summary>
    public float ControlCoef;

    public VehiclePropertyConfig(VehicleContent vehicleContent, int powerLv, int controlLv)
    {
        PowerCoef = vehicleContent.GetTotalPowerCoef(powerLv);
        ControlCoef = vehicleContent.GetTotalControlCoef(controlLv);
    }
}
