/*
 * Holds one row of the level table. FormatTxtData turns the row's text cells into typed fields by
 * fixed column index, and TaskInfo later finds the row by Id through UtilsTools.FindTaskContent to
 * read its reward, daily-limit and unlock settings.
 */
using System.Collections.Generic;

/// <summary>
/// 关卡配置
/// </summary>
public class TaskContent : BaseContent
{
    public int NameId;                  //关卡序号 (显示为第N关)
    public int DesId;                   //关卡说明 多语言Id
    public string TaskNumber;           //地图节点上的编号
    public int MissionId;
    public TaskRewardType TaskRewardType;
    public int RewardParam;             //固定金币数 或 每分换算比例(百分之)
    public bool HaveAwardTriesLimit;    //每日奖励次数是否有限
    /// <summary>
    /// Only matters when HaveAwardTriesLimit is true; TaskInfo.HaveAward compares DayFinishCount
    /// against it.
    /// </summary>
    public int DayAwardTriesValue;      //每日奖励次数
    public List<int> FinishUnlockITaskIdList;
    public bool CanInitiativeUnlock;    //可主动解锁
    public TaskInitiativeUnlockCondition TaskInitiativeUnlockCondition;
    public int InitiativeUnlockParam;   //主动解锁花费
    public int UnlockDesId;             //完成第N关解锁
    public bool IsEliteLevel;           //精英关卡
    public bool IsNeedStatProc;         //计入关卡进度
    public bool HaveFinishLinkLine;     //完成后点亮连线
    public string StatisticsStartTaskUser;
    public string StatisticsStartTaskEvent;

    public override void FormatTxtData(List<string> rowData)
    {
        // Column 1 is never read, and columns 0 and 2 to 19 are read in order. A row with fewer
        // than 20 cells throws ArgumentOutOfRangeException, and a non-numeric cell in a numeric
        // column makes int.Parse throw FormatException.
        Id = int.Parse(rowData[0]);
        NameId = int.Parse(rowData[2]);
        DesId = int.Parse(rowData[3]);
        TaskNumber = rowData[4];
        MissionId = int.Parse(rowData[5]);
        // Enum casts do no checking, so a number with no matching member is stored as it is
        // instead of being rejected.
        TaskRewardType = (TaskRewardType)int.Parse(rowData[6]);
        RewardParam = int.Parse(rowData[7]);
        HaveAwardTriesLimit = ContentTools.FormatStringToBool(rowData[8]);
        DayAwardTriesValue = int.Parse(rowData[9]);
        // The list comes from ContentTools, so its format for this cell is whatever that helper
        // expects.
        FinishUnlockITaskIdList = ContentTools.FormatStringToIntList(rowData[10]);
        CanInitiativeUnlock = ContentTools.FormatStringToBool(rowData[11]);
        TaskInitiativeUnlockCondition = (TaskInitiativeUnlockCondition)int.Parse(rowData[12]);
        InitiativeUnlockParam = int.Parse(rowData[13]);
        UnlockDesId = int.Parse(rowData[14]);
        IsEliteLevel = ContentTools.FormatStringToBool(rowData[15]);
        IsNeedStatProc = ContentTools.FormatStringToBool(rowData[16]);
        HaveFinishLinkLine = ContentTools.FormatStringToBool(rowData[17]);
        StatisticsStartTaskUser = rowData[18];
        StatisticsStartTaskEvent = rowData[19];
    }
}
