/*
 * Offers the player extra mission time in exchange for a rewarded video, or a close path that
 * opens the failed dialog. Init looks up the widgets under PanelTran and routes both buttons into
 * OnBtnClick. It also binds Hide to an event on the out clip, so HideByAnim only starts the clip
 * and the panel hides when that event fires. AfterShow refills the texts each time the dialog is
 * shown.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// 额外时间弹窗
/// </summary>
public class NormalPickPatientExtraTimeDialog : BaseDialog<NormalPickPatientExtraTimeDialog>
{
    /// <summary>
    /// 窗口进入动画
    /// </summary>
    private const string ANIM_WINDOW_IN = "UI_Window_In";

    /// <summary>
    /// 窗口出去动画
    /// </summary>
    private const string ANIM_WINDOW_Out = "UI_Window_Out";

    // 标题
    private Text _txtTitle;

    // 提示文本
    private Text _txtInfo;

    // 看广告
    private LimitButton _btnWatchAd;

    // 关闭按钮
    private MultiImageButton _btnClose;

    // 动作
    private Animation _anim;

    // 是否还有广告次数
    public bool HasWatchAdTimes = true;
    /// <summary>
    /// Starts true and is cleared by LimitButtonCountZero once the watch-ad button's count runs
    /// out. It only gates the tracking event in AfterShow.
    /// </summary>
    private bool _isAdShow = true;

    public override void Init()
    {
        base.Init();

        _txtTitle = PanelTran.Find("Window/Title/TxtTitle").GetComponent<Text>();
        _txtInfo = PanelTran.Find("Window/TxtInfo").GetComponent<Text>();
        _btnClose = PanelTran.Find("Window/BtnClose").GetComponent<MultiImageButton>();
        _btnWatchAd = PanelTran.Find("Window/BtnLayout/BtnWatchVideo").GetComponent<LimitButton>();
        // Subscribing here in Init, before any click is possible, lets the count-zero notification
        // reach _isAdShow.
        _btnWatchAd.OnCountZeroEvent += LimitButtonCountZero;
        _btnWatchAd.SetButtonType(LimitButton.LimitButtonType.ExtraTime);
        _anim = PanelTran.GetComponent<Animation>();

        _btnWatchAd.LimitClick(() => { OnBtnClick(_btnWatchAd); });
        _btnClose.onClick.AddListener(() => { OnBtnClick(_btnClose); });

        var animationEventLoader = AnimationEventLoader.BuildBind(_anim);
        // Hide is called from this animation event rather than from HideByAnim, so the panel stays
        // up until the out clip reaches the event.
        animationEventLoader.AddAnimationEvent(_anim.GetClip(ANIM_WINDOW_Out), 1, Hide);
    }

    public override void AfterShow()
    {
        base.AfterShow();

        _txtTitle.text = LanguageManager.Instance.GetValue(1030001);
        _txtInfo.text = LanguageManager.Instance.GetValue(1030002);
        _btnWatchAd.SetText = LanguageManager.Instance.GetValue(1030001);

        if (_isAdShow)
        {
            AlneNorAdManager.Instance.TrackEvent("nsd3c7", false);
        }
    }

    /// <summary>
    /// 显示额外时间动画
    /// </summary>
    public void ShowByAnim()
    {
        Show(true);
        _anim.Play(ANIM_WINDOW_IN);
    }

    /// <summary>
    /// 隐藏额外时间动画
    /// </summary>
    public void HideByAnim()
    {
        _anim.Play(ANIM_WINDOW_Out);
    }

    public override void Hide()
    {
        base.Hide();
    }

    private void LimitButtonCountZero()
    {
        _isAdShow = false;
    }

    protected override void OnBtnClick(Button btn)
    {
        base.OnBtnClick(btn);

        if (btn == _btnWatchAd)
        {
            // Both the current mission and its OnExtraTime delegate must be set. Otherwise the
            // watch-ad click does nothing beyond the base handling.
            if (BaseSinglton<MissionManager>.Instance.CurMission != null && BaseSinglton<MissionManager>.Instance.CurMission.OnExtraTime != null)
            {
                // The reward callback ignores its value, grants the extra time, then starts the
                // out clip, whose event hides the dialog.
                AlneNorAdManager.Instance.ShowVideo("video", (value) =>
                {
                    BaseSinglton<MissionManager>.Instance.CurMission.OnExtraTime();
                    HideByAnim();
                });
            }
        }
        else if (btn == _btnClose)
        {
            // Closing stores false through SetExtraTimeAndRecommend, whereas the recommend
            // dialog's close stores true. Both then open the failed dialog.
            PlayerPrefsTools.SetExtraTimeAndRecommend(false);
            NormalPickPatientFailedDialog.Instance.ShowByAnim();
        }
    }
}
