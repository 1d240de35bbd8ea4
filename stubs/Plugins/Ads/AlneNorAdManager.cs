// Stand-in of an outside ad / billing / analytics SDK wrapper (AlneNor) that the game calls but does
// not hold. A rewarded video is always ready and is reported watched to completion; interstitials
// and native ads show nothing; tracked events are written to the console; a purchase is never paid
// and is answered as a failed payment.
using System;
using UnityEngine;

public class AlneNorAdManager
{
    // 视频看完的结果码
    private const int VIDEO_FINISHED = 1;

    private static AlneNorAdManager _instance;

    public static AlneNorAdManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new AlneNorAdManager();
            }
            return _instance;
        }
    }

    public bool HaveVideo(string pageType)
    {
        return true;
    }

    public void ShowVideo(string pageType, Action<int> onFinish)
    {
        Debug.Log("AlneNor ShowVideo " + pageType + ": watched to the end");
        if (onFinish != null)
        {
            onFinish(VIDEO_FINISHED);
        }
    }

    public void ShowInterstitial(string pageType)
    {
        Debug.Log("AlneNor ShowInterstitial " + pageType + ": nothing shown");
    }

    public void ShowNative(float width, float height, float x, float y, string pageType = "native")
    {
        Debug.Log("AlneNor ShowNative " + pageType + ": nothing shown");
    }

    public void HideNative()
    {
        Debug.Log("AlneNor HideNative");
    }

    public void TrackEvent(string token, bool isOnce = false)
    {
        Debug.Log("AlneNor TrackEvent " + token + (isOnce ? " (once)" : ""));
    }

    // 不会付款：按支付失败回给游戏
    public void InPurchasing(int itemId)
    {
        Debug.Log("AlneNor InPurchasing " + itemId + ": not paid");
        InPurchaseManager.Instance.PurchaseResult("fail_0");
    }
}
