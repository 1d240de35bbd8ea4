/// <summary>
/// 关卡地图节点连线方向
/// </summary>
public enum TaskItemComponetLinkType
{
    Up,
    Down,
}
