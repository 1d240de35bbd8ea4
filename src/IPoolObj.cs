/// <summary>
/// 池对象接口
/// </summary>
public interface IPoolObj
{
    void Reset();
    void Recyle();
    void CallPoolRecyle();
    void Dispose();
}
