/*
 * Keeps the game's progress in one SaveDataContent object. It is loaded from an AES-encrypted
 * binary file the first time the singleton is used; when the file is missing, it is first built
 * from ContentManager's vehicle, task and item tables. Every changing method edits that object in
 * memory and then calls SaveData, which serializes, encrypts and rewrites the whole file. Money
 * and energy are item counts under fixed item ids, and changes to them raise events and drive the
 * energy countdown. Daily counters are reset by the OnLoginDayChange handlers, which run when the
 * stored login date differs from today's.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CitySimulation;
using UnityEngine;

/// <summary>
/// Save file data manager
/// </summary>
public class SaveDataManager
{
    /// <summary>
    /// Full path of the save file under Unity's per-app persistent data folder; the first-run
    /// check, ReadData and SaveData all use it.
    /// </summary>
    public static string PATH_DATA = Application.persistentDataPath + "/SAVE.dat";

    private static SaveDataManager _instance = null;


    #region 本地存档的数据 大部分使用方法

    private static readonly object _lock = new object();

    /// <summary>
    /// Double-checked lock: the outer null test keeps later reads cheap, and the second test inside
    /// the lock stops two threads from both building a manager.
    /// </summary>
    public static SaveDataManager Instance
    {
        get
        {
            if (_instance == null)
            {
                lock (_lock)
                {
                    if (_instance == null)
                    {
                        // _instance is assigned before Init runs, so the Instance access inside
                        // Init returns this same object instead of building another one.
                        _instance = new SaveDataManager();
                        _instance.Init();
                    }
                }
            }
            return _instance;
        }
    }

    /// <summary>
    /// The whole save lives here in memory; everything else reads and edits it, and only SaveData
    /// writes it out.
    /// </summary>
    private SaveDataContent _saveDataContent;   //本地存档
    public  SaveDataContent Data => _saveDataContent;
    

    // Aes文件密钥
    public const string AES_KEY = "YOzWY+LEe4a0oNsnuB4b+2zLGs7iIyzatvHjhS4vyq0=";
    public const string AES_IV = "tXnh9J1+tSHbnuHQ44+Bgg==";

    public delegate void OnUnlockTaskEventHandle(int taskId);

    public delegate void OnValueChangeEventHandle();

    public event OnValueChangeEventHandle OnMoneyChangeEvent;

    public event OnValueChangeEventHandle OnEnergyChangeEvent;

    public event OnValueChangeEventHandle OnLoginDayChange;

    public event OnValueChangeEventHandle OnShowShowInterstitialDayChange;

    public event OnUnlockTaskEventHandle OnUnlockTaskEvent;

    #endregion

    private void Init()
    {
        // On first launch the file does not exist, so FirstCreateDat builds and writes a default
        // save; ReadData then reloads it, so both paths leave _saveDataContent as read from disk.
        if (!File.Exists(PATH_DATA))
        {
            FirstCreateDat();
        }

        ReadData();

        //读取时更新每日数据
        OnLoginDayChange += RefreshTaskDayFinishTimes;
        OnLoginDayChange += RefreshShowInterstitialDay;
        OnLoginDayChange += RefreshVideoTimes;
        OnLoginDayChange += RefreshExtraTimeAndRemmend;
        OnLoginDayChange += PlayerDataManager.Instance.ReflashSignProcess;

        // The handlers above must be subscribed before this call: if the stored login day differs
        // from today, IsNewLoginDay fires them to reset daily task counts, the interstitial flag,
        // video and extra-time allowances and the sign-in process, then stores today's date.
        SaveDataManager.Instance.TryRefreshLoginDate(); //初始化刷新登录日
    }
    
    #region 保存数据
    
    private void ReadData()
    {
        //解析AES加密文件
        byte[] datBytes = DatFileTools.ReadFormDat(PATH_DATA);          //读取加密文件 byte
        // Reverses SaveData step by step: raw bytes from disk, AES decryption with the same key
        // and IV, then deserialization; the cast expects the file to hold a SaveDataContent.
        datBytes = AesEncryptTools.AesDecrypt(datBytes, AES_KEY, AES_IV);   //AES解密
        _saveDataContent = (SaveDataContent)DatFileTools.Bytes2Object(datBytes);    //转为实例
    }

    /// <summary>
    /// Writes the whole save each time, so every setter that calls it rewrites the full file; an
    /// edit made without a later SaveData stays in memory only.
    /// </summary>
    private void SaveData()
    {
        //写入AES加密文件
        byte[] bytes = DatFileTools.Object2Bytes(_saveDataContent); //将对象转化成byte[]
        bytes = AesEncryptTools.AesEncrypt(bytes, AES_KEY, AES_IV); //AES加密
        DatFileTools.SaveToDat(PATH_DATA, bytes);   //保存byte[]到存档
    }
    
    public void EditorSaveData()
    {
        SaveData();
    }

    #endregion



    #region 事件

    private void InovkeOnMoneyChangeEvent()
    {
        OnMoneyChangeEvent?.Invoke();
    }

    private void InovkeOnEnergyChangeEvent()
    {
        OnEnergyChangeEvent?.Invoke();
    }
    
    private void InvokeOnLoginDayChangeEvent()
    {
        OnLoginDayChange?.Invoke();
    }

    #endregion

    //拿物品FiXED 可以超上限 但增加体力除外！
    public void Additem(int itemId, int value,bool isAddNature = false)
    {
        // GetItemInfo throws for an id absent from the save. With isAddNature set, the add is
        // skipped entirely once the count is already 10 or more, while other adds may push the
        // count past any limit.
        var info = GetItemInfo(itemId);
        if (isAddNature)
        {
            if (info.Count >= 10)
            {
                return;
            }
        }
        
        info.Count += value;
        // Negative values subtract, and the count is clamped at zero: cutting 50 from 30 leaves 0,
        // not -20.
        if (info.Count < 0) info.Count = 0;

        //金钱减少或增加 事件
        if (itemId == 1001001)
        {
            InovkeOnMoneyChangeEvent();
        }

        //体力减少或增加 事件 及开始体力恢复计时
        if (itemId == 1001002)
        {
            // For energy (1001002): at or above GameConfig.MAX_ENERGY, a natural add is cut back
            // to the maximum while other adds may stay above it, and in both cases the refill
            // countdown is finished; below the maximum the countdown is started.
            if (info.Count >= GameConfig.MAX_ENERGY)
            {
                if (isAddNature)
                {
                    info.Count = GameConfig.MAX_ENERGY;
                }
                
                EnergyConfig.EnergyCountDownFinish();
            }
            else if (info.Count < GameConfig.MAX_ENERGY)
            {
                EnergyConfig.EnergyCountDownInit();
            }

            InovkeOnEnergyChangeEvent();
        }

        // Event handlers have already run by this point, reading the new count from memory before
        // the file is written.
        SaveData();
    }
    
    /// <summary>
    /// 拿钞票
    /// </summary>
    /// <param name="value"></param>
    public void AddMoney(int value) => Additem(1001001, value);

    /// <summary>
    /// 剪钞票
    /// </summary>
    /// <param name="value"></param>
    public void CutMoney(int value) => Additem(1001001, -value);
    /// <summary>
    /// 拿体力
    /// </summary>
    /// <param name="value"></param>
    public void AddEnergy(int value,bool isAddNature = false) => Additem(1001002, value,isAddNature);

    /// <summary>
    /// 剪体力 末尾充能600秒cd
    /// </summary>
    /// <param name="value"></param>
    public void CutEnergy(int value)
    {
        //原先的体力 满充能 剪体力时 预充能600秒
        if (Energy >= GameConfig.MAX_ENERGY)
        {
            // Energy is checked before the cut, so the 600-second countdown is stored only when
            // the player was full; a player already below the maximum keeps the countdown that is
            // running.
            SaveEnergyCountDownTime(600);
        }

        Additem(1001002, -value);
    }
    /// <summary>
    /// 当前驾驶载具Id
    /// </summary>
    public int CurDriveVehicleId => _saveDataContent.CurDriveVehicleId;
    
    /// <summary>
    /// 当前控制模式
    /// </summary>
    public ControlMode CurControlMode => _saveDataContent.CurControlMode;
    
    /// <summary>
    /// 任务信息 List
    /// </summary>
    public List<TaskInfo> TaskInfoList => GetTaskInfoList();
    /// <summary>
    /// 金钱数
    /// </summary>
    public int Money => GetItemInfo(1001001).Count;
    /// <summary>
    /// 体力数量
    /// </summary>
    public int Energy => GetItemInfo(1001002).Count;

    /// <summary>
    /// 首次安装游戏创建存档
    /// </summary>
    private void FirstCreateDat()
    {
        // Order matters: the three dictionaries must be filled before the unlock, own and task
        // calls below, because their Get methods throw for unknown ids.
        _saveDataContent = new SaveDataContent();
        FirstCreateVehicleDat();             //生成载具存档
        FirstCreateTaskDat();             //生成关卡存档 
        FirstCreateItemDat();             //生成物品存档 

        // Sets the per-day video and extra-time allowances on a new install, since no day-change
        // handler has run yet.
        RefreshVideoTimes();
        RefreshExtraTimeAndRemmend();

        //新手引导 需要的
        UnlockVehicle(1001);
        OwnVehicle(1001);
        SetCurDriveVehicle(1001);
        SetControlMode(ControlMode.ButtonSteer);
        UnlockTask(1000);
        
        // Storing today's date here means the IsNewLoginDay check later in Init finds no day
        // change on the first launch.
        UpdateLoginDate();
        SaveData();     //存档
    }

    //生成车辆存档
    private void FirstCreateVehicleDat()
    {
        var ins = ContentManager.Instance;
        // One VehicleInfo per configured vehicle, keyed by its id; a repeated id in the table
        // would make Dictionary.Add throw.
        List<VehicleContent> vehicleContents = ins.DataToList<VehicleContent>(ins.DicVehicleContents);
        for (int i = 0; i < vehicleContents.Count; i++)
        {
            VehicleInfo info = new VehicleInfo(vehicleContents[i].Id);
            _saveDataContent.DicVehicleInfo.Add(info.Id,info);
        }
        
        // Applies the UnlockCondition rules, so vehicles with no condition start unlocked.
        RefreshAllVehicleUnlockState();
    }

    //生成关卡存档
    private void FirstCreateTaskDat()
    {
        var ins = ContentManager.Instance;
        List<TaskContent> taskConents = ins.DataToList<TaskContent>(ins.DicTaskConents);
        for (int i = 0; i < taskConents.Count; i++)
        {
            TaskInfo taskInfo = new TaskInfo(taskConents[i]);
            _saveDataContent.DicTaskInfo.Add(taskInfo.TaskId,taskInfo);
        }
    }

    //生成物品存档
    private void FirstCreateItemDat()
    {
        var ins = ContentManager.Instance;
        List<ItemContent> itemContents = ins.DataToList<ItemContent>(ins.DicItemContents);
        for (int i = 0; i < itemContents.Count; i++)
        {
            ItemInfo itemInfo = new ItemInfo(itemContents[i]);
            _saveDataContent.DicItemInfo.Add(itemInfo.ItemId,itemInfo);

            if (itemInfo.ItemId == 1001002)
            {
                // Energy starts at 5 on a new save; other items keep the count ItemInfo gives
                // them.
                itemInfo.Count = GameConfig.MAX_ENERGY;
            }
        }
    }

    public void UnlockVehicle(int vehicleId)
    {
        VehicleInfo vehicleInfo = GetVehicleInfo(vehicleId);
        vehicleInfo.IsUnlock = true;    //解锁该载具 解锁条件在4条件类 4.1可以完成消耗解锁状态变更 暂时默认解锁
        SaveData();
    }

    public void LockVehicle(int vehicleId)
    {
        VehicleInfo vehicleInfo = GetVehicleInfo(vehicleId);
        vehicleInfo.IsUnlock = false;
        SaveData();
    }

    /// <summary>
    /// Applies the same rule as RefreshAllVehicleUnlockState to a single vehicle, then saves.
    /// </summary>
    private void RefreshSingleVehicleUnlockState(int vehicleId)
    {
        VehicleInfo vehicleInfo = GetVehicleInfo(vehicleId);
        if (CheckVehicleUnlockState(vehicleInfo))
        {
            vehicleInfo.IsUnlock = true;
        }
        else
        {
            vehicleInfo.IsUnlock = false;
        }
        SaveData();
    }

    private bool CheckVehicleUnlockState(VehicleInfo vehicleInfo)
    {
        // An unlocked vehicle stays unlocked; only locked ones are tested against their configured
        // condition. None unlocks, StartDriverLimits and Level return false, and any other value
        // also falls through to false.
        if (vehicleInfo.IsUnlock)
        {
            return true;
        }
        
        VehicleContent vContent = UtilsTools.FindVehicleContent(vehicleInfo.Id);
        switch (vContent.UnlockCondition)
        {
            case UnlockCondition.None:
                return true;
            case UnlockCondition.StartDriverLimits:
                return false;
            case UnlockCondition.Level:
                return false;
        }
        
        return false;
    }
    
    private void RefreshAllVehicleUnlockState()
    {
        // Re-evaluates every saved vehicle and saves once at the end rather than once per vehicle.
        foreach (var kv in _saveDataContent.DicVehicleInfo)
        {
            VehicleInfo vehicleInfo = GetVehicleInfo(kv.Value.Id);
            if (CheckVehicleUnlockState(vehicleInfo))
            {
                vehicleInfo.IsUnlock = true;
            }
            else
            {
                vehicleInfo.IsUnlock = false;
            }
        }
        SaveData();
    }

    /// <summary>
    /// 车辆升级
    /// </summary>
    /// <param name="vehicleId">车辆Id</param>
    /// <param name="vehicleProperty">车辆属性类型</param>
    public void UpGradeVehicle(int vehicleId ,VehiclePropertyType vehicleProperty)
    {
        // Power, Control and Durable each raise their level by one; any other property type
        // changes nothing, but the file is still rewritten.
        switch (vehicleProperty)
        {
            case VehiclePropertyType.Power:
                GetVehicleInfo(vehicleId).AddPropertyLv(1, vehicleProperty);
                break;
            case VehiclePropertyType.Control:
                GetVehicleInfo(vehicleId).AddPropertyLv(1, vehicleProperty);
                break;
            case VehiclePropertyType.Durable:
                GetVehicleInfo(vehicleId).AddPropertyLv(1, vehicleProperty);
                break;
        }
        SaveData();
    }

    /// <summary>
    /// 拥有该车辆
    /// </summary>
    /// <param name="vehicleId"></param>
    public void OwnVehicle(int vehicleId)
    {
        GetVehicleInfo(vehicleId).IsOwn = true;
        SaveData();
    }

    /// <summary>
    /// 获取车辆信息
    /// </summary>
    /// <param name="vehicleId"></param>
    /// <returns></returns>
    public VehicleInfo GetVehicleInfo(int vehicleId)
    {
        // Unknown ids throw instead of returning null; GetTaskInfo and GetItemInfo follow the same
        // rule.
        if (_saveDataContent.DicVehicleInfo.ContainsKey(vehicleId))
        {
            return _saveDataContent.DicVehicleInfo[vehicleId];
        }
        throw new Exception($"不存在Id：{vehicleId}的车辆数据！");
    }

    /// <summary>
    /// 获取车辆Id列表
    /// </summary>
    /// <returns></returns>
    public List<int> GetVehicleIdList()
    {
        List<int> ints = new List<int>();
        foreach (KeyValuePair<int, VehicleInfo> kv in _saveDataContent.DicVehicleInfo)
        {
            ints.Add(kv.Value.Id);
        }

        return ints;
    }

    /// <summary>
    /// 获取关卡信息
    /// </summary>
    /// <param name="taskId"></param>
    /// <returns></returns>
    public TaskInfo GetTaskInfo(int taskId)
    {
        if (_saveDataContent.DicTaskInfo.ContainsKey(taskId))
        {
            return _saveDataContent.DicTaskInfo[taskId];
        }
        throw new Exception($"不存在Id：{taskId}的关卡数据！");
    }

    /// <summary>
    /// 获取关卡信息List
    /// </summary>
    /// <returns></returns>
    public List<TaskInfo> GetTaskInfoList()
    {
        // Builds a new list on every call, including every TaskInfoList read, but the TaskInfo
        // objects in it are the stored ones, so edits to them change the save.
        List<TaskInfo> taskInfos = new List<TaskInfo>();
        taskInfos.AddRange(_saveDataContent.DicTaskInfo.Values);
        return taskInfos;
    }

    /// <summary>
    /// 获取物品信息
    /// </summary>
    /// <param name="itemId"></param>
    /// <returns></returns>
    public ItemInfo GetItemInfo(int itemId)
    {
        if (_saveDataContent.DicItemInfo.ContainsKey(itemId))
        {
            return _saveDataContent.DicItemInfo[itemId];
        }
        throw new Exception($"不存在Id：{itemId}的物品数据！");
    }

    /// <summary>
    /// 获取车辆信息List
    /// </summary>
    /// <returns></returns>
    public List<VehicleInfo> GetVehicleInfoList()
    {
        return _saveDataContent.DicVehicleInfo.Values.ToList();
    }


    /// <summary>
    /// 获取物品信息Lsit
    /// </summary>
    /// <returns></returns>
    public List<ItemInfo> GetItemInfoList()
    {
        return _saveDataContent.DicItemInfo.Values.ToList();
    }

    /// <summary>
    /// 设置当前驾驶车辆
    /// </summary>
    /// <param name="vehicleId"></param>
    public void SetCurDriveVehicle(int vehicleId)
    {
        _saveDataContent.CurDriveVehicleId = vehicleId;
        SaveData();
    }

    /// <summary>
    /// 设置控制模式
    /// </summary>
    /// <param name="controlMode"></param>
    public void SetControlMode(ControlMode controlMode)
    {
        _saveDataContent.CurControlMode = controlMode;
        SaveData();
    }

    /// <summary>
    /// 解锁任务
    /// </summary>
    /// <param name="taskId"></param>
    public void UnlockTask(int taskId)
    {
        // Raises OnUnlockTaskEvent on every call, even for a task that is already unlocked, and
        // does not call SaveData itself.
        var info = GetTaskInfo(taskId);
        info.IsUnlock = true;
        OnUnlockTaskEvent?.Invoke(info.TaskId);
    }

    /// <summary>
    /// 解锁任务List
    /// </summary>
    /// <param name="taskIdList"></param>
    public void UnlockTask(List<int> taskIdList)
    {
        for (int i = 0; i < taskIdList.Count; i++)
        {
            UnlockTask(taskIdList[i]);
        }
    }
    /// <summary>
    /// 主动解锁新任务
    /// </summary>
    /// <param name="taskId"></param>
    /// <param name="costMoney"></param>
    public void InitiativeUnlockTask(int taskId,int costMoney)
    {
        // Returns without taking money or unlocking when funds are short; for example, a cost of
        // 200 with 150 money returns at once.
        if (Money < costMoney)
        {
            return;
        }
        CutMoney(costMoney);
        UnlockTask(taskId);
        SaveData();
    }

    /// <summary>
    /// 普通任务完成 结算
    /// </summary>
    /// <param name="taskId">任务Id</param>
    /// <param name="record">时间 单位：帧</param>
    /// <param name="bonus">奖励加成，如果没用的话传0</param>
    public void NromalTaskFinishSettle(int taskId,int record, int bonus = 0)
    {
        VehicleManager.Instance.SaveCurVehicleDurableInfo();

        TaskInfo info = GetTaskInfo(taskId);
        TaskContent content = info.Content;
        
        // The best record is updated before rewards are paid; for normal tasks the record is in
        // frames and lower is better.
        RefreshRecord(info, record);   //上传最好记录

        //结算奖励
        if (info.HaveAward)
        {
            // Rewards are paid only when HaveAward is true. FixedMoney pays RewardParam and then
            // the bonus, each through AddMoney, which saves and raises the money event;
            // ScoreConversion pays nothing in a normal task.
            switch (content.TaskRewardType)
            {
                case TaskRewardType.FixedMoney:
                    AddMoney(GetTaskAwardItemCount(content, record));  //拿奖励
                    AddMoney(bonus);   //拿奖励加成
                    break;
                //剩余时间比例换算货币
                case TaskRewardType.ScoreConversion:
                    break;
            }
        }
        
        //解锁任务
        UnlockTask (info.Content.FinishUnlockITaskIdList);
        
        //刷新完成次数
        info.FinishCount ++;
        // Both the total and the per-day finish counts rise; the per-day count is cleared by
        // RefreshTaskDayFinishTimes on a new login day.
        info.DayFinishCount ++;
        
        SaveData();
    }
    
    /// <summary>
    /// 无尽接病人关卡完成结算
    /// </summary>
    /// <param name="taskId">任务Id</param>
    /// <param name="record">记录</param>
    public void EndlessPickPatientTaskFinishSettle(int taskId, int record)
    {
        VehicleManager.Instance.SaveCurVehicleDurableInfo();

        TaskInfo info = GetTaskInfo(taskId);
        TaskContent content = info.Content;
        
        RefreshRecord(info, record);   //上传最好记录
        
        // Unlike the normal settle, there is no HaveAward check here and only ScoreConversion
        // pays, scaled by the record; the per-day finish count is not raised.
        switch (content.TaskRewardType)
        {
            case TaskRewardType.FixedMoney:
                break;
            //剩余时间比例换算货币
            case TaskRewardType.ScoreConversion:
                AddMoney(GetTaskAwardItemCount(content, record));  //拿奖励
                break;
        }

        //解锁任务
        UnlockTask (info.Content.FinishUnlockITaskIdList);
        
        //刷新完成次数
        info.FinishCount ++;
        
        SaveData();
    }

    /// <summary>
    /// 检测记录是否为新纪录
    /// </summary>
    /// <param name="taskId"></param>
    /// <param name="record"></param>
    public bool CheckRecordIsNewBest(int taskId, int record)
    {
        TaskInfo taskInfo = GetTaskInfo(taskId);
        return CheckRecordIsNewBest(taskInfo, record);
    }

    public bool CheckRecordIsNewBest(TaskInfo taskInfo, int record)
    {
        // A task that was never finished accepts any record as its best. Normal tasks store
        // frames, so smaller wins (1100 beats 1200); Endless tasks keep the larger value; other
        // task types return false.
        if (!taskInfo.HaveFinish)
        {
            return true;
        }
        switch (taskInfo.TaskType)
        {
            case TaskType.Normal:
                return record < taskInfo.Record;
            case TaskType.Endless:
                return record > taskInfo.Record;
        }
        return false;
    }

    /// <summary>
    /// 上传记录
    /// </summary>
    /// <param name="taskInfo"></param>
    /// <param name="record"></param>
    private void RefreshRecord(TaskInfo taskInfo, int record)
    {
        // The stored record changes only when the new one is better, but the file is saved in both
        // cases.
        if (CheckRecordIsNewBest(taskInfo ,record))
        {
            taskInfo.Record = record;
        }
        
        SaveData();
    }

    /// <summary>
    /// 获取任务奖励货币数
    /// </summary>
    /// <param name="content"></param>
    /// <param name="record"></param>
    /// <returns></returns>
    public int GetTaskAwardItemCount(TaskContent content, int record)
    {
        switch (content.TaskRewardType)
        {
            case TaskRewardType.FixedMoney:
                return content.RewardParam;
            case TaskRewardType.ScoreConversion:
                // Float division keeps the fraction before rounding up: RewardParam 150 and record
                // 37 give 1.5 × 37 = 55.5, which CeilToInt turns into 56.
                return Mathf.CeilToInt((float)content.RewardParam / 100 * record);
            default:
                return 0;
        }
    }
    

    /// <summary>
    /// 进入关卡
    /// </summary>
    public void EnterTask(int taskId)
    {
        // Counts entries, not finishes: EnterCount rises on every call.
        GetTaskInfo(taskId).EnterCount++;
        SaveData();
    }

    public void GetTaskStat(out int curProc, out int totalProc, out int totalFinishTimes)
    {
        // Only tasks whose content sets IsNeedStatProc are counted: totalProc is their number,
        // curProc is how many of them are finished, and totalFinishTimes is the sum of their
        // FinishCount.
        curProc = 0;
        totalProc = 0;
        totalFinishTimes = 0;
        List<TaskInfo> taskInfos = TaskInfoList;
        for (int i = 0; i < taskInfos.Count; i++)
        {
            if (taskInfos[i].Content.IsNeedStatProc)
            {
                totalProc++;
                if (taskInfos[i].HaveFinish)
                {
                    curProc++;
                }
                totalFinishTimes += taskInfos[i].FinishCount;
            }
        }
    }

    /// <summary>
    /// 保存载具耐久信息
    /// </summary>
    /// <param name="vehicleId"></param>
    /// <param name="curDurableCoef"></param>
    public void SaveDurableInfo(int vehicleId, float curDurableCoef)
    {
        GetVehicleInfo(vehicleId).CurDurableCoef = curDurableCoef;
        SaveData();
    }
    
    /// <summary>
    /// 修理 恢复满耐久并重置耐久度警报
    /// </summary>
    /// <param name="vehicleId"></param>
    public void RepairVehicle(int vehicleId)
    {
        // Full durability is the vehicle's total for its current DurableLv, so a repair restores
        // the upgraded amount; the low-durability warning is also cleared.
        VehicleContent vContent = UtilsTools.FindVehicleContent(vehicleId);
        float cur = vContent.GetTotalDurableCoef(GetVehicleInfo(vehicleId).DurableLv);
        SaveDurableInfo(vehicleId, cur);
        SetDurableWarn(vehicleId, false);
    }

    /// <summary>
    /// 获取维修消耗量
    /// </summary>
    /// <param name="vehicleId"></param>
    /// <returns></returns>
    public int GetRepairCost(int vehicleId)
    {
        VehicleContent vContent = UtilsTools.FindVehicleContent(vehicleId);
        VehicleInfo vInfo = GetVehicleInfo(vehicleId);
        float total = vContent.GetTotalDurableCoef(vInfo.DurableLv);
        // Cost scales with missing durability: a total of 100, a current value of 40 and a
        // RepairCost of 500 give 60 / 100 × 500 = 300. A full vehicle costs 0, and fractional
        // costs round up.
        return Mathf.CeilToInt((total - vInfo.CurDurableCoef) / total * vContent.RepairCost);
    }

    /// <summary>
    /// 保存载具受损信息
    /// </summary>
    /// <param name="vehicleId"></param>
    /// <param name="damageInfo"></param>
    public void SaveVehicleDamageInfo(int vehicleId, CarDamageInfoDatContent damageInfo)
    {
        VehicleContent info = UtilsTools.FindVehicleContent(vehicleId);
        string path = info.DamageInfoPath;
        // Damage data is kept in a separate JSON file at the vehicle's DamageInfoPath, not in the
        // encrypted save.
        JsonManager.SaveToJson(damageInfo, path);   //保存到本地
    }

    /// <summary>
    /// 加载载具受损信息
    /// </summary>
    /// <param name="vehicleId"></param>
    /// <returns></returns>
    public CarDamageInfoDatContent LoadVehicleDamageInfo(int vehicleId)
    {
        VehicleContent info = UtilsTools.FindVehicleContent(vehicleId);
        string path = info.DamageInfoPath;
        // Any exception while reading or parsing is swallowed and null is returned, so callers
        // must handle null.
        try
        {
            return JsonManager.ReadFromJosn<CarDamageInfoDatContent>(path);
        }
        catch(Exception)
        {
            
        }

        return null;
    }
    
    /// <summary>
    /// 更新登陆日期
    /// </summary>
    public void UpdateLoginDate()
    {
        // The date is stored as three separate numbers that IsNewLoginDay compares.
        _saveDataContent.LastLoginYear = DateTime.Now.Year;
        _saveDataContent.LastLoginMonth = DateTime.Now.Month;
        _saveDataContent.LastLoginDay = DateTime.Now.Day;
        SaveData();
        Debug.Log(_saveDataContent.LastLoginYear + "--" + _saveDataContent.LastLoginMonth + "--" + _saveDataContent.LastLoginDay);
    }

    /// <summary>
    /// 记录时间
    /// </summary>
    public void RecordTime()
    {
        // Sets RecordTime, which is exposed as EnergyTime, and OffLineLastLoginTime to the same
        // moment.
        _saveDataContent.RecordTime = DateTime.Now;
        _saveDataContent.OffLineLastLoginTime = DateTime.Now;
        SaveData();
    }

    public DateTime EnergyTime => _saveDataContent.RecordTime;
    public DateTime OffLineLastLoginTime => _saveDataContent.OffLineLastLoginTime;

    /// <summary>
    /// 获取是否是新的一天
    /// </summary>
    public bool IsNewLoginDay()
    {
        // A difference in year, month or day counts, so the check works across month and year
        // boundaries, and a clock set back to an earlier date counts too. The handlers run before
        // the new date is stored, and their in-memory resets reach disk through the SaveData in
        // UpdateLoginDate.
        if (_saveDataContent.LastLoginYear != DateTime.Now.Year ||
            _saveDataContent.LastLoginMonth != DateTime.Now.Month || _saveDataContent.LastLoginDay != DateTime.Now.Day)
        {
            OnLoginDayChange?.Invoke();
            UpdateLoginDate();
            return true;
        }

        return false;
    }

    /// <summary>
    /// 刷新玩家每日任务完成数量
    /// </summary>
    private void RefreshTaskDayFinishTimes()
    {
        // Resets each task's daily count in memory only; the save happens afterwards in
        // UpdateLoginDate.
        List<TaskInfo> taskInfo = _saveDataContent.DicTaskInfo.Values.ToList();
        for (int i = 0; i < taskInfo.Count; i++)
        {
            taskInfo[i].ResetDayFinishTimes();
        }
    }
    
    /// <summary>
    /// 刷新插屏开关
    /// </summary>
    private void RefreshShowInterstitialDay()
    {
        PlayerPrefsTools.SetIsShowShowInterstitial(false);
    }
    
    /// <summary>
    /// 重置登录数据
    /// </summary>
    public void TryRefreshLoginDate()
    {
        // Runs the day check and its resets, discarding the bool result.
        IsNewLoginDay();
    }

    /// <summary>
    /// 刷新视频次数
    /// </summary>
    private void RefreshVideoTimes()
    {
        PlayerPrefsTools.SetVideoTimes();
    }

    private void RefreshExtraTimeAndRemmend()
    {
        PlayerPrefsTools.SetMaxExtraTimeAndRecommend();
    }
    
    /// <summary>
    /// 用视频次数
    /// </summary>
    /// <param name="count">最大使用次数</param>
    /// <returns></returns>
    public bool UseVideoTimes(LimitButton.LimitButtonType  type, ref int count, bool isUse=true)
    {
        return PlayerPrefsTools.UseVideoTimes(type, ref count, isUse);
    }

    #region 组件方法

    public void SaveEnergyCountDownTime(int value)
    {
        // The energy countdown value is kept in PlayerPrefs, not in the encrypted save.
        PlayerPrefsTools.SaveEnergyCountDownTime = value;
    }

    public int GetEnergyCountDownTime()
    {
        return PlayerPrefsTools.GetEnergyCountDownTime;
    }

    #endregion

    /// <summary>
    /// 设置耐久度警报状态
    /// </summary>
    /// <param name="vehicleId"></param>
    /// <param name="isWarned"></param>
    public void SetDurableWarn(int vehicleId, bool isWarned)
    {
        GetVehicleInfo(vehicleId).IsLowDurableWarn = isWarned;
        SaveData();
    }
    /// <summary>
    /// 获取耐久度警报状态
    /// </summary>
    /// <param name="vehicleId"></param>
    /// <returns></returns>
    public bool GetDurableWarn(int vehicleId)
    {
        return GetVehicleInfo(vehicleId).IsLowDurableWarn;
    }
    
    /// <summary>
    /// 客户端异常退出存档
    /// </summary>
    public void UnexpectedlyExitSave()
    {
        if (VehicleManager.Instance.CurVehicleData)
        {
        }
    }

    public void CollectPropToAddMoney()
    {
        // Each collected prop gives a fixed 10 money through AddMoney, which saves the file and
        // raises the money event.
        AddMoney(10);
    }

    public void ClearToNull()
    {
        // Drops the singleton, so the next Instance access builds a new manager and re-reads the
        // file; handlers attached to the old object's events are not carried over.
        _instance = null;
    }
}
