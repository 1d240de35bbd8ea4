/*
 * Implements a pause panel. Each canvas show plays the in clip, and the event at its end pauses
 * the game and shows a native ad. Continue resumes the game and plays the out clip, whose end
 * event hides the panel. Give up resumes the game, hides the ad, and asks for confirmation through
 * MakeSureDialog: confirming renounces the mission, and cancelling replays the in clip, which
 * pauses the game again. The ad rectangle is computed once in Init from two marker transforms.
 */
using CitySimulation;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// 普通接送病人暂停界面
/// </summary>
public class NormalPickPatientPauseDialog : BaseDialog<NormalPickPatientPauseDialog>
{
    /// <summary>
    /// 窗口动画
    /// </summary>
    private const string ANIM_NAME_IN = "UI_Window_Role_In";

    /// <summary>
    /// 窗口动画
    /// </summary>
    private const string ANIM_NAME_OUT = "UI_Window_Role_Out";

    /// <summary>
    /// 激活状态颜色
    /// </summary>
    private static Color ColorActive = new Color(1, 1, 1, 1);

    /// <summary>
    /// 未激活状态颜色
    /// </summary>
    private static Color ColorUnActive = new Color(1, 1, 1, 1 / 255.0f * 100);

    // 标题
    private Text _txtTitle;

    // 放弃
    private MultiImageButton _btnGiveUp;

    // 按钮文本
    private Text _txtBtnGiveUp;

    /// <summary>
    /// Found at the same path as _txtBtnNoAds; only _txtBtnNoAds gets its text set in AfterShow.
    /// </summary>
    private Text _txtRemoveAd;

    // 提示
    private Animation _anim;

    // 继续按钮
    private MultiImageButton _btnContinue;

    // 按钮文本
    private Text _txtBtnContinue;

    // Native 广告容器
    private Transform _nativeAd;

    // 左下点
    private Transform _nativeLeftDownPos;

    // 右上点
    private Transform _nativeRightUpPos;

    // 消除广告
    private Button _btnNoAds;
    private Text _txtBtnNoAds;

    /// <summary>
    /// Filled once by ShowNativeAd during Init and reused each time the in clip ends.
    /// </summary>
    private float nativePosx, nativePosy, nativeWidth, nativeHeight;

    public override void Init()
    {
        base.Init();
        _txtTitle = PanelTran.Find("Window/Title/TxtTitle").GetComponent<Text>();
        _btnGiveUp = PanelTran.Find("Window/BtnRenounce").GetComponent<MultiImageButton>();
        _txtBtnGiveUp = PanelTran.Find("Window/BtnRenounce/TxtBtn").GetComponent<Text>();
        _btnContinue = PanelTran.Find("Window/BtnContinue").GetComponent<MultiImageButton>();
        _txtBtnContinue = PanelTran.Find("Window/BtnContinue/TxtBtn").GetComponent<Text>();
        _txtRemoveAd = PanelTran.Find("BtnRemoveAd/BtnTxt").GetComponent<Text>();
        _nativeAd = PanelTran.Find("Window/NativeAd");
        _nativeLeftDownPos = _nativeAd.Find("LeftDown");
        _nativeRightUpPos = _nativeAd.Find("RightUp");
        _btnNoAds = PanelTran.Find("BtnRemoveAd").GetComponent<Button>();
        _txtBtnNoAds = PanelTran.Find("BtnRemoveAd/BtnTxt").GetComponent<Text>();
        _anim = PanelTran.GetComponent<Animation>();

        _btnGiveUp.onClick.AddListener(() => { OnBtnClick(_btnGiveUp); });
        _btnContinue.onClick.AddListener(() => { OnBtnClick(_btnContinue); });
        _btnNoAds.onClick.AddListener(() => { OnBtnClick(_btnNoAds); });

        var animationEventLoader = AnimationEventLoader.BuildBind(_anim);
        animationEventLoader.AddAnimationEvent(_anim.GetClip(ANIM_NAME_OUT), 1, OnHideAnimEnd);
        // Pausing and showing the ad happen only when the in clip reaches this event, not when the
        // panel is first shown.
        animationEventLoader.AddAnimationEvent(_anim.GetClip(ANIM_NAME_IN), 1, OnPlayAnimInEnd);

        ShowNativeAd();
    }

    /// <summary>
    /// 显示natvie广告
    /// </summary>
    private void ShowNativeAd()
    {
        var NatvieAdPos = UtilsTools.GetNativeAdPosAndSize(_nativeLeftDownPos.position, _nativeRightUpPos.position);
        nativeWidth = NatvieAdPos[0];
        nativeHeight = NatvieAdPos[1];
        nativePosx = NatvieAdPos[2];
        nativePosy = NatvieAdPos[3];
    }

    public override void CanvasShowLogic()
    {
        base.CanvasShowLogic();

        // Every canvas show replays the in clip, so every show ends in a pause and the native ad.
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

    public override void AfterShow()
    {
        base.AfterShow();

        if (GameConfig.HasBuyNoAds)
        {
            _btnNoAds.gameObject.SetActive(false);
        }

        _txtTitle.text = LanguageManager.Instance.GetValue(1020001);
        _txtBtnGiveUp.text = LanguageManager.Instance.GetValue(1020005);
        _txtBtnContinue.text = LanguageManager.Instance.GetValue(1020011);
        _txtBtnNoAds.text = LanguageManager.Instance.GetValue(8002004);
    }

    public override void AfterHide()
    {
        base.AfterHide();
    }

    protected override void OnBtnClick(Button btn)
    {
        base.OnBtnClick(btn);
        // The click sound plays for every button after the base handling.
        UISounds.Instance.PlaySound(UISounds.UISoundType.BtnClick);

        if (btn == _btnGiveUp)
        {
            // The game is resumed and the ad hidden before the confirmation appears, so the
            // confirmation is shown over a running game with no native ad.
            UtilsTools.ResumeGame();
            AlneNorAdManager.Instance.HideNative();
            var warningTxt = LanguageManager.Instance.GetValue(1016005);
            MakeSureDialog.Instance.ShowInfo(warningTxt, () =>
            {
                BaseSinglton<MissionManager>.Instance.RenounceMission();
            }, () => {
                // 取消放弃: 重播进入动画, 播完再暂停游戏并显示native广告
                PlayAnimIn();
            }
            );
        }
        else if (btn == _btnContinue)
        {
            // HideByAnim already hides the ad when the panel is visible; the HideNative below also
            // covers the case where it is not.
            HideByAnim();
            UtilsTools.ResumeGame();
            AlneNorAdManager.Instance.HideNative();
        }
        else if (btn == _btnNoAds)
        {
            // A NoAdsId of zero skips the purchase call.
            if (AlneNorItemId.NoAdsId != 0)
            {
                AlneNorAdManager.Instance.InPurchasing(AlneNorItemId.NoAdsId);
            }
        }
    }

    /// <summary>
    /// 播放进入动画
    /// </summary>
    private void PlayAnimIn()
    {
        _anim.Play(ANIM_NAME_IN);
    }

    /// <summary>
    /// 进入动画结束调用
    /// </summary>
    private void OnPlayAnimInEnd()
    {
        UtilsTools.PauseGame();
        // The values are passed in the order width, height, x, y.
        AlneNorAdManager.Instance.ShowNative(nativeWidth, nativeHeight, nativePosx, nativePosy);
    }

    /// <summary>
    /// 隐藏界面的动画
    /// </summary>
    private void HideByAnim()
    {
        // Only a visible panel plays the out clip, so its Hide event cannot fire for a panel that
        // is already hidden.
        if (_isVisible)
        {
            AlneNorAdManager.Instance.HideNative();
            _anim.Play(ANIM_NAME_OUT);
        }
    }

    /// <summary>
    /// 当界面隐藏的动画播完会调用的接口
    /// </summary>
    private void OnHideAnimEnd()
    {
        Hide();
    }
}
