/// <summary>
/// 个人输入轴定义
/// 对应项目设置中的InputManager
/// </summary>
public class InputAxes
{
    /// <summary>
    /// Each value must match an axis name in Unity's Input Manager, or Input.GetAxis calls that use
    /// it throw.
    /// </summary>
    public static string Horizontal = "Horizontal";
    public static string Vertical = "Vertical";
    public static string LRT = "LRT";
    public static string Bake = "Bake";
    public static string HandBake = "HandBake";
    public static string Throttle = "Throttle";
    public static string UpGear = "UpGear";
    public static string DownGear = "DownGear";
}
