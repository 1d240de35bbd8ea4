/*
 * Base for dialogs that show ads, adding banner display and a rewarded-video flow on top of
 * BaseDialog.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Rennelia.Framework;

/// <summary>
/// 廣告基類
/// </summary>
public class BaseAdDialog<T> : BaseDialog<T> where T : new()
{
    public enum AdType
    {
        Interstitial,
        Banner,
        Video
    }

    public void AfterShow(AdType adType, string page)
    {
        if (adType == AdType.Banner)
        {
            // Only the Banner type does anything, placing the banner at QiXunSdk.TOP for the given
            // page.
            QiXunAdManager.Instance.ShowBanner(QiXunSdk.TOP, page);
        }
    }

    public void ShowVideo(string pageType, BounsTipsType bounsTipsType, int rewardCount, Action<int> action)
    {
        AdDialog.Instance.ShowAD(() =>
        {
        });
    }

    public void ShowVideo(string pageType, BounsTipsType bounsTipsType, int rewardCount, Action action)
    {
        QiXunAdManager.Instance.ShowVideo(pageType, (value) =>
        {
            // After the video callback, GetBonusDialog shows the reward tips, and only then is
            // action invoked.
            GetBonusDialog.Instance.PaddingTips(bounsTipsType, rewardCount, () =>
            {
                action.Invoke();
            });
        });
    }

    public override void AfterHide()
    {
        base.AfterHide();
    }
}
