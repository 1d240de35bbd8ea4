/*
 * Runs a ten-minute energy recovery countdown and keeps it in step with the state saved in
 * SaveDataManager. On start and on each return to the foreground, RecoverEnergyTime measures the
 * time since the saved energy timestamp, credits whole ten-minute blocks as energy and shortens
 * the countdown by the leftover seconds. Update saves the timestamp and countdown about every five
 * seconds and, while isCounting is set, ticks the countdown once a second and raises
 * onCountChange. The countdown values are static, so every instance and listener share one timer.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class EnergyConfig : MonoBehaviour
{
    //能量倒计时
    private string EnergyCountDown;

    /// <summary>
    /// 当上一次能量数值最大时，记录的时间
    /// </summary>
    public static DateTime EnergyRecordTime;

    /// <summary>
    /// 当前刷新能量分钟
    /// </summary>
    public static int EnergyMinute;

    /// <summary>
    /// 当前刷新能量秒数
    /// </summary>
    public static int EnergySecond;

    /// <summary>
    /// 当前刷新能量总秒数
    /// </summary>
    public static int EnergyTotalSecond;

    /// <summary>
    /// 间隔时间
    /// </summary>
    private float IntervalTime;

    /// <summary>
    /// 倒计时间隔时间
    /// </summary>
    private float IntervalCountTime;

    /// <summary>
    /// 能量是否倒计时中
    /// </summary>
    public static bool isCounting;

    /// <summary>
    /// 应用是否处于前台
    /// </summary>
    public bool isFocus = true;

    /// <summary>
    /// 记录能量倒计时变化 回调处理
    /// </summary>
    public static OnCountChangeHandle onCountChange;
    public delegate void OnCountChangeHandle();

    void Start()
    {
        RecoverEnergyTime();
    }

    /// <summary>
    /// 计时器
    /// </summary>
    private void RecoverEnergyTime()
    {
        // Also called on each resume, so the handler is taken off first and stays added once.
        TimerManager.Instance.AppFocusDelegateEvent -= OnAppFocus;
        TimerManager.Instance.AppFocusDelegateEvent += OnAppFocus;
        EnergyRecordTime = DateTime.Now;
        IntervalTime = 0;
        IntervalCountTime = 0;

        // Offline time is the gap between now and the energy timestamp last saved by the save
        // manager.
        var val = EnergyRecordTime - SaveDataManager.Instance.EnergyTime;
        double seond = val.TotalSeconds;

        // The saved countdown is loaded and counting starts only while energy is below
        // GameConfig.MAX_ENERGY; at full energy EnergyTotalSecond keeps its current value.
        if(SaveDataManager.Instance.Energy < GameConfig.MAX_ENERGY)
        {
            EnergyCountDownInit();
        }

        //一共有几个10分钟
        int WholeIntervalTime = (int)seond / 600;
        //10分钟内的秒钟
        int RemainTime = (int)seond % 600;
        // Gaps of ten seconds or less are ignored. For example, 1500 seconds away gives 1500 / 600
        // = 2 energy added and 1500 % 600 = 300 seconds taken off the countdown.
        if (seond > 10)
        {
            if (WholeIntervalTime > 0)
            {
                SaveDataManager.Instance.AddEnergy(WholeIntervalTime, true);
            }
            //可以计时的N-1个10分钟减掉剩下的x分钟
            EnergyTotalSecond -= RemainTime;
            SaveDataManager.Instance.RecordTime();
        }

    }

    private void OnAppFocus(bool focus)
    {
        if (focus)
        {
            if (!isFocus)
            {
                RecoverEnergyTime();
                isFocus = true;
            }
        }
        else
        {
            // On losing focus the remaining countdown seconds are saved, so the next recovery
            // continues from them.
            SaveDataManager.Instance.SaveEnergyCountDownTime(EnergyTotalSecond);
            isFocus = false;
        }
    }

    void Update()
    {
        if (IntervalTime > 5f)
        {
            SaveDataManager.Instance.RecordTime();
            SaveDataManager.Instance.SaveEnergyCountDownTime(EnergyTotalSecond);
            IntervalTime = 0;
        }
        IntervalTime += Time.deltaTime;

        if (isCounting)
        {
            // The tick fires once accumulated frame time passes one second, and the timer then
            // resets to zero, so any overshoot in that frame is dropped.
            if (IntervalCountTime > 1f)
            {
                EnergyCountDownFunc();

                if (onCountChange != null)
                {
                    onCountChange.Invoke();
                }

                IntervalCountTime = 0;
            }
            IntervalCountTime += Time.deltaTime;
        }

    }

    public static void EnergyCountDownInit()
    {
        //初始化
        EnergyTotalSecond = SaveDataManager.Instance.GetEnergyCountDownTime();//60*10 10分钟回复1点能量
        isCounting = true;

    }

    public static void EnergyCountDownFinish()
    {
        isCounting = false;
        SaveDataManager.Instance.RecordTime();
        SaveDataManager.Instance.SaveEnergyCountDownTime(600);


        if (onCountChange != null)
        {
            onCountChange.Invoke();
        }
    }

    public static void EnergyCountDownFunc()
    {
        // At zero or below, the overshoot is folded into the next period: -3 saves 600 + (-3) =
        // 597, the countdown is reloaded and one energy point is added.
        if (EnergyTotalSecond <= 0)
        {
            SaveDataManager.Instance.SaveEnergyCountDownTime(600 + EnergyTotalSecond);
            EnergyCountDownInit();

            //结束时计算时间倒计时加
            SaveDataManager.Instance.AddEnergy(1, true);
        }

        // Each tick decrements and splits the count for display, e.g. 125 becomes 124, shown as 2
        // minutes 4 seconds.
        EnergyTotalSecond--;
        EnergyMinute = EnergyTotalSecond / 60;
        EnergySecond = EnergyTotalSecond % 60;
    }
}
