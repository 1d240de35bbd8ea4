// Stand-in of an outside ad SDK wrapper (QiXun) that the game calls but does not hold: banners show
// nothing, a rewarded video is reported watched to completion.
using System;
using UnityEngine;

public class QiXunAdManager
{
    // 视频看完的结果码
    private const int VIDEO_FINISHED = 1;

    private static QiXunAdManager _instance;

    public static QiXunAdManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new QiXunAdManager();
            }
            return _instance;
        }
    }

    public void ShowBanner(int position, string pageType)
    {
        Debug.Log("QiXun ShowBanner " + pageType + ": nothing shown");
    }

    public void ShowVideo(string pageType, Action<int> onFinish)
    {
        Debug.Log("QiXun ShowVideo " + pageType + ": watched to the end");
        if (onFinish != null)
        {
            onFinish(VIDEO_FINISHED);
        }
    }
}

// Stand-in of the same SDK's constants: banner positions.
public static class QiXunSdk
{
    public const int TOP = 0;
}
