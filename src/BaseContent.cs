/*
 * Base for config rows that fill Id and other fields from string cells.
 */
using System.Collections.Generic;


/// <summary>
/// 基础内容描述
/// </summary>
public abstract class BaseContent
{
    public int Id;
    public abstract void FormatTxtData(List<string> rowData);
}
