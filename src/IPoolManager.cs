/// <summary>
/// 对象池管理器接口
/// </summary>
public interface IPoolManager
{
    PoolManagerType PoolManagerType { get; }
}
