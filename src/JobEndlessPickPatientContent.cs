/*
 * Reads one endless patient-pickup job row: annulus ranges for placing patients, the score range
 * it applies to, a shipment mini-game id, time award, finish score and durable reward percent.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 无尽任务.
/// </summary>
public class JobEndlessPickPatientContent : BaseContent
{
    public List<int> PatientPosAnnulusRangeList = new List<int>();
    public int ApplyScoreRangeMin;
    public int ApplyScoreRangeMax;
    public int ShipmentGameId;
    public int TimeAward;
    public int FinishScore;
    public float RewardDurablePercent;

    public override void FormatTxtData(List<string> rowData)
    {
        Id = int.Parse(rowData[0]);
        // Replaces the list made by the field initializer with ContentTools' parse of column 1.
        PatientPosAnnulusRangeList = ContentTools.FormatStringToIntList(rowData[1]);
        ApplyScoreRangeMin = int.Parse(rowData[2]);
        ApplyScoreRangeMax = int.Parse(rowData[3]);
        ShipmentGameId = int.Parse(rowData[4]);
        TimeAward = int.Parse(rowData[5]);
        FinishScore = int.Parse(rowData[6]);
        RewardDurablePercent = float.Parse(rowData[7]);
    }
}
