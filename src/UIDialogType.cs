/*
 * One value per panel; UIContent.Init pairs each with its prefab path and singleton.
 */

/// <summary>
/// 面板类型
/// </summary>
public enum UIDialogType
{
    /// <summary>
    /// Members take implicit values counting up from 0 (Curtain 0, Control 1, and so on), so
    /// inserting a member shifts the number of every member after it.
    /// </summary>
    Curtain,
    Control,
    Setting,
    AboutUs,
    Redeem,
    EndlessPickPatientSettle,
    NormalPickPatientSettle,
    Evaluation,
    NormalPickPatientFailed,
    GetBonus,
    EndlessPickPatientTaskInfo,
    NormalPickPatientTaskInfo,
    Warn,
    Start,
    MainMenu,
    ChooseVehicle,
    Task,
    LoadingRes,
    NormalPickPatientMissionInfo,
    EndlessPickPatientMissionInfo,
    NormalPickPatientPause,
    EndlessPickPatientPause,
    /// <summary>
    /// Value TaskAim is 22, by that count from Curtain.
    /// </summary>
    TaskAim,
    Shipment,
    MakeSure,
    UpgradeMakeSure,
    NoMoneyTips,
    RepairTips,
    Plot,
    Guide,
    Recharge,
    GuideExplain,
    Inform,
    GobalMap,
    ADAnim,
    NormalExtraTime,
    NormalRecommend,
    SignInDialog,
    RoatTable,
    GuideControlMode,
    GuideInfo,
    Offline,
    RandomAward,
}
