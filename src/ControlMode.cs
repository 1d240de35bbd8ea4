/// <summary>
/// 操控模式
/// </summary>
public enum ControlMode
{
    EmulationSteer, //方向盘
    LineSteer,      //滑条
    ButtonSteer,    //按键
    GravitySensor,  //重力感应
}
