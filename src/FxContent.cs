/*
 * Fills an effect row from table columns: 0 is the id, 2 the prefab path and 3 the life time.
 * Column 1 is not read.
 */
using System.Collections.Generic;

/// <summary>
/// 特效配置
/// </summary>
public class FxContent : BaseContent
{
    public string PrefabPath;
    public float LifeTime;  //自动回收秒数 0为手动停止

    public override void FormatTxtData(List<string> rowData)
    {
        Id = int.Parse(rowData[0]);
        PrefabPath = rowData[2];
        LifeTime = float.Parse(rowData[3]);
    }
}
