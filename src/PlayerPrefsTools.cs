/*
 * A static wrapper over PlayerPrefs for guide progress, the sound switch, traffic flow, the
 * interstitial flag, per-button daily video counts, the daily extra time and recommend counts, and
 * the saved energy countdown. Every setter saves PlayerPrefs immediately. Counters store what is
 * left: the daily reset methods write the maximum, and the use methods decrement without going
 * below zero. Reads fall back to defaults for absent keys, so fresh data starts with full counts.
 */
using System;
using UnityEngine;

/// <summary>
/// 本地设置与每日次数 (PlayerPrefs)
/// </summary>
public static class PlayerPrefsTools
{
    private const string KEY_COMPLETE_GUIDE = "IsCompleteGuide";
    private const string KEY_COMPLETE_MISSION_GUIDE = "IsCompleteMissionGuide";
    private const string KEY_UPGRADE_GUIDE = "UpgradeGuideState";
    private const string KEY_SOUND_SWITCH = "SoundSwitch";
    private const string KEY_TRAFFIC_FLOW = "TrafficFlow";
    private const string KEY_SHOW_INTERSTITIAL = "IsShowInterstitial";
    /// <summary>
    /// This is a prefix: the enum name of the button type is appended, so each LimitButtonType has
    /// its own counter.
    /// </summary>
    private const string KEY_VIDEO_TIMES = "VideoTimes_";
    private const string KEY_EXTRA_TIME = "ExtraTimeCount";
    private const string KEY_RECOMMEND = "RecommendCount";
    private const string KEY_ENERGY_COUNT_DOWN = "EnergyCountDownTime";

    //每日视频次数
    private const int MAX_VIDEO_TIMES = 5;
    private const int MAX_SIGN_IN_VIDEO_TIMES = 1;
    //每日额外时间、推荐弹窗次数
    private const int MAX_EXTRA_TIME = 3;
    private const int MAX_RECOMMEND = 3;

    public static event Action ChangeSoundSwitchEvent;
    public static event Action ChangeMusicSwitchEvent;

    #region 新手引导

    public static bool IsCompleteGuide => PlayerPrefs.GetInt(KEY_COMPLETE_GUIDE, 0) == 1;

    public static void SetIsCompleteGuide(bool isComplete)
    {
        PlayerPrefs.SetInt(KEY_COMPLETE_GUIDE, isComplete ? 1 : 0);
        PlayerPrefs.Save();
    }

    public static bool IsCompleteMissionGuide => PlayerPrefs.GetInt(KEY_COMPLETE_MISSION_GUIDE, 0) == 1;

    public static void SetIsCompleteMissionGuide(bool isComplete)
    {
        PlayerPrefs.SetInt(KEY_COMPLETE_MISSION_GUIDE, isComplete ? 1 : 0);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 升级引导进度 None为不在引导中
    /// </summary>
    public static GameConfig.GuideUpgradeState IsCompleteUpgradeGuide =>
        (GameConfig.GuideUpgradeState)PlayerPrefs.GetInt(KEY_UPGRADE_GUIDE, (int)GameConfig.GuideUpgradeState.None);

    public static void SetIsCompleteUpgradeGuide(GameConfig.GuideUpgradeState state)
    {
        PlayerPrefs.SetInt(KEY_UPGRADE_GUIDE, (int)state);
        PlayerPrefs.Save();
    }

    #endregion

    #region 声音 车流量 插屏

    /// <summary>
    /// Sound defaults to on when the key was never written.
    /// </summary>
    public static bool SoundSwitchIsOn => PlayerPrefs.GetInt(KEY_SOUND_SWITCH, 1) == 1;

    // 设置里只有一个声音开关, 音乐跟随它
    public static bool MusicSwitchIsOn => SoundSwitchIsOn;

    /// <summary>
    /// Both events fire, since music follows the sound switch.
    /// </summary>
    public static void SetSoundSwitch(bool isOn)
    {
        PlayerPrefs.SetInt(KEY_SOUND_SWITCH, isOn ? 1 : 0);
        PlayerPrefs.Save();
        ChangeSoundSwitchEvent?.Invoke();
        ChangeMusicSwitchEvent?.Invoke();
    }

    /// <summary>
    /// 车流量 0~1
    /// </summary>
    public static float TrafficFlow => PlayerPrefs.GetFloat(KEY_TRAFFIC_FLOW, 0.5f);

    public static void SetTrafficFlow(float value)
    {
        PlayerPrefs.SetFloat(KEY_TRAFFIC_FLOW, value);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 今日是否已显示插屏
    /// </summary>
    public static bool IsShowInterstitial => PlayerPrefs.GetInt(KEY_SHOW_INTERSTITIAL, 0) == 1;

    public static void SetIsShowShowInterstitial(bool isShow)
    {
        PlayerPrefs.SetInt(KEY_SHOW_INTERSTITIAL, isShow ? 1 : 0);
        PlayerPrefs.Save();
    }

    #endregion

    #region 每日视频次数

    /// <summary>
    /// Daily maximum per button type: SignIn 1; ExtraTime, NoLimit and None 0; every other type 5.
    /// </summary>
    private static int GetMaxVideoTimes(LimitButton.LimitButtonType type)
    {
        switch (type)
        {
            case LimitButton.LimitButtonType.SignIn:
                return MAX_SIGN_IN_VIDEO_TIMES;
            case LimitButton.LimitButtonType.ExtraTime:
            case LimitButton.LimitButtonType.NoLimit:
            case LimitButton.LimitButtonType.None:
                // With a maximum of 0 the stored count is 0 too, so UseVideoTimes returns false
                // for these types.
                return 0;   //不计次数
            default:
                return MAX_VIDEO_TIMES;
        }
    }

    /// <summary>
    /// 重置每日视频次数
    /// </summary>
    public static void SetVideoTimes()
    {
        // Walks every enum value and writes its maximum, overwriting whatever was left.
        foreach (LimitButton.LimitButtonType type in Enum.GetValues(typeof(LimitButton.LimitButtonType)))
        {
            PlayerPrefs.SetInt(KEY_VIDEO_TIMES + type, GetMaxVideoTimes(type));
        }
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 使用视频次数 没有剩余返回false
    /// </summary>
    /// <param name="count">剩余次数</param>
    /// <param name="isUse">false只查询</param>
    public static bool UseVideoTimes(LimitButton.LimitButtonType type, ref int count, bool isUse = true)
    {
        // An absent key counts as a full day's maximum, so counting works even before the first
        // reset.
        int times = PlayerPrefs.GetInt(KEY_VIDEO_TIMES + type, GetMaxVideoTimes(type));
        if (times <= 0)
        {
            count = 0;
            return false;
        }
        // With 5 left, a use stores 4 and returns true with count 4; a query returns true with
        // count 5 and stores nothing.
        if (isUse)
        {
            times--;
            PlayerPrefs.SetInt(KEY_VIDEO_TIMES + type, times);
            PlayerPrefs.Save();
        }
        count = times;
        return true;
    }

    public static bool HaveVideoTime(LimitButton.LimitButtonType type)
    {
        int count = 0;
        return UseVideoTimes(type, ref count, false);
    }

    #endregion

    #region 额外时间 推荐

    /// <summary>
    /// 重置每日额外时间与推荐次数
    /// </summary>
    public static void SetMaxExtraTimeAndRecommend()
    {
        PlayerPrefs.SetInt(KEY_EXTRA_TIME, MAX_EXTRA_TIME);
        PlayerPrefs.SetInt(KEY_RECOMMEND, MAX_RECOMMEND);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 关闭弹窗 用掉一次
    /// </summary>
    /// <param name="isRecommend">true推荐 false额外时间</param>
    public static void SetExtraTimeAndRecommend(bool isRecommend)
    {
        // One key per dialog kind; the count stops at zero and is never stored negative.
        string key = isRecommend ? KEY_RECOMMEND : KEY_EXTRA_TIME;
        int count = PlayerPrefs.GetInt(key, isRecommend ? MAX_RECOMMEND : MAX_EXTRA_TIME);
        if (count > 0)
        {
            PlayerPrefs.SetInt(key, count - 1);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// The defaults match the reset values, so fresh data reads 3 for both counts.
    /// </summary>
    public static int ExtraTimeCount => PlayerPrefs.GetInt(KEY_EXTRA_TIME, MAX_EXTRA_TIME);

    public static int RecommendCount => PlayerPrefs.GetInt(KEY_RECOMMEND, MAX_RECOMMEND);

    #endregion

    #region 体力倒计时

    public static int SaveEnergyCountDownTime
    {
        set
        {
            PlayerPrefs.SetInt(KEY_ENERGY_COUNT_DOWN, value);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Returns 600 when the countdown was never saved.
    /// </summary>
    public static int GetEnergyCountDownTime => PlayerPrefs.GetInt(KEY_ENERGY_COUNT_DOWN, 600);

    #endregion
}
