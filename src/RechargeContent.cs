/*
 * Parses one in-app goods row: id, goods type, granted property and amount, from columns 0, 2, 3
 * and 4.
 */
using System.Collections.Generic;

/// <summary>
/// 内购商品配置
/// </summary>
public class RechargeContent : BaseContent
{
    public int GoodsType;       //1消耗 2非消耗 3订阅
    public int GoodsProperty;   //1金币
    public int GoodsCount;

    public override void FormatTxtData(List<string> rowData)
    {
        Id = int.Parse(rowData[0]);
        GoodsType = int.Parse(rowData[2]);
        GoodsProperty = int.Parse(rowData[3]);
        GoodsCount = int.Parse(rowData[4]);
    }
}
