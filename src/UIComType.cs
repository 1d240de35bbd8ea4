/*
 * One value per pooled widget; UIContent.Init pairs each with its prefab path.
 */

/// <summary>
/// UI组件类型
/// </summary>
public enum UIComType
{
    LevelLattic,
    TaskNormalItem,
    TaskEndlessItem,
    NormalPickPatientProcessItem,
    TaskAimItem,
    TaskAwardLimitItem,
    GuideClickItem,
    GuideSlideToGearD,
    RechargeItem,
    MessageItem,
    MapIconItem,
    CargoShowItem,
    TopMenu,
}
