/*
 * Drives a three-stage ad overlay by animation. ShowAD, RewardAD and HideAD each store an optional
 * callback and play their own clip, and Init binds an event at time 1 of each clip to the matching
 * Invoke method, which calls the stored callback if one is set. Callbacks therefore run when the
 * clip reaches that point, not when the method is called.
 */
using UnityEngine;
using Rennelia.Framework;

/// <summary>
/// 廣告顯示
/// </summary>
public class AdDialog : BaseDialog<AdDialog>
{
    private Animation _anim;

    private const string UI_AD_SHOW = "UI_AD_In";
    private const string UI_AD_REWARD = "UI_AD_Back1";
    private const string UI_AD_HIDE = "UI_AD_Out";

    public delegate void OnAnimEventHandle();

    /// <summary>
    /// Each handle holds the latest callback for its stage; a later call replaces it and passing
    /// null clears it.
    /// </summary>
    private OnAnimEventHandle _showADHandle;
    private OnAnimEventHandle _rewardADHandle;
    private OnAnimEventHandle _hideADHandle;

    /// <summary>
    /// 初始化
    /// </summary>
    public override void Init()
    {
        base.Init();

        Debug.Log(PanelTran.name);
        _anim = PanelTran.GetComponent<Animation>();
        AnimationEventLoader loader = AnimationEventLoader.BuildBind(_anim);
        loader.AddAnimationEvent(_anim.GetClip(UI_AD_SHOW), 1f, InvokeShowAD);
        loader.AddAnimationEvent(_anim.GetClip(UI_AD_REWARD), 1f, InvokeRewardAD);
        loader.AddAnimationEvent(_anim.GetClip(UI_AD_HIDE), 1f, InvokeHideAD);
    }

    /// <summary>
    /// 顯示廣告
    /// </summary>
    public void ShowAD(OnAnimEventHandle showADHandle = null)
    {
        Show();
        // Callback is stored before Play so it is in place when the clip event fires.
        this._showADHandle = showADHandle;
        _anim.Play(UI_AD_SHOW);
    }

    /// <summary>
    /// 顯示廣告调用回調
    /// </summary>
    public void InvokeShowAD()
    {
        if (_showADHandle != null)
        {
            _showADHandle();
        }
    }

    /// <summary>
    /// 播放廣告結束
    /// </summary>
    public void RewardAD(OnAnimEventHandle rewardADHandle = null)
    {
        // Unlike ShowAD, this does not call Show.
        this._rewardADHandle = rewardADHandle;
        _anim.Play(UI_AD_REWARD);
    }

    /// <summary>
    /// 回調
    /// </summary>
    public void InvokeRewardAD()
    {
        if (_rewardADHandle != null)
        {
            _rewardADHandle();
        }
    }

    /// <summary>
    /// 隱藏廣告
    /// </summary>
    public void HideAD(OnAnimEventHandle hideADHandle = null)
    {
        this._hideADHandle = hideADHandle;
        // Plays only the out-clip; this method does not call Hide.
        _anim.Play(UI_AD_HIDE);
    }

    /// <summary>
    /// 回調
    /// </summary>
    public void InvokeHideAD()
    {
        if (_hideADHandle != null)
        {
            _hideADHandle();
        }
    }
}
