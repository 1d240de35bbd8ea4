/*
 * Parses one mission row: the id, the play type, the time limit in seconds and a job list. For
 * example, "1_101|1_102" becomes two JobDetail entries in row order. Column 1 is not read.
 */
using System.Collections.Generic;

/// <summary>
/// 任务配置
/// 工作列表格式: 类型_工作Id|类型_工作Id
/// </summary>
public class MissionContent : BaseContent
{
    public MissionType MissionType;
    public float MissionTime;   //限时 秒
    public List<JobDetail> ListJobDetails = new List<JobDetail>();

    public override void FormatTxtData(List<string> rowData)
    {
        Id = int.Parse(rowData[0]);
        MissionType = (MissionType)int.Parse(rowData[2]);
        MissionTime = float.Parse(rowData[3]);
        foreach (string job in rowData[4].Split('|'))
        {
            // Each entry must hold a type and an id separated by '_'. An entry without '_' throws
            // when cells[1] is read.
            string[] cells = job.Split('_');
            ListJobDetails.Add(new JobDetail { JobType = (JobType)int.Parse(cells[0]), JobId = int.Parse(cells[1]) });
        }
    }
}
