/*
 * Reads a collectible prop row: column 1 is cast to a CollectPropType value, column 2 is turned
 * into a position by ContentTools, and column 3 is its range.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 收集道具配置
/// </summary>
public class CollectPropConfigContent : BaseContent
{
    public CollectPropType CollectPropType;
    public Vector3 Position;
    public float Range;

    public override void FormatTxtData(List<string> rowData)
    {
        Id = int.Parse(rowData[0]);
        CollectPropType = (CollectPropType)int.Parse(rowData[1]);
        Position = ContentTools.FormatStringToVector3(rowData[2]);
        Range = float.Parse(rowData[3]);
    }
}
