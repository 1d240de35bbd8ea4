/*
 * Shows a mission result panel with the level name, the best recorded time, and three actions.
 * Give up plays the out clip and returns to the main menu. Try again restarts the mission after a
 * rewarded video, while the no-ads button starts a purchase. A native ad rectangle is computed
 * once in Init from two marker transforms. ShowByAnim displays the ad, and it is hidden on give
 * up, on the retry reward, and in HideByAnim. An event at the end of the out clip calls Hide, so
 * hiding waits for the animation.
 */
using CitySimulation;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// 失败时的弹窗
/// </summary>
public class NormalPickPatientFailedDialog : BaseDialog<NormalPickPatientFailedDialog>
{
    /// <summary>
    /// 动画入的动画片段
    /// </summary>
    private const string ANIM_NAME_IN = "UI_Window_Role_In";

    /// <summary>
    /// 动画出的动画片段
    /// </summary>
    private const string ANIM_NAME_OUT = "UI_Window_Role_Out";

    // 标题
    private Text _txtTitle;

    // 等级.
    private Text _txtLevel;

    // 记录标题
    private Text _txtRecordTitle;

    // 记录时间
    private Text _txtRecord;

    // 中心提示
    private Text _txtCenterTips;

    // 描述
    private Text _txtDes;

    // 放弃按钮
    private MultiImageButton _btnGiveUp;

    // 按钮文本
    private Text _txtBtnGiveUp;

    // 重试按钮
    private LimitButton _btnTryAgain;

    // 失败动画
    private Animation _anim;

    // Native 广告容器
    private Transform _nativeAd;

    // 左下点
    private Transform _nativeLeftDownPos;

    // 右上点
    private Transform _nativeRightUpPos;

    // 任务数据
    private TaskInfo _taskInfo;

    // 关卡信息
    private TaskContent _taskContent;

    // 消除广告
    private Button _btnNoAds;
    /// <summary>
    /// Label of the no-ads button, refilled in AfterShow.
    /// </summary>
    private Text _txtBtnNoAds;

    /// <summary>
    /// These are filled once by ShowNativeAd during Init and reused on every ShowByAnim, so later
    /// layout changes are not picked up.
    /// </summary>
    private float nativePosx, nativePosy, nativeWidth, nativeHeight;
    /// <summary>
    /// Cleared when the try-again button's count reaches zero. It only gates the first tracking
    /// event in AfterShow.
    /// </summary>
    private bool _isShowAd = true;

    public override void Init()
    {
        base.Init();

        _txtTitle = PanelTran.Find("Window/Title/TxtTitle").GetComponent<Text>();
        _txtLevel = PanelTran.Find("Window/TxtLevelInfo").GetComponent<Text>();
        _txtRecordTitle = PanelTran.Find("Window/TxtLevelInfo/TxtRecord").GetComponent<Text>();
        _txtRecord = PanelTran.Find("Window/TxtLevelInfo/TxtRecord/TxtValue").GetComponent<Text>();
        _txtCenterTips = PanelTran.Find("Window/SettleInfo/TxtContent").GetComponent<Text>();
        _txtDes = PanelTran.Find("Window/SettleInfo/TxtInfo").GetComponent<Text>();
        _btnGiveUp = PanelTran.Find("Window/BtnLayout/BtnGoOn").GetComponent<MultiImageButton>();
        _txtBtnGiveUp = PanelTran.Find("Window/BtnLayout/BtnGoOn/TxtBtn").GetComponent<Text>();
        _btnTryAgain = PanelTran.Find("Window/BtnLayout/BtnFreeMoney").GetComponent<LimitButton>();
        // When the retry count runs out, LimitButtonCountZero hides the try-again button and stops
        // its tracking event.
        _btnTryAgain.OnCountZeroEvent += LimitButtonCountZero;
        _btnTryAgain.SetButtonType(LimitButton.LimitButtonType.FreeEnergyRestart);
        _nativeAd = PanelTran.Find("Window/NativeAd");
        _nativeLeftDownPos = _nativeAd.Find("LeftDown");
        _nativeRightUpPos = _nativeAd.Find("RightUp");
        _anim = PanelTran.GetComponent<Animation>();
        _btnNoAds = PanelTran.Find("BtnRemoveAd").GetComponent<Button>();
        _txtBtnNoAds = PanelTran.Find("BtnRemoveAd/BtnTxt").GetComponent<Text>();

        _btnGiveUp.onClick.AddListener(() => { OnBtnClick(_btnGiveUp); });
        _btnTryAgain.LimitClick(() => { OnBtnClick(_btnTryAgain); });
        _btnNoAds.onClick.AddListener(() => { OnBtnClick(_btnNoAds); });

        var animationEventLoader = AnimationEventLoader.BuildBind(_anim);
        animationEventLoader.AddAnimationEvent(_anim.GetClip(ANIM_NAME_OUT), 1, OnAnimOutEnd);

        // Reads the marker positions as they are at Init time.
        ShowNativeAd();
    }

    private void LimitButtonCountZero()
    {
        _btnTryAgain.gameObject.SetActive(false);
        _isShowAd = false;
    }

    public override void CanvasShowLogic()
    {
        base.CanvasShowLogic();
    }

    public override void CanvasHideLogic()
    {
        // Stopping the running clip before the canvas hides keeps the in or out animation, and the
        // Hide event at the end of the out clip, from carrying on afterwards.
        if (_anim != null)
        {
            _anim.Stop();
        }

        base.CanvasHideLogic();
    }

    public override void AfterShow()
    {
        base.AfterShow();

        // The no-ads button is only deactivated here; nothing in this class turns it back on.
        if (GameConfig.HasBuyNoAds)
        {
            _btnNoAds.gameObject.SetActive(false);
        }

        _txtTitle.text = LanguageManager.Instance.GetValue(1005001);
        _txtRecordTitle.text = LanguageManager.Instance.GetValue(1005007);
        _txtCenterTips.text = LanguageManager.Instance.GetValue(1005003);
        _txtDes.text = LanguageManager.Instance.GetValue(1005004);
        _txtBtnGiveUp.text = LanguageManager.Instance.GetValue(1005005);
        _btnTryAgain.SetText = LanguageManager.Instance.GetValue(1005006);
        _txtBtnNoAds.text = LanguageManager.Instance.GetValue(8002004);

        // PlayerData.Instance.CurTaskInfo and its Content must be set before the dialog is shown,
        // or the following lines dereference null.
        _taskInfo = PlayerData.Instance.CurTaskInfo;
        _taskContent = _taskInfo.Content;
        _txtLevel.text = LanguageManager.Instance.GetValueToFormat(2002023, _taskContent.NameId.ToString());
        _txtRecord.text = FormatRecordTme(_taskInfo);

        if (_isShowAd)
        {
            AlneNorAdManager.Instance.TrackEvent("wfouck", false);
        }
        AlneNorAdManager.Instance.TrackEvent("iq8lpb", false);
        AlneNorAdManager.Instance.TrackEvent("ayqyi5", false);
        AlneNorAdManager.Instance.TrackEvent("lm9f1u", true);
    }

    /// <summary>
    /// 显示natvie广告
    /// </summary>
    private void ShowNativeAd()
    {
        // The returned array is read as width, height, x, y in that order.
        var NatvieAdPos = UtilsTools.GetNativeAdPosAndSize(_nativeLeftDownPos.position, _nativeRightUpPos.position);
        nativeWidth = NatvieAdPos[0];
        nativeHeight = NatvieAdPos[1];
        nativePosx = NatvieAdPos[2];
        nativePosy = NatvieAdPos[3];
    }

    public override void AfterHide()
    {
        base.AfterHide();
    }

    /// <summary>
    /// This private method does not call a base OnBtnClick, so each branch plays the click sound
    /// itself.
    /// </summary>
    private void OnBtnClick(Button btn)
    {
        if (btn == _btnGiveUp)
        {
            UISounds.Instance.PlaySound(UISounds.UISoundType.BtnClick);
            // Give up starts the out clip, whose end event hides the panel, then leaves the
            // mission and hides the native ad.
            HideByAnim();
            UtilsTools.MissionBackMainMenu();
            AlneNorAdManager.Instance.HideNative();
        }
        else if (btn == _btnTryAgain)
        {
            UISounds.Instance.PlaySound(UISounds.UISoundType.BtnClick);
            // The restart only happens inside the video callback, whose value argument is ignored.
            // The native ad is hidden first.
            AlneNorAdManager.Instance.ShowVideo("video", (value) =>
            {
                AlneNorAdManager.Instance.HideNative();
                BaseSinglton<MissionManager>.Instance.ReStartCurMission();
            });
        }
        else if (btn == _btnNoAds)
        {
            UISounds.Instance.PlaySound(UISounds.UISoundType.BtnClick);
            // A NoAdsId of zero skips the purchase call entirely.
            if (AlneNorItemId.NoAdsId != 0)
            {
                AlneNorAdManager.Instance.InPurchasing(AlneNorItemId.NoAdsId);
            }
        }
    }

    public void ShowByAnim()
    {
        Show();
        // The ad rectangle is passed as x, y, width, height, using the values computed in Init.
        AlneNorAdManager.Instance.ShowNative(nativePosx, nativePosy, nativeWidth, nativeHeight);
        _anim.Play(ANIM_NAME_IN);
    }

    private void HideByAnim()
    {
        AlneNorAdManager.Instance.HideNative();
        _anim.Play(ANIM_NAME_OUT);
    }

    private void OnAnimOutEnd()
    {
        // Bound in Init to the end of the out clip.
        Hide();
    }

    public override void Hide()
    {
        base.Hide();
    }

    /// <summary>
    /// 格式化时间
    /// </summary>
    private string FormatRecordTme(TaskInfo taskInfo)
    {
        // A task that was never finished shows a fixed text instead of a time.
        if (!taskInfo.HaveFinish)
        {
            return LanguageManager.Instance.GetValue(1005008);
        }

        // Record is split into minutes and seconds. With an integer Record of 125, minute is 2 and
        // second is 5, and both are passed as plain strings, so there is no zero padding.
        var minute = taskInfo.Record / 60;
        var second = taskInfo.Record % 60;

        return LanguageManager.Instance.GetValueToFormat(1005002, minute.ToString(), second.ToString());
    }

    private void BackFreeDriver()
    {
        UtilsTools.MissionBackMainMenu(false, 100, true);
    }
}
