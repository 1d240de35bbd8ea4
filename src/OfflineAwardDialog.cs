/*
 * Runs the offline reward panel. Each AfterShow computes an extra amount from the seconds between
 * the last and the current login, then shows base 100 plus that extra in a text and a slider.
 * Watching a video through the limited button grants that money, shows a notice and closes; close
 * only plays the out clip, whose end event hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 离线奖励
/// </summary>
public class OfflineAwardDialog : BaseDialog<OfflineAwardDialog>
{
    const string ANIM_NAME_IN = "UI_Window_Role_In";
    const string ANIM_NAME_OUT = "UI_Window_Role_Out";

    //标题
    Text _txtTitle;
    Text _txtItemCount;

    Text _txtCenterTips;
    Text _txtDes;

    Button _btnClose;
    LimitButton _btnWatchAd;

    Animation _anim;
    Slider _sliderOffLineTimeReward;

    /// <summary>
    /// Both are recomputed on every AfterShow; RewardCount is the amount above the base 100.
    /// </summary>
    int OfflineTimeInterval;
    int RewardCount;

    bool _isAdShow = true;

    public override void Init()
    {
        base.Init();
        _txtTitle = PanelTran.Find("Window/Title/TxtTitle").GetComponent<Text>();
        _txtItemCount = PanelTran.Find("Window/DetailInfo/Slider/Fill/OfflineMoney/TxtValue").GetComponent<Text>();
        _txtCenterTips = PanelTran.Find("Window/DetailInfo/TxtContent").GetComponent<Text>();
        _txtDes = PanelTran.Find("Window/DetailInfo/Slider/BaseAward/Text").GetComponent<Text>();
        _btnClose = PanelTran.Find("Window/BtnClose").GetComponent<Button>();

        _btnWatchAd = PanelTran.Find("Window/BtnLayout/BtnWatchAd").GetComponent<LimitButton>();
        _btnWatchAd.OnCountZeroEvent = OnCountZero;
        _btnWatchAd.SetButtonType(LimitButton.LimitButtonType.Offline);
        _sliderOffLineTimeReward = PanelTran.Find("Window/DetailInfo/Slider").GetComponent<Slider>();

        _anim = PanelTran.GetComponent<Animation>();

        _btnClose.onClick.AddListener(() => OnBtnClick(_btnClose));
        _btnWatchAd.LimitClick(()=>OnBtnClick(_btnWatchAd));

        AnimationEventLoader loader = AnimationEventLoader.BuildBind(_anim, false);
        loader.AddAnimationEvent(_anim.GetClip(ANIM_NAME_OUT), 1, OnHideAnimEnd);
    }

    /// <summary>
    /// Only stops the tracking event in AfterShow; the button itself stays active here.
    /// </summary>
    private void OnCountZero()
    {
        _isAdShow = false;
    }

    public override void CanvasShowLogic()
    {
        base.CanvasShowLogic();
        PlayAnimIn();
    }

    public override void CanvasHideLogic()
    {
        if (_anim != null)
        {
            _anim.Stop();
        }
        base.CanvasHideLogic();
    }

    /// <summary>
    /// 界面显示完成(在界面动画播放完毕)
    /// </summary>
    public override void AfterShow()
    {
        base.AfterShow();

        _txtTitle.text = LanguageManager.Instance.GetValue(9003001);
        _txtCenterTips.text = LanguageManager.Instance.GetValue(9003002);
        _btnWatchAd.SetText = LanguageManager.Instance.GetValue(9003003);

        // With 3600 s away, (3600-300)/60 gives 55, so 155 is shown. Under 300 s the result is
        // negative and clamps to 0, giving 100. The 13000 s cap gives 211, which clamps to 200, so
        // at most 300.
        OfflineTimeInterval = (int) (GameConfig.LoginTime - GameConfig.LastLoginTime).TotalSeconds;
        OfflineTimeInterval = Mathf.Clamp(OfflineTimeInterval, 0, 13000);
        RewardCount = (OfflineTimeInterval-300) / 60;
        RewardCount = Mathf.Clamp(RewardCount, 0, 200);
        _txtItemCount.text = (RewardCount + 100).ToString();
        _sliderOffLineTimeReward.value = RewardCount + 100;

        if (_isAdShow)
        {
            AlneNorAdManager.Instance.TrackEvent("1wqrne", false);
        }
    }

    public override void AfterHide()
    {
        base.AfterHide();
    }

    /// <summary>
    /// 按钮点击(在动画播放完成之后)
    /// </summary>
    /// <param name="btn"></param>
    protected override void OnBtnClick(Button btn)
    {
        base.OnBtnClick(btn);

        UISounds.Instance.PlaySound(UISounds.UISoundType.BtnClick);

        if (btn == _btnClose)
        {
            HideByAnim();
        }
        else if (btn == _btnWatchAd)
        {
            // The granted amount uses RewardCount from the last AfterShow, matching the number on
            // screen.
            AlneNorAdManager.Instance.ShowVideo("video",(onFinish) => {
                SaveDataManager.Instance.AddMoney(100 + RewardCount);
                InformDialog.Instance.ShowInformOnly(LanguageManager.Instance.GetValue(8002005), false,3);
                HideByAnim();
            });
        }
    }

    void PlayAnimIn()
    {
        _anim.Play(ANIM_NAME_IN);
    }

    void HideByAnim()
    {
        // Only a visible panel plays the out clip, so repeated hide calls do not restart it.
        if (_isVisible)
        {
            _anim.Play(ANIM_NAME_OUT);
        }
    }

    void OnHideAnimEnd()
    {
        Hide();
    }
}
