/*
 * Reads a patient pickup job row: its type, visibility flags for the start and completion points,
 * the patient position, a prefab path, tip text ids and a shipment mini-game id.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 接病人的任务
/// </summary>
public class JobPickPatientContent : BaseContent
{
    public string Des;
    public JobType JobType;
    public bool StartPosIsVisble;
    public Vector3 StartPos;
    public Vector3 StartRotation;
    public Vector3 PatientPos;
    public bool CompeletePosIsVisble;
    public Vector3 CompletePos;
    public string JobPrefabPath;
    public int GetPatientTipsId;
    public int BackCompeletePosTipsId;
    public int ShipmentMiniGameId;
    public override void FormatTxtData(List<string> rowData)
    {
        Id = int.Parse(rowData[0]);
        Des = rowData[1];
        // An int outside JobType is cast without error.
        JobType = (JobType)int.Parse(rowData[2]);
        StartPosIsVisble = ContentTools.FormatStringToBool(rowData[3]);
        StartPos = GameConfig.TRUCK_SHIPMENT_POS;
        StartRotation = new Vector3(0, 0, 0);
        // Column 6 becomes the patient position via ContentTools; columns 3 and 7 become the
        // visibility flags through FormatStringToBool.
        PatientPos = ContentTools.FormatStringToVector3(rowData[6]);
        CompeletePosIsVisble = ContentTools.FormatStringToBool(rowData[7]);
        CompletePos = GameConfig.TRUCK_SHIPMENT_POS;
        JobPrefabPath = rowData[9];
        GetPatientTipsId = int.Parse(rowData[10]);
        BackCompeletePosTipsId = int.Parse(rowData[11]);
        ShipmentMiniGameId = int.Parse(rowData[12]);

    }
}
