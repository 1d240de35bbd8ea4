/*
 * Holds one localized text row: the integer key comes from column 0, and the text from the chosen
 * column with literal backslash-n sequences turned into line breaks.
 */
using System.Collections.Generic;

public class LanguageContent
{

    public int Key;
    public string Value;

    public LanguageContent(List<string> rowData, int index)
    {
        FormatLanguageData(rowData, index);
    }

    public void FormatLanguageData(List<string> rowData, int index)
    {
        Key = int.Parse(rowData[0]);
        Value = rowData[index].Replace("\\n", "\n");
    }

}
