/// <summary>
/// 引导事件
/// </summary>
public delegate void GuideEventHandle();
