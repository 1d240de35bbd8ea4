/*
 * Holds game-wide constants and mutable static flags. These cover the energy cap, the test, no-ads
 * and mini-game switches, the startup login times and the offline award flag. It also gives guide
 * progress read through PlayerPrefsTools and fixed world positions for the hospital shipment
 * point, its camera and the guide pickups.
 */
using System;
using UnityEngine;

/// <summary>
/// 全局常量与开关
/// </summary>
public static class GameConfig
{
    /// <summary>
    /// 升级引导进度
    /// </summary>
    public enum GuideUpgradeState
    {
        None,       //不在引导中
        Power,
        Control,
        Durable,
        Finish,
    }

    public const int MAX_ENERGY = 5;    //体力上限

    public static bool TEST_MODE = false;
    public static bool HasBuyNoAds = false;
    public static bool IsNeedMiniGame = true;   //装货小游戏

    //本次运行是否已弹出签到
    public static bool IsFirstSignIn = false;
    //离线奖励 (启动时设置)
    public static bool IsNeedOfflineAwardShow = false;
    /// <summary>
    /// Both times default to when the class is first used; FirstInStartIn overwrites them at
    /// startup.
    /// </summary>
    public static DateTime LoginTime = DateTime.Now;
    public static DateTime LastLoginTime = DateTime.Now;

    public static bool IsCompleteGuide => PlayerPrefsTools.IsCompleteGuide;
    public static bool IsCompleteMissionGuide => PlayerPrefsTools.IsCompleteMissionGuide;
    /// <summary>
    /// True only when both the step guide and the mission guide are done.
    /// </summary>
    public static bool IsCompleteAllGuide => IsCompleteGuide && IsCompleteMissionGuide;
    public static GuideUpgradeState IsCompleteUpgradeGuide => PlayerPrefsTools.IsCompleteUpgradeGuide;

    //医院 (送病人回来与装货的地方)
    public static readonly Vector3 TRUCK_SHIPMENT_POS = new Vector3(-309.9f, 0.132f, 463.22f);
    public static readonly Vector3 SHIPMENT_CAMERA_ORIGINAL_POS = new Vector3(-300f, 9f, 451f);
    public static readonly Vector3 SHIPMENT_CAMERA_ORIGINAL_ANGLES = new Vector3(35f, -40f, 0f);

    //新手引导中的金币与维修道具
    public static readonly Vector3 Collect_Money_Init_Pos = new Vector3(-300f, 0.6f, 480f);
    public static readonly Vector3 Collect_Repair_Init_Pos = new Vector3(-290f, 0.6f, 495f);
}
