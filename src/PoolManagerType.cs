/// <summary>
/// 对象池管理器类型
/// </summary>
public enum PoolManagerType
{
    Prop = 1,
    TaskPart = 2,
    Traffic = 3,
    Test = 4,
}
