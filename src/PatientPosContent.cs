/*
 * Parses one endless-mode patient spot: the id, its ring range around the hospital and a world
 * position from column 2.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 无尽模式病人点 按离医院的环形范围分组
/// </summary>
public class PatientPosContent : BaseContent
{
    public int AnnulusRange;
    public Vector3 Pos;

    public override void FormatTxtData(List<string> rowData)
    {
        Id = int.Parse(rowData[0]);
        AnnulusRange = int.Parse(rowData[1]);
        Pos = ContentTools.FormatStringToVector3(rowData[2]);
    }
}
