/// <summary>
/// 首次进入游戏 (本次运行新建了存档), 启动时设置; 首次进入不弹插屏
/// </summary>
public static class FirstIn
{
    public static bool IsFirstIn = false;
}
