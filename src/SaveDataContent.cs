/*
 * Serializable save data: vehicle, task and item records keyed by int id, the vehicle being
 * driven, the control mode, the last login date as separate year, month and day, and two
 * timestamps. The constructor creates empty dictionaries and sets both timestamps to the current
 * local time.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 本地存档内容
/// </summary>
[Serializable]
public class SaveDataContent
{
    public Dictionary<int, VehicleInfo> DicVehicleInfo;
    public Dictionary<int, TaskInfo> DicTaskInfo;
    public Dictionary<int, ItemInfo> DicItemInfo;

    public int CurDriveVehicleId;
    public ControlMode CurControlMode;

    //上次登录日期
    public int LastLoginYear;
    public int LastLoginMonth;
    public int LastLoginDay;

    //体力恢复计时
    public DateTime RecordTime;
    //离线收益计时
    public DateTime OffLineLastLoginTime;

    public SaveDataContent()
    {
        DicVehicleInfo = new Dictionary<int, VehicleInfo>();
        DicTaskInfo = new Dictionary<int, TaskInfo>();
        DicItemInfo = new Dictionary<int, ItemInfo>();
        RecordTime = DateTime.Now;
        OffLineLastLoginTime = DateTime.Now;
    }
}
