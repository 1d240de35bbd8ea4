/// <summary>
/// 声音类型 (与声音配置表第3列一致)
/// </summary>
public enum SoundType
{
    Music = 1,  //音乐
    Sound = 2,  //音效
}
