/// <summary>
/// 收集道具类型 (与收集道具配置表第1列一致)
/// </summary>
public enum CollectPropType
{
    Money = 1,
    Repair = 2,
    Time = 3,
}
