/// <summary>
/// 新手引导步骤
/// </summary>
public enum GuideStage
{
    /// <summary>
    /// GuideManager acts on only GuideOpenMainmenu, GuideOpenEnterTask and GuideSelectGearToD.
    /// </summary>
    GuideOpenMainmenu,
    GuideOpenEnterTask,
    GuideBeltUp,
    GuideSelectGearToD,
    GuideMiniGame,
    GuideBackHospital,
    GuideGoGarage,
    GuideInGarage,
    GuideBackToFree,
}
