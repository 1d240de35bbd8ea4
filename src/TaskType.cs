/// <summary>
/// 关卡类型
/// </summary>
public enum TaskType
{
    Normal,             //普通关卡
    Endless,            //无尽关卡
    General = Normal,   //关卡地图(TaskDialog)里的普通关卡
}
