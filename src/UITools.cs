/*
 * Small UI helpers: sprites from Resources and rich-text colour tags.
 */
using UnityEngine;

/// <summary>
/// UI工具类
/// </summary>
public static class UITools
{
    /// <summary>
    /// 从Resources加载图片
    /// </summary>
    public static Sprite LoadSprite(string path)
    {
        return Resources.Load<Sprite>(path);
    }

    /// <summary>
    /// 给文字加富文本颜色，hexColor如"#FF9400FF"
    /// </summary>
    public static string SetTxtColor(string hexColor, string txt)
    {
        return "<color=" + hexColor + ">" + txt + "</color>";
    }
}
