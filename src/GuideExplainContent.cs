/*
 * Reads a guide explanation step: ids for its localized image path and text, and whether another
 * step follows and which one.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 引导说明配置
/// </summary>
public class GuideExplainContent : BaseContent
{
    public int ImageExplainId;
    public int TxtExplainId;
    /// <summary>
    /// Looked up through LanguageManager on every read rather than stored.
    /// </summary>
    public string ExplainTxt => LanguageManager.Instance.GetValue(TxtExplainId);
    public bool HaveNext;
    public int NextGuideExplainId;
    public string ImagePath => LanguageManager.Instance.GetValue(ImageExplainId);

    public override void FormatTxtData(List<string> rowData)
    {
        Id = int.Parse(rowData[0]);
        ImageExplainId = int.Parse(rowData[2]);
        TxtExplainId = int.Parse(rowData[3]);
        HaveNext = ContentTools.FormatStringToBool(rowData[4]);
        // Parsed even when HaveNext is false, so the column still needs an integer.
        NextGuideExplainId = int.Parse(rowData[5]);
    }
}
