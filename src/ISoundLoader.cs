/// <summary>
/// 声音加载器接口
/// </summary>
public interface ISoundLoader
{
    void OrderSound(int id);
    /// <summary>
    /// A caller that leaves out delay passes 0f through this default.
    /// </summary>
    void Play(int id, float delay = 0f);
    void Stop(int id);
}
