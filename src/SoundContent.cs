/*
 * Fills one sound configuration row from text columns. Column 0 is the id and columns 2 to 6 give
 * path, type, play-on-awake, loop and volume. Column 1 is not read.
 */
using System.Collections.Generic;

public class SoundContent : BaseContent
{
    public string AudioPath;
    public SoundType SoundType;
    public bool IsPlayAwake;
    public bool IsLoop;
    public float Volume;

    public override void FormatTxtData(List<string> rowData)
    {
        Id = int.Parse(rowData[0]);
        AudioPath = rowData[2];
        SoundType = (SoundType)int.Parse(rowData[3]);
        IsPlayAwake = ContentTools.FormatStringToBool(rowData[4]);
        IsLoop = ContentTools.FormatStringToBool(rowData[5]);
        Volume = float.Parse(rowData[6]);
    }
}
