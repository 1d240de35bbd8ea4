/*
 * Parses one plot dialogue line: language ids for the prefix, speaker name and text, which are
 * resolved through LanguageManager on every read, plus whether the dialogue continues and the next
 * line's id.
 */
using System.Collections.Generic;

/// <summary>
/// 剧情对话配置 文本为多语言Id
/// </summary>
public class PlotContent : BaseContent
{
    public int PrefixId;
    public int NameId;
    public int PlotDesId;
    public bool HaveNextPlot;
    public int NextPlotId;
    public string Prefix => LanguageManager.Instance.GetValue(PrefixId);
    public string Name => LanguageManager.Instance.GetValue(NameId);
    public string PlotDes => LanguageManager.Instance.GetValue(PlotDesId);

    public override void FormatTxtData(List<string> rowData)
    {
        Id = int.Parse(rowData[0]);
        PrefixId = int.Parse(rowData[2]);
        NameId = int.Parse(rowData[3]);
        PlotDesId = int.Parse(rowData[4]);
        HaveNextPlot = ContentTools.FormatStringToBool(rowData[5]);
        // This column is parsed even when HaveNextPlot is false, so it must hold an integer.
        NextPlotId = int.Parse(rowData[6]);
    }
}
