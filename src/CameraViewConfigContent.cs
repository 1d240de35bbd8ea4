/*
 * Holds one camera view setting read from a text table row: default and extreme follow distance,
 * height and view-point rotation offset, lerp speeds, and height and distance limits.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 摄像机视角配置
/// </summary>
public class CameraViewConfigContent : BaseContent
{
    public float DefaultDistance;
    public float DefaultHeight;
    public float DefaultViewPointRotaOffset;
    public float FollowRotaLerpSpeed;
    public float ViewVerticalRotaLerpSpeed;
    public float FollowMoveLerpSpeed;
    public float MaxHeight;
    public float MinDistance;
    public float ExtremeDistance;
    public float ExtremeHeight;
    public float ExtremeViewPointRotaOffset;
    public override void FormatTxtData(List<string> rowData)
    {
        // Column 1 is not read; columns 2–12 map in order onto the floats, parsed with the current
        // culture, and a short row throws ArgumentOutOfRangeException.
        Id = int.Parse(rowData[0]);
        DefaultDistance = float.Parse(rowData[2]);
        DefaultHeight = float.Parse(rowData[3]);
        DefaultViewPointRotaOffset = float.Parse(rowData[4]);
        FollowRotaLerpSpeed = float.Parse(rowData[5]);
        ViewVerticalRotaLerpSpeed = float.Parse(rowData[6]);
        FollowMoveLerpSpeed = float.Parse(rowData[7]);
        MaxHeight = float.Parse(rowData[8]);
        MinDistance = float.Parse(rowData[9]);
        ExtremeDistance = float.Parse(rowData[10]);
        ExtremeHeight = float.Parse(rowData[11]);
        ExtremeViewPointRotaOffset = float.Parse(rowData[12]);
    }
}
