/*
 * GetComponent shorthands on Transform for the UI widgets panels look up.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Transform扩展方法
/// </summary>
public static class TransformExtension
{
    public static Text GetTxt(this Transform tran)
    {
        return tran.GetComponent<Text>();
    }

    public static Image GetImg(this Transform tran)
    {
        return tran.GetComponent<Image>();
    }

    public static Button GetBtn(this Transform tran)
    {
        return tran.GetComponent<Button>();
    }

    public static MultiImageButton GetBtnWithMultiImage(this Transform tran)
    {
        return tran.GetComponent<MultiImageButton>();
    }
}
