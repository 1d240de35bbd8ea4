/*
 * Reads a minimap icon row: name id from column 2, MapIconType from 3, icon path from 4, local
 * position parsed by ContentTools from 5, and width and height from 6 and 7.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 小地图中的图标配置
/// </summary>
public class MapIconContent : BaseContent
{
    public MapIconType MapIconType;
    public int NameId;
    public string IconPath;
    public Vector3 LocalPosition;
    public int Width;
    public int Height;
    public override void FormatTxtData(List<string> rowData)
    {
        Id = int.Parse(rowData[0]);
        NameId = int.Parse(rowData[2]);
        MapIconType = (MapIconType)int.Parse(rowData[3]);
        IconPath = rowData[4];
        LocalPosition = ContentTools.FormatStringToVector3(rowData[5]);
        Width = int.Parse(rowData[6]);
        Height = int.Parse(rowData[7]);
    }
}
