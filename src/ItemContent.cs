/*
 * Reads an item row: column 1 is kept as raw description text, 2 as a name id, and 3 as an icon
 * path.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 物品内容
/// </summary>
public class ItemContent : BaseContent
{
    public string Des;
    public int NameId;
    public string IconPath;

    public override void FormatTxtData(List<string> rowData)
    {
        Id = int.Parse(rowData[0]);
        Des = rowData[1];
        NameId = int.Parse(rowData[2]);
        IconPath = rowData[3];

    }
}
