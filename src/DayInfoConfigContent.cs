/*
 * Reads a day reward row, taking the day count from column 2 and the money amount from column 3.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 天数奖励配置
/// </summary>
public class DayInfoConfigContent : BaseContent
{
    public int ITEMID;
    public int DAYS;
    public int MONEY;


    public override void FormatTxtData(List<string> rowData)
    {
        Id = int.Parse(rowData[0]);
        DAYS = int.Parse(rowData[2]);
        MONEY = int.Parse(rowData[3]);
    }
}
