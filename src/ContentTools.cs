/*
 * Parses table cells: list cells are split on '|' and each piece is read with int.Parse or
 * float.Parse, and the Vector3 parser is built on the float list parser. A piece that is not a
 * number makes the parse throw.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 配置表单元格解析
/// </summary>
public static class ContentTools
{
    private const char SPLIT = '|';

    /// <summary>
    /// "1"为真 "0"为假
    /// </summary>
    public static bool FormatStringToBool(string str)
    {
        // Any nonzero integer counts as true, so "2" gives true just as "1" does.
        return int.Parse(str) != 0;
    }

    /// <summary>
    /// "x|y|z"
    /// </summary>
    public static Vector3 FormatStringToVector3(string str)
    {
        List<float> list = FormatStringToFloatList(str);
        // Only the first three pieces are used, so "1|2|3|4" gives (1, 2, 3).
        return new Vector3(list[0], list[1], list[2]);
    }

    /// <summary>
    /// "1|2|3" 空串为空表
    /// </summary>
    public static List<int> FormatStringToIntList(string str)
    {
        List<int> list = new List<int>();
        if (string.IsNullOrEmpty(str)) return list;
        foreach (string s in str.Split(SPLIT))
        {
            list.Add(int.Parse(s));
        }
        return list;
    }

    /// <summary>
    /// "1|1.1|1.2"
    /// </summary>
    public static List<float> FormatStringToFloatList(string str)
    {
        List<float> list = new List<float>();
        foreach (string s in str.Split(SPLIT))
        {
            list.Add(float.Parse(s));
        }
        return list;
    }
}
