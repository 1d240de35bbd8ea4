/*
 * Fills one shop product from a table row, reading columns by position.
 */
using System.Collections.Generic;

/// <summary>
/// 商店商品配置
/// </summary>
public class AlneNorProduct : BaseContent
{
    public int ProductSort; //1金币 2体力 3去广告
    public bool IsFree;     //看视频免费领取
    public bool IsHot;
    public float Price;
    public float OldPrice;
    public int Count;

    public override void FormatTxtData(List<string> rowData)
    {
        // Column 1 is not read. float.Parse uses the current culture's decimal separator.
        Id = int.Parse(rowData[0]);
        ProductSort = int.Parse(rowData[2]);
        IsFree = ContentTools.FormatStringToBool(rowData[3]);
        IsHot = ContentTools.FormatStringToBool(rowData[4]);
        Price = float.Parse(rowData[5]);
        OldPrice = float.Parse(rowData[6]);
        Count = int.Parse(rowData[7]);
    }
}
