/*
 * Offers a rewarded video that tries the vehicle whose id is one above the current one and
 * restarts the mission. Closing stores true through SetExtraTimeAndRecommend and opens the failed
 * dialog. HasWatchAdTimes is set from the stored video count in Init and cleared when the button's
 * count reaches zero. As with the other windows, the out clip's end event calls Hide.
 */
using CitySimulation;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// 推荐物流车4M
/// </summary>
public class NormalPickPatientRecommendDialog : BaseDialog<NormalPickPatientRecommendDialog>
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
    public bool HasWatchAdTimes;

    /// <summary>
    /// Starts true and only gates the tracking event in AfterShow.
    /// </summary>
    private bool _isAdShow = true;
    public override void Init()
    {
        base.Init();

        _txtTitle = PanelTran.Find("Window/Title/TxtTitle").GetComponent<Text>();
        _txtInfo = PanelTran.Find("Window/TxtInfo").GetComponent<Text>();
        _btnClose = PanelTran.Find("Window/BtnClose").GetComponent<MultiImageButton>();
        _btnWatchAd = PanelTran.Find("Window/BtnLayout/BtnWatchVideo").GetComponent<LimitButton>();
        _btnWatchAd.OnCountZeroEvent += LimitButtonCountZero;
        _btnWatchAd.SetButtonType(LimitButton.LimitButtonType.Recommend);
        _anim = PanelTran.GetComponent<Animation>();

        _btnWatchAd.LimitClick(() => { OnBtnClick(_btnWatchAd); });
        _btnClose.onClick.AddListener(() => { OnBtnClick(_btnClose); });

        var animationEventLoader = AnimationEventLoader.BuildBind(_anim);
        animationEventLoader.AddAnimationEvent(_anim.GetClip(ANIM_WINDOW_Out), 1, Hide);

        int count = 0;
        // Reads the stored count for the Recommend type into count through the ref parameter.
        // HasWatchAdTimes becomes true only when that count is positive; otherwise it keeps its
        // default of false.
        PlayerPrefsTools.UseVideoTimes(LimitButton.LimitButtonType.Recommend, ref count, false);
        if (count > 0)
        {
            HasWatchAdTimes = true;
        }
    }

    /// <summary>
    /// Once the button's count runs out, both flags are cleared, so later shows skip the tracking
    /// event.
    /// </summary>
    private void LimitButtonCountZero()
    {
        HasWatchAdTimes = false;
        _isAdShow = false;
    }

    public override void AfterShow()
    {
        base.AfterShow();

        _txtTitle.text = LanguageManager.Instance.GetValue(1031001);
        _txtInfo.text = LanguageManager.Instance.GetValue(1031002);
        _btnWatchAd.SetText = LanguageManager.Instance.GetValue(1031003);

        if (_isAdShow)
        {
            AlneNorAdManager.Instance.TrackEvent("ymdq43", false);
        }
    }

    /// <summary>
    /// 显示推荐弹窗动画
    /// </summary>
    public void ShowByAnim()
    {
        Show(true);
        _anim.Play(ANIM_WINDOW_IN);
    }

    /// <summary>
    /// 隐藏推荐弹窗动画
    /// </summary>
    public void HideByAnim()
    {
        _anim.Play(ANIM_WINDOW_Out);
    }

    public override void Hide()
    {
        base.Hide();
    }

    protected override void OnBtnClick(Button btn)
    {
        base.OnBtnClick(btn);

        if (btn == _btnWatchAd)
        {
            // In the reward callback, a current VehicleId of 3 tries vehicle 4. The trial is
            // requested before the mission restarts, and the callback's value is ignored.
            AlneNorAdManager.Instance.ShowVideo("video", (value) =>
            {
                //开启推荐更好的车
                BaseSinglton<VehicleManager>.Instance.TryVehicle(BaseSinglton<VehicleManager>.Instance.CurVehicleData.VehicleId + 1);
                BaseSinglton<MissionManager>.Instance.ReStartCurMission();
            });
        }
        else if (btn == _btnClose)
        {
            // Closing stores true here, while the extra-time dialog's close stores false; both
            // then open the failed dialog.
            PlayerPrefsTools.SetExtraTimeAndRecommend(true);
            NormalPickPatientFailedDialog.Instance.ShowByAnim();
        }
    }
}
