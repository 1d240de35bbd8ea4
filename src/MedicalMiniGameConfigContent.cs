/*
 * Reads a blood-matching mini-game row, columns 1–7 in order: treatment time, a delay range,
 * pointer rotation speed, a spot angle range and a maximum spot count.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 配血小游戏
/// </summary>
public class MedicalMiniGameConfigContent : BaseContent
{
    public float ThreatmentTime;//治疗时间
    public float DelayMin;
    public float DelayMax;
    public float PointerRotaSpeed;
    public int MinSpotAngle;
    public int MaxSpotAngle;
    public int SpotMaxCount;

    public override void FormatTxtData(List<string> rowData)
    {
        Id = int.Parse(rowData[0]);
        ThreatmentTime = float.Parse(rowData[1]);
        DelayMin = float.Parse(rowData[2]);
        DelayMax = float.Parse(rowData[3]);
        PointerRotaSpeed = float.Parse(rowData[4]);
        MinSpotAngle = int.Parse(rowData[5]);
        MaxSpotAngle = int.Parse(rowData[6]);
        SpotMaxCount = int.Parse(rowData[7]);
    }
}
