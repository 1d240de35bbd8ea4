/*
 * Drives a full-screen curtain for scene and level transitions, with three entry points: an
 * instant black cover, a show animation and a complete interlude. Callbacks are stored in fields
 * when a transition starts and are invoked later by animation events that Init binds to the clips,
 * so Init must run before any play method.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;
using LevelState;

/// <summary>
/// 帘子(转场动画)
/// </summary>
public class CurtainDialog : BaseDialog<CurtainDialog>
{
    public delegate void OnAnimEventHandle();

    /// <summary>
    /// Each handler stays set until the next call assigns it. Passing null for the end handler in
    /// PlayCompleteInterlude clears an earlier one.
    /// </summary>
    private OnAnimEventHandle _onCurtainBlackHandle = null; //转场黑屏后Handle
    private OnAnimEventHandle _onCurtainEndHandle = null; //转场全部结束后Handle
    private OnAnimEventHandle _onCurtainAnimHideEndHandle = null;
    private Animation _anim;

    const string ANIM_NAME_SHOW = "CurtainShow";
    const string ANIM_NAME_HIDE = "CurtainHide";
    const string ANIM_NAME_COMPLETE = "CurtainCompleteInterlude";

    public override void Init()
    {
        base.Init();

        _anim = PanelTran.GetComponent<Animation>();
        InitAnimEvent();
    }

    public override void CanvasShowLogic()
    {
        // The curtain starts fully transparent but already blocks clicks, so input below it is cut
        // off even while it is still invisible.
        _canvasGroup.blocksRaycasts = true;
        _canvasGroup.alpha = 0;
    }

    /// <summary>
    /// (载入关卡时用)播放纯黑幕布
    /// </summary>
    public void ShowBlackCurtain()
    {
        Show();
        // Written after Show() so the curtain is opaque at once instead of through an animation.
        _canvasGroup.alpha = 1;
    }

    /// <summary>
    /// (载入关卡时用)会动态的幕布
    /// </summary>
    public void PlayShowCurtain()
    {
        Show();
        _anim.Play(ANIM_NAME_SHOW);
    }

    public void PlayHideCurtain(OnAnimEventHandle onAnimEndHandle)
    {
        // PlayHideCurtain does not call Show(). OnAnimHideEnd hides the dialog when the hide clip
        // ends.
        _onCurtainAnimHideEndHandle = onAnimEndHandle;
        _anim.Play(ANIM_NAME_HIDE);
    }

    /// <summary>
    /// 切换场景时用
    /// </summary>
    /// <param name="onShowBlackHandle">幕布为黑色时事件</param>
    /// <param name="onEndShowCurtainHandle">转场全部结束时事件</param>
    public void PlayCompleteInterlude(OnAnimEventHandle onShowBlackHandle, OnAnimEventHandle onEndShowCurtainHandle = null)
    {
        _onCurtainBlackHandle = onShowBlackHandle;
        _onCurtainEndHandle = onEndShowCurtainHandle;

        Show();
        _anim.Play(ANIM_NAME_COMPLETE);
    }

    private void OnCompleteInterludeMid()
    {
        if (_onCurtainBlackHandle != null)
            _onCurtainBlackHandle();
    }

    private void OnCompleteInterludeLast()
    {
        // The end callback runs while the dialog is still shown and Hide() comes after it.
        // OnAnimHideEnd uses the opposite order.
        if (_onCurtainEndHandle != null)
            _onCurtainEndHandle();

        Hide();
    }

    private void OnAnimHideEnd()
    {
        Hide();
        if (_onCurtainAnimHideEndHandle != null)
            _onCurtainAnimHideEndHandle();
    }


    public override void SetHierarchy(bool isLast, int index = 0)
    {
        base.SetHierarchy(isLast, index);
    }

    private void InitAnimEvent()
    {
        AnimationClip clip = _anim.GetClip(ANIM_NAME_COMPLETE);
        AnimationEventLoader eventLoader = AnimationEventLoader.BuildBind(_anim);
        // The event at 0.5 fires the black-screen callback, and the event at 1 finishes the
        // interlude.
        eventLoader.AddAnimationEvent(clip, 0.5f, OnCompleteInterludeMid);
        eventLoader.AddAnimationEvent(clip, 1, OnCompleteInterludeLast);

        eventLoader.AddAnimationEvent(_anim.GetClip(ANIM_NAME_HIDE), 1, OnAnimHideEnd);
    }
}
