/*
 * Parses one loading mini game row: the count of each cargo kind from columns 2 through 6,
 * skipping column 1. A cell that is not an integer makes int.Parse throw.
 */
using System.Collections.Generic;

/// <summary>
/// 装货小游戏配置 每种货物的数量
/// </summary>
public class ShipmentConfigContent : BaseContent
{
    public int BigBoxCount;
    public int SmallBoxCount;
    public int RedOilDrumCount;
    public int WhiteOilDrumCount;
    public int WoodCount;

    public override void FormatTxtData(List<string> rowData)
    {
        Id = int.Parse(rowData[0]);
        BigBoxCount = int.Parse(rowData[2]);
        SmallBoxCount = int.Parse(rowData[3]);
        RedOilDrumCount = int.Parse(rowData[4]);
        WhiteOilDrumCount = int.Parse(rowData[5]);
        WoodCount = int.Parse(rowData[6]);
    }
}
