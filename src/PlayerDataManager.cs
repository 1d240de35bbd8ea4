/*
 * A lazily created singleton over PlayerPrefs that tracks the daily sign-in. It stores whether
 * today is signed, the day number in the cycle and the date the last reward was claimed. Each
 * write saves PlayerPrefs at once.
 */
using System;
using UnityEngine;

/// <summary>
/// 玩家每日签到数据 (PlayerPrefs)
/// </summary>
public class PlayerDataManager
{
    private const string KEY_SIGNED = "Signed";     //SignInDialog也直接读取
    private const string KEY_SIGN_NUM = "SignNum";
    private const string KEY_LAST_DAY_AWARD_DATE = "LastDayAwardRecordDate";

    private static PlayerDataManager _instance;

    public static PlayerDataManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new PlayerDataManager();
            }
            return _instance;
        }
    }

    /// <summary>
    /// 今日是否已签到
    /// </summary>
    public bool IsSigned => PlayerPrefs.GetInt(KEY_SIGNED, 0) == 1;

    /// <summary>
    /// 当前签到第几天 1~7
    /// </summary>
    public int SignNum => PlayerPrefs.GetInt(KEY_SIGN_NUM, 1);

    public void SignedSucess()
    {
        PlayerPrefs.SetInt(KEY_SIGNED, 1);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 记录领取签到奖励的日期
    /// </summary>
    public void SetLastDayAwardRecordDate()
    {
        // Stored in local time as a "yyyy-MM-dd" string.
        PlayerPrefs.SetString(KEY_LAST_DAY_AWARD_DATE, DateTime.Now.ToString("yyyy-MM-dd"));
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 新的一天刷新签到进度: 昨天签了进入下一天, 7天后重新开始
    /// </summary>
    public void ReflashSignProcess()
    {
        if (IsSigned)
        {
            // With a cycle of 7, signing on day 7 gives 7 % 7 + 1 = 1 and day 3 gives 4. An
            // unsigned day keeps its number.
            PlayerPrefs.SetInt(KEY_SIGN_NUM, SignNum % DayItem.SIGN_PROCESS_COUNT + 1);
        }
        // Today's flag is reset whether or not the previous day was signed.
        PlayerPrefs.SetInt(KEY_SIGNED, 0);
        PlayerPrefs.Save();
    }
}
