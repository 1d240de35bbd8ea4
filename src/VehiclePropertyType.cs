/// <summary>
/// 载具可升级属性
/// </summary>
public enum VehiclePropertyType
{
    Power,      //动力
    Control,    //操控
    Durable,    //耐久
}
