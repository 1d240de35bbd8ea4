/*
 * Config row for one pool: parses the id, resource path, minimum size and self-check delay from
 * text columns, skipping column 1, and exposes the id as a PoolManagerType.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjPoolContent : BaseContent
{
    public string Path;
    public int MinSize;
    public int SelfCheckDelay;

    public override void FormatTxtData(List<string> rowData)
    {
        // int.Parse throws on an empty or non-numeric cell.
        Id = int.Parse(rowData[0]);
        Path = rowData[2];
        MinSize = int.Parse(rowData[3]);
        SelfCheckDelay = int.Parse(rowData[4]);
    }

    public PoolManagerType PoolManagerType {
        get { return (PoolManagerType)Id; }

    }
}
